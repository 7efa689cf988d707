/*
 * Holds the entity's behaviour-tree blackboard, which BrainSystem ticks through think().
 */
using ni.ai.b3;
using ni.ee;

namespace game.ee.components
{
    public class BrainComponent : EntityComponent
    {
        public static int index = ni.ee.ComponentType.getFor(typeof(BrainComponent)).getIndex();
        public Blackboard myBrain;
        
        public BrainComponent() {}
    }
}
