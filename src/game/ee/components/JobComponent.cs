/*
 * Holds a worker's current job, null when there is none, and the labor exchange FindJob draws jobs
 * from.
 */
using ni.ee;

namespace game.ee.components
{
    public class JobComponent : EntityComponent
    {
        public static int index = ComponentType.getFor(typeof(JobComponent)).getIndex();
        public events.WorkersJobEvent myCommand;
        public LaborExchange myLaborExchange;
        
        public JobComponent() {}
    }
}
