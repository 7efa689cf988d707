// Stand-in for the Unity engine: an asset bundle, only the members the game calls. The stand-in reads no
// bundles (WWW.assetBundle is null), so nothing makes one.
using System;

namespace UnityEngine {
	public class AssetBundle : Object {
		private AssetBundle() {
		}

		public AssetBundleRequest LoadAssetAsync(string name, Type type) {
			return new AssetBundleRequest();
		}

		public void Unload(bool unloadAllLoadedObjects) {
		}
	}
}
