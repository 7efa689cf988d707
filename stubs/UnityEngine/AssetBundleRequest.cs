// Stand-in for the Unity engine: the loading of an asset from a bundle, only the members the game calls.
namespace UnityEngine {
	public class AssetBundleRequest : YieldInstruction {
	}
}
