/*
 * Base types for events. The generic variant carries one read-only payload, set when the event is
 * constructed.
 */
namespace ni.events {
    public abstract class AbstractEvent {}

    public abstract class AbstractEventWithData<T> : AbstractEvent {
        public readonly T Data;

        protected AbstractEventWithData(T data) {
            Data = data;
        }
    }
}
