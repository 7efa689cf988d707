/*
 * Entity component holding a Unity Vector3 target point, with a static type index.
 */
using UnityEngine;

namespace ni.ee.components {
    public class TargetComponent : EntityComponent{
        public static int index = ComponentType.getFor(typeof(TargetComponent)).getIndex();

        public Vector3 myTarget;
    }
}
