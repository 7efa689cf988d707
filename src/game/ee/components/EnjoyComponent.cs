/*
 * An enjoy flag plus a gameplay-time stamp that every setEnjoy call updates, whether it turns the
 * flag on or off. getEnjoyingTime returns the seconds since that stamp.
 */
using ni.ee;
using ni.time;

namespace game.ee.components
{
    public class EnjoyComponent : EntityComponent
    {
        public static int index = ni.ee.ComponentType.getFor(typeof(EnjoyComponent)).getIndex();

        public bool myIsEnjoying;
        public float myEnjoyingTime;
        
        public EnjoyComponent() {}

        public float getEnjoyingTime()
        {
            return TimeManager.realtimeSinceStartupForGameplay - this.myEnjoyingTime;
        }
        
        public void setEnjoy(bool enjoy)
        {
            this.myIsEnjoying = enjoy;
            this.myEnjoyingTime = TimeManager.realtimeSinceStartupForGameplay;
        }

        /// <summary>
        /// Clears only the flag; the stamp keeps its last value.
        /// </summary>
        public void reset()
        {
            myIsEnjoying = false;
        }

        public bool isEnjoying()
        {
            return this.myIsEnjoying;
        }

    }
}
