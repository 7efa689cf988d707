/*
 * Loads Unity Resources assets by locale and caches each one, wrapped in a Resource, in a
 * dictionary keyed by its full folder-prefixed path. A lookup tries the cache under
 * "Localization/<locale>" and then "Common". It then tries Resources.Load under both prefixes. As
 * a last step it bulk-loads a folder guessed from the requested path and retries once. The manager
 * also exports sprites and text assets to disk. ResourceLoader queues Resource entries into a Job
 * whose steps call each entry's loadResource, which goes back through this manager's loadResource.
 */
using System.Collections.Generic;
using System;
using System.IO;

using ni.exceptions;
using ni;
using ni.@async;
using ni.game.based;
using ni.serialization;
using ni.utils.file;

using UnityEngine;

namespace ni.resources
{
    public class ResManager
    {
        /// <summary>
        /// Channel name passed to ni.log by log and warn.
        /// </summary>
        private static string myChannel = "res";
        /// <summary>
        /// Gates both log and warn; when false, neither writes anything.
        /// </summary>
        private static bool VERBOSE = true;

         /// <summary>
         /// Cache shared by every load path, keyed by strings such as
         /// "Localization/&lt;locale&gt;/ui/star" or "Common/ui/star". Values are Resource&lt;T&gt;
         /// of mixed T, so one key holds one asset type.
         /// </summary>
         private Dictionary<string, object> myPreloadedResources = new Dictionary<string, object>();

        public ResManager()
        {
            ni.log.i("blue", "core", "ResManager is up");
        }

        /// <summary>
        /// LoadAll returns every asset found at locale/path/fileName, which for a sprite sheet is
        /// each sub-sprite. Each asset is cached under superPath plus the asset's own name rather
        /// than fileName. For example, ("Common", "ui", "icons") holding sprites icon_a and icon_b
        /// caches "Common/ui/icon_a" and "Common/ui/icon_b". Existing keys are overwritten, and
        /// nothing found gives an empty array.
        /// </summary>
        public Resource<TObject>[] loadResource<TObject>(string locale, string path, string fileName) where TObject : UnityEngine.Object
        {
            string superPath = locale + "/" + path + "/";
            string fullPath = superPath + fileName;
            TObject[] objects = Resources.LoadAll<TObject>(fullPath);
            Resource<TObject>[] resources = new Resource<TObject>[objects.Length];
            for (int i = 0; i < objects.Length; i++)
            {
                TObject obj = objects[i];
                string localeResPath = superPath + obj.name;
                // Second path drops the locale prefix, so Resource.loadResource can later reload
                // the asset under whatever locale is then current.
                Resource<TObject> resource = new Resource<TObject>(obj, localeResPath, path + "/" + obj.name);
                myPreloadedResources[localeResPath] = resource;

                resources[i] = resource;
            }

            return resources;
        }

		public Resource<TObject>[] loadResource<TObject>(string path, string fileName) where TObject : UnityEngine.Object
		{
            // The locale is read again on every call, so a locale change affects the next load.
            string locale = Core.locale.getLocale();

            Resource<TObject>[] resources = loadResource<TObject>("Localization/" + locale, path , fileName);

			// если в Localization/Russian не нашлось, то в Common поищем
			if (resources.Length == 0)
			{
				return loadResource<TObject>("Common", path, fileName);
			}

			// A non-empty localized result is returned as is; Common is not merged in.
			return resources;
        }
        
        /// <summary>
        /// Looks only in the cache and never touches Resources. When the key is absent, resource
        /// stays null, the cast of null succeeds, and the method returns null.
        /// </summary>
        public Resource<TObject> getResource<TObject>(string locale, string resPath) where TObject : UnityEngine.Object
        {
            string localeResPath = locale + "/" + resPath;
            object resource;
            myPreloadedResources.TryGetValue(localeResPath, out resource);
            if (resource != null)
            {
                log("resource found in " + localeResPath);
            }
            else
            {
                warn("resource not found in " + localeResPath);
            }

            try
            {
                // Fails when the cached entry was stored with a different TObject, for example a
                // Resource<Sprite> requested as Texture2D.
                return (Resource<TObject>) resource;
            }
            catch (InvalidCastException e)
            {
                Debug.LogError("InvalidCastException trying get resource: " + resPath);
                throw e;
            }
        }

