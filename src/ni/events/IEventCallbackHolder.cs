/*
 * Internal callback holder: liveness check, invocation with an event, match by ulong id.
 */
namespace ni.events
{
	internal interface IEventCallbackHolder<T> where T : AbstractEvent
	{
		bool isAlive();
		void invoke(T evt);
		bool equals(ulong id);
	}
}
