/*
 * Iterating system that ticks the behaviour tree of each entity with a BrainComponent, but only
 * while faceComponent.myPerson.isActiveDeeply() is true. FaceComponent is read too, so such
 * entities need one.
 */
using game.ee.components;
using ni.ee;
using ni.ee.components;
using ni.ee.systems;
using ni.utils.debug;
using UnityEngine;

namespace game.ee.systems
{
    public class BrainSystem : IteratingSystem
    {
        public BrainSystem() : base(Group.all(typeof(BrainComponent)).get(), 0)
        {
        }

        protected override void processEntity(Entity entity, float deltaTime)
        {
            BrainComponent brain = entity.getComponent<BrainComponent>(BrainComponent.index);
            FaceComponent faceComponent = entity.getComponent<FaceComponent>(FaceComponent.index);
            
            if (faceComponent.myPerson.isActiveDeeply()) {
                 brain.myBrain.think();
            }
        }
        
        /// <summary>
        /// Runs one entity's tick directly with a zero delta, outside the normal iteration.
        /// </summary>
        public void _processEntity(Entity entity)
        {
            processEntity(entity, 0);
        }
    }
}