        private static void log(string message)
        {
            if (!VERBOSE) {
                return;
            }

            ni.log.i("green", myChannel, message);
        }

        private static void warn(string message)
        {
            if (!VERBOSE) {
                return;
            }

            ni.log.i("yellow", myChannel, message);
        }

        /// <summary>
        /// Always loads directly from "Common/" and neither reads nor fills the cache; a missing
        /// asset throws rather than returning null.
        /// </summary>
        public Resource<TObject> getCommonResource<TObject>(string resPath) where TObject : UnityEngine.Object
        {
            string path = "Common/" + resPath;
            TObject obj = Resources.Load<TObject>(path);
            if (obj == null) {
                throw new CannotFindException("Cannot load common resource: " + resPath);
            }

            return new Resource<TObject>(obj, path, resPath);
        }

         public Resource<TObject> getResource<TObject>(string resPath) where TObject : UnityEngine.Object
         {
             return _getResource<TObject>(resPath, 0);
         }

        /// <summary>
        /// Lookup order is: cache under the locale, cache under Common, Resources.Load under the
        /// locale, then Resources.Load under Common. retryCount 0 allows a single folder bulk-load
        /// followed by one recursive call with retryCount 1. That call logs an error and returns
        /// null if the asset is still missing.
        /// </summary>
        private Resource<TObject> _getResource<TObject>(string resPath, int retryCount) where TObject : UnityEngine.Object
        {
            log("resource requested => " + resPath);
            string locale = Core.locale.getLocale();
			// Without a locale the "Localization/" prefix would be malformed, so this case throws
			// instead of falling through to Common.
			if (locale == null || locale.Length == 0) {
				throw new IllegalStateException("locale == null || locale.Length == 0 ===> " + resPath);
			}
            Resource<TObject> resource = getResource<TObject>("Localization/" + locale, resPath);
            if (resource == null)
            {
                resource = getResource<TObject>("Common", resPath);
            }

            if (resource == null)
            {
                string p = "Localization/" + locale + "/" + resPath;
                TObject obj = Resources.Load<TObject>(p);
                if (obj == null)
                {
                    warn("resource not found in " + p);
			        p = "Common/" + resPath;
			        obj = Resources.Load<TObject>(p);
                }
                if (obj != null)
                {
                    log("resource found in " + p);
                    resource = new Resource<TObject>(obj, p, resPath);
                    // The key uses the same "prefix/resPath" form that getResource builds, so the
                    // next request for this path is served from the cache.
                    myPreloadedResources[p] = resource;
                }
                else
                {
                    warn("resource not found in " + p);
                }

            }
            if (resource == null)
            {
                if (retryCount == 1) {
                    Debug.LogError("Cannot find resource " + resPath);
                    return null;
                }

                // Tries to infer a sheet name from a sub-asset name. For "ui/icons/star_2",
                // lastSlash points before "star" and lastUnder before "2", giving tryPath
                // "ui/icons" and tryName "star". The sheet is bulk-loaded, which caches its
                // sub-assets. Paths with no slash, or with no underscore after the last slash,
                // skip this step and return null.
                int lastSlash = resPath.LastIndexOf("/");
                int lastUnder = resPath.LastIndexOf("_");
                if (lastSlash != -1 && lastUnder != -1 && lastUnder > lastSlash) {
                    string tryPath = resPath.Substring(0,lastSlash);
                    lastSlash++;
                    string tryName = resPath.Substring(lastSlash, lastUnder - lastSlash);
                    Resource<TObject>[] onetime = loadResource<TObject>(tryPath, tryName);
                    if (onetime.Length > 0) {
                        try
                        {
                            // retryCount 1 makes the nested call return null instead of retrying
                            // again, which bounds the recursion to depth one.
                            resource = _getResource<TObject>(resPath, 1);
                        }
                        catch (StackOverflowException e)
                        {
                            Debug.LogError("StackOverflow for tryPath = " + tryPath + " :  tryName = " + tryName);
                            Core.errorManager.registerException(e);
                            throw e;
                        }
                    }
                }
            }
            return resource;
        }

        /// <summary>
        /// prepareTexture builds a separate ARGB32 copy, which is encoded, written and then
        /// destroyed; the source asset is not destroyed.
        /// </summary>
        public void saveImageAsPng(string imageResPath, string filePath)
        {
            Texture2D tex = prepareTexture(imageResPath);

            byte[] fileData = tex.EncodeToPNG();

            System.IO.File.WriteAllBytes(filePath, fileData);
            BaseObject.destroy(tex);
        }

