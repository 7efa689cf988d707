/*
 * Keeps the listeners for one event type and delivers events to them. Each registration takes the
 * next id from a counter shared by all channels of the same T. The callback is wrapped in a strong
 * holder, which keeps its target alive, or a weak holder, which lets the target be collected.
 * Registration returns an EventListener holding that id so the callback can be removed later.
 * Firing and unregistering both walk the list from the end, so entries removed during the walk are
 * never skipped, and dead weak holders are pruned along the way.
 */
using System;
using System.Collections;

namespace ni.events {
    interface IEventCallbackHolder<T> where T : AbstractEvent
    {
        bool isAlive();
        void invoke(T evt);
        bool equals(ulong id);
    }

    /// <summary>
    /// Holds the callback's method and a weak reference to its target object, so the listener alone
    /// does not keep that object alive.
    /// </summary>
    class WeakEventCallbackHolder<T> : IEventCallbackHolder<T> where T : AbstractEvent
    {
        private WeakReference myReference;
        private System.Reflection.MethodInfo myMethod;
        private ulong __id;
        public WeakEventCallbackHolder(EventCallback<T> target, ulong id)
        {
            __id = id;
            utils.debug.Guard.NullLocalVariable(target.Method, "target.Method");
            // A static method has a null Target, leaving nothing to reference weakly, and this
            // guard is given that value.
            utils.debug.Guard.NullLocalVariable(target.Target, "target.Target: Probably lambda is used for listening. Please, use member method");

            myMethod = target.Method;
            myReference = new WeakReference(target.Target);
        }

        public bool isAlive()
        {
            return myReference.IsAlive;
        }

        public void invoke(T evt)
        {
            // A delegate is rebuilt on every call from the stored method and whatever the weak
            // reference still points to.
            var aMethod = (EventCallback<T>)Delegate.CreateDelegate(typeof(EventCallback<T>), myReference.Target, myMethod, true);
            if (aMethod != null)
                aMethod(evt);
        }

        public bool equals(ulong id)
        {
            return __id == id;
        }
    }

    class StrongEventCallbackHolder<T> : IEventCallbackHolder<T> where T : AbstractEvent
    {
        private EventCallback<T> myTarget;
        private ulong __id;
        public StrongEventCallbackHolder(EventCallback<T> target, ulong id)
        {
            myTarget = target;
            __id = id;
        }

        public bool isAlive()
        {
            return true;
        }

        public void invoke(T evt)
        {
            myTarget(evt);
        }

        public bool equals(ulong id)
        {
            return __id == id;
        }
    }

    class EventChannel<T> where T : AbstractEvent
    {
        private ArrayList myListeners = new ArrayList();
        /// <summary>
        /// Static per closed generic type, so every EventChannel of the same T draws from one
        /// counter. The first id issued is 1.
        /// </summary>
        private static ulong __id = 0;
        public IListenerHolder registerListener(EventCallback<T> value, bool weak = false)
        {
            EventChannel<T>.__id++;
            if(weak)
                myListeners.Add(new WeakEventCallbackHolder<T>(value, EventChannel<T>.__id));
            else
                myListeners.Add(new StrongEventCallbackHolder<T>(value,EventChannel<T>.__id));

            return new EventListener<T>(EventChannel<T>.__id);
        }

        public void unregisterListener(ulong id)
        {
            // Stops at the first matching id. Dead holders at lower indices than the match are not
            // pruned in that call. An unknown id walks the whole list and only prunes dead
            // holders.
            for (var i = myListeners.Count - 1; i >= 0; i--) {
                var aListener = (IEventCallbackHolder<T>)myListeners[i];
                if (aListener.equals(id)) {
                    myListeners.RemoveAt(i);
                    return;
                } else if (!aListener.isAlive()) 
                    myListeners.RemoveAt(i);
            }
        }

        public void fireEvent(T anEvent)
        {
            // Walking backward calls the newest listener first, and lets RemoveAt drop dead
            // holders without shifting entries the walk has yet to reach.
            for (var i = myListeners.Count - 1; i >= 0; i--) {
                var aListener = (IEventCallbackHolder<T>)myListeners[i];
                if (!aListener.isAlive())
                    myListeners.RemoveAt(i);
                else
                    aListener.invoke(anEvent);
            }
        }
    }
}
