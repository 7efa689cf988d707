using ni.events;

namespace ni.game.based {
	/// <summary>
	/// Fired by the level manager once a level file is loaded into its level object.
	/// </summary>
	public class LevelLoadedEvent : AbstractEvent {
		public LevelObject levelObject;

		public LevelLoadedEvent(LevelObject levelObject) {
			this.levelObject = levelObject;
		}
	}
}
