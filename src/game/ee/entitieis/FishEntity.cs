/*
 * Builds fish entities, each with name, position, angle-direction and target components, named
 * from a static counter.
 */
using game.ee.components;
using ni;
using ni.ee;
using ni.ee.components;

namespace game.ee.entitieis
{
    public class FishEntity
    {
        /// <summary>
        /// Next id to hand out. For example, the first fish is named "fish0" and the second
        /// "fish1".
        /// </summary>
        private static int INDEXES = 0;

        private Entity myEntity;
        public int myId;

        /// <summary>
        /// The constructor is private, so create is the only way to build a fish. The entity is
        /// made here but added to the engine only by create.
        /// </summary>
        private FishEntity()
        {
            myId = INDEXES;
            myEntity = Core.entityEngine.createEntity();
            NameComponent nameComponent = myEntity.addComponentAndReturn<NameComponent>(Core.entityEngine.createComponent<NameComponent>());
            myEntity.addComponent(Core.entityEngine.createComponent<PositionComponent>());
            myEntity.addComponent(Core.entityEngine.createComponent<AngleDirectionComponent>());
            myEntity.addComponent(Core.entityEngine.createComponent<ni.ee.components.TargetComponent>());

            
            nameComponent.myName = "fish" + myId;

            INDEXES++;
        }


        public static void create()
        {
            FishEntity fishEntity = new FishEntity();
            Core.entityEngine.addEntity(fishEntity.myEntity);
        }
    }
}
