/*
 * Entity component holding a reference to a Unity Transform, with a static type index.
 */
using UnityEngine;

namespace ni.ee.components
{
    public class TransformComponent : EntityComponent
    {
        public static int index = ComponentType.getFor(typeof(TransformComponent)).getIndex();

        public Transform myTransform;
    }
}
