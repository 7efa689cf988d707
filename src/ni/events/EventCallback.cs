/*
 * Typed callback for AbstractEvent subtypes plus a parameterless HookHandler delegate.
 */
namespace ni.events
{
	public delegate void EventCallback<T>(T anEvent) where T : AbstractEvent;
	public delegate void HookHandler();
}
