/*
 * Coroutine that reads a streaming-assets file through WWW as an asset bundle and waits for an
 * asynchronous GameObject load from it. It then unloads the bundle with false, which keeps loaded
 * objects, and disposes the request.
 */
using System.Collections;
using UnityEngine;

namespace ni.resources
{
    public class AssetLoader
    {
        public static IEnumerator LoadBundle()
        {

            WWW test = new WWW("file://" + Application.streamingAssetsPath + "/Smoke.prefab");
            while (!test.isDone)
                yield return test;
            Debug.Log(test + " WWW Test");
            AssetBundle bundle = test.assetBundle;

            Debug.Log("BUNDLE: " + bundle);
            AssetBundleRequest request = bundle.LoadAssetAsync("your_game_object", typeof(GameObject));
            yield return request;
            bundle.Unload(false);
            test.Dispose();
        }
        
    }
}
