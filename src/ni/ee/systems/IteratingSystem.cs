/*
 * Base for systems that run the same per-entity step over every entity matching a Group. The
 * entity list is fetched from the engine in addedToEngine and cleared in removedFromEngine.
 * Because update reads that list, it may only be called while the system is attached. Each update
 * calls processEntity once per listed entity, in array order.
 */
using UnityEngine;
using ni.ee;

namespace ni.ee.systems {
    public abstract class IteratingSystem : EntitySystem {
        private Group myGroup;
        protected algo.collection.AutoArray<Entity> myEntities;

        public IteratingSystem(Group group, int executeOrder = 0)
            : base(executeOrder) {
            myGroup = group;
        }

        public override void addedToEngine(EntityEngine engine) {
            // The group is only resolved here, so myEntities stays null until the system is
            // attached.
            myEntities = engine.getEntitiesFor(myGroup);
        }

        public override void removedFromEngine(EntityEngine engine) {
            myEntities = null;
        }

        public override void update(float deltaTime) {
            int aSize = myEntities.size();
            // The loop is bounded by size() rather than by the length of the array getData
            // returns.
            Entity[] aData = myEntities.getData();

            for (int i = 0; i < aSize; i++) {
                processEntity(aData[i], deltaTime);
            }
        }
        protected abstract void processEntity(Entity entity, float deltaTime);

        public algo.collection.AutoArray<Entity> getEntities() {
            return myEntities;
        }

        public Group getGroup() {
            return myGroup;
        }
    }
}
