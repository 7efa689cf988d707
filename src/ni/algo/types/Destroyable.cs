/*
 * Tracks whether an object is alive. destroy clears the flag, then calls the inherited
 * processHandlers, then the optional callback passed to the constructor, in that order.
 */
using ni.events;

namespace ni.algo.types
{
    public class Destroyable : Hook, IDestroyable
    {
        private HookHandler myDestroyHandler;
        private bool myIsAlive = true;

        public Destroyable(HookHandler destroyHandler = null)
        {
            myDestroyHandler = destroyHandler;
        }

        #region IDestroyable implementation
    								
			public bool isAlive()
			{
				return myIsAlive;
			}

			public void destroy()
			{
				myIsAlive = false;

                processHandlers();

                if (myDestroyHandler != null)
                {
                    myDestroyHandler();
                }
			}

			#endregion
    }
}
