/*
 * Entity component holding a name string, with a static type index.
 */
using UnityEngine;

namespace ni.ee.components {
    public class NameComponent : EntityComponent{
        public static int index = ComponentType.getFor(typeof(NameComponent)).getIndex();

        public string myName;
    }
}
