// Stand-in for the Unity engine: a download, only the members the game calls. It is done at once; the
// stand-in reads no asset bundles, so assetBundle is null.
using System;

namespace UnityEngine {
	public class WWW : IDisposable {
		private string myUrl;

		public WWW(string url) {
			myUrl = url;
		}

		public bool isDone {
			get { return true; }
		}

		public AssetBundle assetBundle {
			get { return null; }
		}

		public void Dispose() {
		}

		public override string ToString() {
			return myUrl;
		}
	}
}
