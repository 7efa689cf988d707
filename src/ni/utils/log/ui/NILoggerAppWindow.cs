using System.Collections.Generic;
using ni.ui;
using UnityEngine;

namespace ni.utils.log.ui
{
    /// <summary>
    /// The in-game log. ni.log adds every message to LogInfo, from the first log line on, before
    /// this component exists; SAVE_ERRORMANAGER_INFO writes them to log.txt. Exceptions new to the
    /// error manager open the error window, one window for all of them until it is closed.
    /// </summary>
    public class NILoggerAppWindow : MonoBehaviour
    {
        public static List<LogMessage> LogInfo = new List<LogMessage>();

        private UIErrorWindow myErrorWindow;

        private void Update()
        {
            if (Core.errorManager.getNewExceptions().Count == 0)
            {
                return;
            }
            Core.errorManager.clearExceptions();
            if (myErrorWindow == null)
            {
                myErrorWindow = Core.windowManager.openWindow<UIErrorWindow>("Data/Windows/ErrorWindow", WindowType.SystemTop);
            }
        }
    }
}
