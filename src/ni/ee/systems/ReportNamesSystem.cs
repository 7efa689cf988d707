/*
 * Logs the name of every entity holding a NameComponent on each update, through Unity's error log.
 * Because the group requires NameComponent, getComponent finds one on every entity the loop
 * visits.
 */
using UnityEngine;
using ni.ee;
using ni.ee.components;

namespace ni.ee.systems {
    public class ReportNamesSystem : IteratingSystem {
        public ReportNamesSystem() : 
            base(
                Group
                    .all(typeof(NameComponent))
                    .get()
                , 0) {
        }

        protected override void processEntity(Entity entity, float deltaTime) {
            var aComp = entity.getComponent<NameComponent>(NameComponent.index);
            Debug.LogError("Entity: " + aComp.myName);
        }
    }
}
