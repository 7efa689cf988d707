/*
 * Holds one instantiated prefab, loaded by resource path, as a child of this display object. It
 * writes and reads the path, the deferred flag and the local x and y to JSON. unSerialize reads
 * the position before calling setFromResource, so a new instance is placed at the saved
 * coordinates. When the deferred flag is set, nothing is instantiated until createPrefab or
 * setFromResource is called. serialize first copies the live instance's local position into
 * myObjectX and myObjectY, so moves made in the scene are saved.
 */
using UnityEngine;
using ni.algo.data;
using ni.editors;
using ni.fonts;
using ni.game.based;
using ni.resources;
using ni.serialization;
using ni.ui;
namespace ni.game.based {
	/// <summary>
	/// Base class for prefab object.
	/// </summary>
	public class PrefabObject : DisplayObject {
		


		public string myResPath = "Prefabs/smoke";


		public PrefabActivator PrefabActivator;


		private GameObject myPrefabInstance;


		/// <summary>
		/// When true, unSerialize skips instantiation and leaves the prefab to be created later.
		/// </summary>
		public bool myIsDeffered;


		public float myObjectX;


		public float myObjectY;

		protected PrefabObject() : base () {



		}

		protected override void onCreated() {
		}

		public override void serialize(JsonSerializer serializer) {
			serializer.add("class", GetType().ToString());
			serializer.add("resPath", myResPath);
			serializer.add("deffered", myIsDeffered);
			if (myPrefabInstance != null) {
				myObjectX = myPrefabInstance.transform.localPosition.x;
				myObjectY = myPrefabInstance.transform.localPosition.y;
			}
			// Zero coordinates are omitted, and unSerialize reads a missing objX or objY back as
			// 0, so the saved position is kept.
			if (myObjectX != 0) {
				serializer.add("objX", myObjectX);
			}
			if (myObjectY != 0) {
				serializer.add("objY", myObjectY);
			}
			
			serializeTransformData(serializer);
			serializeFeatures(serializer);
			serializeUserData(serializer);
		}

		public override void unSerialize(JsonSerializer serializer) {
			myResPath = serializer.getString("resPath", string.Empty);
			myIsDeffered = serializer.getBool("deffered", false);
			myObjectX = serializer.getFloat("objX", 0);
			myObjectY = serializer.getFloat("objY", 0);
			if (!myIsDeffered) {
				setFromResource(myResPath);
			}
			unSerializeTransformData(serializer);
			unSerializeFeatures(serializer);
			name = serializer.getString("name", string.Empty);
			if (name == "BaseObject") {
				name = "PrefabObject";
			}
			unSerializeUserData(serializer);
		}

		[Button]
		public void createPrefab() {
			setFromResource(myResPath);
		}

		public GameObject getPrefabInstance() {
			return myPrefabInstance;
		}

		public void destroyPrefabInstance() {
			destroy(myPrefabInstance);
			myPrefabInstance = null;
		}

		/// <summary>
		/// Requires an instance; with none held, myPrefabInstance is null and GetComponent cannot
		/// be called on it.
		/// </summary>
		public TPrefabInstance getPrefabInstance<TPrefabInstance>() {
			return myPrefabInstance.GetComponent<TPrefabInstance>();
		}

		public void setFromResource(string resPath) {
			// Any existing instance is destroyed first, so at most one instance is held at a time.
			if (myPrefabInstance != null) {
				destroy(myPrefabInstance);
				myPrefabInstance = null;
			}
			myResPath = resPath;
			Resource<GameObject> res = Core.resourceManager.getResource<GameObject>(resPath);
			// By the time a missing resource is logged and thrown, myResPath already holds the
			// failing path and the old instance is already gone.
			if (res == null) {
				Debug.LogError("Cannot find resource: " + resPath);
				throw new ni.exceptions.IllegalStateException("Cannot find resource: " + resPath);
			}
			GameObject go = res.resObject;
			ni.utils.debug.Guard.NullLocalVariable(go, "go");
			myPrefabInstance = Instantiate(go);
			addChild(myPrefabInstance);
			// Position comes from myObjectX and myObjectY, so set those (or unSerialize) before
			// calling; z is always 0 and scale is reset to 1.
			myPrefabInstance.transform.localPosition = new Vector3(myObjectX, myObjectY, 0);
			myPrefabInstance.transform.localScale = new Vector3(1, 1, 1);
			
		}

	}
}
