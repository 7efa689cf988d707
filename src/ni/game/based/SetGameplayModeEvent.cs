using ni.events;

namespace ni.game.based {
	/// <summary>
	/// Carries the name of the gameplay mode just set, e.g. "multiclick".
	/// </summary>
	public class SetGameplayModeEvent : AbstractEvent {
		public string gameplayMode;
	}
}
