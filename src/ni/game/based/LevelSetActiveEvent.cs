using ni.events;

namespace ni.game.based {
	/// <summary>
	/// Fired when a level object is switched on or off through setActive.
	/// </summary>
	public class LevelSetActiveEvent : AbstractEvent {
		public LevelObject levelObject;
		public bool isActive;

		public LevelSetActiveEvent(LevelObject levelObject, bool isActive) {
			this.levelObject = levelObject;
			this.isActive = isActive;
		}
	}
}
