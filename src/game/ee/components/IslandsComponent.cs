/*
 * Gives an entity the islands manager that FindWanderWaterPath uses for its distance and water
 * checks.
 */
using ni.ee;

namespace game.ee.components
{
    public class IslandsComponent : EntityComponent
    {
        public static int index = ComponentType.getFor(typeof(IslandsComponent)).getIndex();
        
        public IslandsManager myIslands;
    
        public IslandsComponent() {}
    }
}