        public void saveImageAsJpg(string imageResPath, string filePath)
        {
            Texture2D tex = prepareTexture(imageResPath);

            // Quality 100 is the highest JPG quality Unity accepts.
            byte[] fileData = tex.EncodeToJPG(100);

            System.IO.File.WriteAllBytes(filePath, fileData);
            BaseObject.destroy(tex);
        }

        /// <summary>
        /// Copies the sprite's whole backing texture, not just the sprite's rect, so a sprite
        /// packed in an atlas exports the full atlas. GetPixels needs a readable source texture.
        /// getResource returns null when nothing is found, and the dereference then throws.
        /// </summary>
        private Texture2D prepareTexture(string imageResPath)
        {
            Sprite originalSprite = getResource<Sprite>(imageResPath).resObject; 

            Texture2D originalTexture = originalSprite.texture;

            Texture2D tex = new Texture2D(originalTexture.width, originalTexture.height, TextureFormat.ARGB32, false);

            tex.SetPixels(0, 0, originalTexture.width, originalTexture.height, originalTexture.GetPixels());
            tex.Apply();
            return tex;
        }

        /// <summary>
        /// Writes the asset's raw bytes, replacing any existing file at filePath.
        /// </summary>
        public void saveTextAsset(string textAssetResPath, string filePath)
        {
            TextAsset ta = getResource<TextAsset>(textAssetResPath).resObject; 
            byte[] bytes = ta.bytes;
            
            if (System.IO.File.Exists(filePath))
            {
                System.IO.File.Delete(filePath);
            }
 
            FileStream fileStream = System.IO.File.Create(filePath);
            BinaryWriter binaryWriter = new BinaryWriter(fileStream);
            binaryWriter.Write(bytes);
            fileStream.Close();
        }
    }

    /// <summary>
    /// Pairs a loaded asset with two paths: the locale-qualified cache key and the locale-free path
    /// relative to the locale or Common root.
    /// </summary>
    public class Resource<TObject> where TObject : UnityEngine.Object
    {
        private TObject myObject;
        private string myLocalResPath;
        private string myResPath;

        public Resource(TObject obj, string localeResPath, string resPath)
        {
            myObject = obj;
            myLocalResPath = localeResPath;
            myResPath = resPath;
        }

        /// <summary>
        /// Reloads the folder entry named after the asset through the manager's locale-aware
        /// overload, refreshing cache entries under the current locale. For example, resPath
        /// "ui/icons/star" gives dirPath "ui/icons", and a resPath without a slash gives "".
        /// </summary>
        public void loadResource()
        {
            int slash = myResPath.LastIndexOf('/');
            string dirPath = slash >= 0 ? myResPath.Substring(0, slash) : "";
            Core.resourceManager.loadResource<TObject>(dirPath, myObject.name);
        }

        public string localResPath
        {
            get { return myLocalResPath; }
        }

        public TObject resObject
        {
            get { return myObject; }
        }

        public string resPath
        {
            get { return myResPath; }
        }
    }

	/// <summary>
	/// Collects Resource entries of different asset types and turns them into one Job that reloads
	/// each of them in turn.
	/// </summary>
	public class ResourceLoader
	{
		/// <summary>
		/// Stored as object because each entry is a Resource&lt;T&gt; with its own T.
		/// </summary>
		private List<object> myResourceList = new List<object>();

		public ResourceLoader()
		{
		}

		public void addResource<TObject>(TObject obj, string localeResPath, string resPath) where TObject : UnityEngine.Object
		{
			myResourceList.Add(new Resource<TObject>(obj, localeResPath, resPath));
		}

		public Job startLoading()
		{
			// The initial step accepts immediately; the actual loading happens in the steps added
			// below.
			Job job = new Job((accept, reject) =>
			{
			accept(true, null);
			}, "LoadResourceJob");

			// Each stored entry is a Resource of its own concrete type, so loadResource is
			// looked up on the entry's runtime type.
			foreach (object item in myResourceList)
			{
				// One step per entry, added in list order; each step returns the entry it
				// reloaded.
				job.perform((result, blackboard) =>
				{
				item.GetType().GetMethod("loadResource").Invoke(item, null);
				return item;
				});
			}

			return job;
		}
	}
}
