using ni.serialization;

namespace ni.game.based {
	/// <summary>
	/// A behaviour added to the GameObject of its host object, listed in the host's "features".
	/// It shares the host's GameObject, so it writes and reads only its class and its own keys,
	/// never the host's name, state or children.
	/// </summary>
	public class FeatureObject : BaseObject {

		public override void serialize(JsonSerializer serializer) {
			serializer.add("class", GetType().ToString());
		}

		protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate) {
			if (callOnCreate) onCreated();
		}
	}
}
