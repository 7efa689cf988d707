/*
 * Routes events to per-type channels, creating a channel the first time a listener registers for
 * that type. Channels are stored as plain objects keyed by event type and cast back to
 * EventChannel<T> when used. Registration returns an EventListener, whose unlisten calls back
 * through the router held by Core. When an event is fired and no channel exists for its type, the
 * event is dropped without any error.
 */
using System;
using System.Collections.Generic;

namespace ni.events {
    public class EventRouter
    {
        /// <summary>
        /// Values are always EventChannel of the key type, which lets the casts below succeed.
        /// </summary>
        private readonly Dictionary<Type, object> myChannels;

        public EventRouter()
        {
            myChannels = new Dictionary<Type, object>();
            log.i("blue", "core", "EventRouter is up");
        }

        
        public IListenerHolder registerListener<T>(EventCallback<T> value, bool weak = false) where T : AbstractEvent
        {
            log.i("black", "event", "REG: "+value.GetType());
            var anEventType = typeof(T);
            // For example, the first registerListener for a given event type creates its channel,
            // and later registrations for that type reuse it.
            if (!myChannels.ContainsKey(anEventType))
                myChannels.Add(anEventType, new EventChannel<T>());

            return ((EventChannel<T>)myChannels[anEventType]).registerListener(value, weak);
        }

        public void unregisterListener<T>(ulong id) where T : AbstractEvent
        {
            var anEventType = typeof(T);
            log.i("black", "event", "UNREG: " + anEventType);
            // Unregistering for a type that never had a listener does nothing.
            if (myChannels.ContainsKey(anEventType))
                ((EventChannel<T>)myChannels[anEventType]).unregisterListener(id);
        }

        /// <summary>
        /// The lookup uses the runtime type, so only listeners of the exact type are reached. If T
        /// is a base of that type, the channel is invoked through reflection.
        /// </summary>
        public void fireEvent<T>(T anEvent) where T : AbstractEvent
        {

            log.i("white", "event", "FIRE: "+anEvent);
            var anEventType = anEvent.GetType();
            if (myChannels.ContainsKey(anEventType))
            {
                if (anEventType == typeof(T))
                    ((EventChannel<T>)myChannels[anEventType]).fireEvent(anEvent);
                else
                {
                    var aChannel = myChannels[anEventType];
                    // The channel's own public fireEvent is looked up with a parameter of the
                    // runtime type, which is the channel's type argument, so the call matches that
                    // channel exactly.
                    aChannel.GetType().GetMethod("fireEvent", new[] { anEventType }).Invoke(aChannel, new object[] { anEvent });
                }
            }
        }
    }

    class EventListener<T> : IListenerHolder where T : AbstractEvent
    {
        private ulong __id;
        public EventListener(ulong id)
        {
            __id = id;
        }
        /// <summary>
        /// Always goes through Core.eventRouter, whichever router issued the id.
        /// </summary>
        public void unlisten()
        {
            Core.eventRouter.unregisterListener<T>(__id);
        }
    }
}
