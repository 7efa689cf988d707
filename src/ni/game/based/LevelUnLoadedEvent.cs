using ni.events;

namespace ni.game.based {
	/// <summary>
	/// Fired by the level manager before the windows of a loaded level are destroyed.
	/// </summary>
	public class LevelUnLoadedEvent : AbstractEvent {
	}
}
