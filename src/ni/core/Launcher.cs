/*
 * Persistent component that creates the boot manager. Awake keeps this object across scene loads,
 * makes a child object, and adds a component whose type is named by
 * SystemConstants.bootManagerClass.
 */
using ni.game.based;
using ni.utils.str;
using UnityEngine;

namespace ni.core {
	public class Launcher : MonoBehaviour {
		private BaseBootManager myBootManager;
		
		public Launcher() {
		}
		
		private void Awake() {
			Debug.Log(Core.APPLICATION_SAVES_PATH);
            Object.DontDestroyOnLoad(gameObject);
            log.i("blue", "core", "Launcher.Awake");

            // --- boot manager ---
            GameObject obj = new GameObject("Obj");
            obj.transform.SetParent(transform);

            // MonoBehaviour классы можно создавать только через AddComponent;
            System.Type type = System.Type.GetType(SystemConstants.bootManagerClass);
            if (type == null) {
                log.e("red", "core", "BootManager class cannot be found");
            }
            myBootManager = (BaseBootManager)obj.AddComponent(type);
		}
		
		public BaseBootManager getBootManager() {
			return myBootManager;
		}
	}
}
