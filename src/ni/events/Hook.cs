/*
 * Keeps a list of parameterless handlers and calls them, in the order they were added, whenever
 * processHandlers runs. The same handler can be added more than once, and removeHandler drops only
 * its first occurrence.
 */
using System.Collections.Generic;

namespace ni.events {
    public class Hook
    {
        private List<HookHandler> myDestroyHandlers = new List<HookHandler>();

        public void addHandler(HookHandler destroyHandler) {
            myDestroyHandlers.Add(destroyHandler);
        }

        public void removeHandler(HookHandler destroyHandler) {
            myDestroyHandlers.Remove(destroyHandler);
        }

        public void processHandlers() {
            // Count is re-read on every pass, so a handler added during processing also runs in
            // that pass.
            for (int i = 0; i < myDestroyHandlers.Count; i++) {
                myDestroyHandlers[i]();
            }
        }
    }
}
