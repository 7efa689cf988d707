/*
 * Empty serializable class; it has only a parameterless constructor and no fields.
 */
using System;
using ni.game.based;
using ni.utils;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ni.editors {
    [System.Serializable]
    public class PrefabActivator {
        public PrefabActivator() {
        }
    }
}
