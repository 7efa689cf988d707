using System.Collections.Generic;
using UnityEngine;

namespace ni.utils.log.ui
{
    /// <summary>
    /// The in-game log. ni.log adds every message to LogInfo, from the first log line on, before
    /// this component exists; SAVE_ERRORMANAGER_INFO writes them to log.txt.
    /// </summary>
    public class NILoggerAppWindow : MonoBehaviour
    {
        public static List<LogMessage> LogInfo = new List<LogMessage>();
    }
}
