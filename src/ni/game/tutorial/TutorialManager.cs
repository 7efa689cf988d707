/*
 * Static state for a single tutorial overlay. openFogScreen blocks key input, opens a top-level
 * fog window whose collider the window manager ignores, creates a 200x200 offscreen camera that
 * renders only the "Tutorial" layer, pauses time and fires TutorialOpenFogScreenEvent. Highlighted
 * objects, the arrow and the balloon are moved onto that layer while registered and back to layer
 * 0 when removed. Highlighted objects also have their BaseObject components added to the fog
 * window's dispatcher pump. closeFogScreen tears this down. Most calls dereference the fog window,
 * so they need openFogScreen to have run first.
 */
using System.Collections.Generic;

using ni.ui.tooltip;
using ni.game.logic;
using UnityEngine;
using ni.game.based;
using ni.ui;
using ni.game.gameresources;

namespace ni.game.tutorial
{
	public static class TutorialManager
	{
		private static OffscreenCameraTexture myTutorial = null;

		private static UIWindowBaseObject myTutorialWindow = null;

		private static List<GameObject> myObjects = new List<GameObject>();

		private static GameObject myArrow = null;
		private static GameObject myBalloon = null;


		public static void openFogScreen()
		{
			// Only logged. The previous screen is then closed, so at most one fog screen exists.
			if (myTutorialWindow != null)
			{
				Debug.LogError("Trying to create second FogScreen for tutorial");
			}
			TutorialManager.closeFogScreen();
			Core.windowManager.blockKeyPressed(true);
			TutorialManager.myTutorialWindow = Core.windowManager.openWindow<FogScreen>("Data/Windows/FogScreen", WindowType.SystemTop, default(Vector3));
			// Clicks reach the tutorial objects through the fog window's dispatcher pump, not past its collider.
			Core.windowManager.addColliderToIgnoreList(TutorialManager.myTutorialWindow.getHoverCollider());
			TutorialManager.myTutorial = BaseObject.createObject<OffscreenCameraTexture>(null, true);
			// Sizes are set before _onCreated is called explicitly.
			TutorialManager.myTutorial.myTextureSizeX = 200f;
			TutorialManager.myTutorial.myTextureSizeY = 200f;
			TutorialManager.myTutorial._onCreated();
			// Clearing the mask and then including "Tutorial" leaves that layer as the only one
			// the camera renders.
			TutorialManager.myTutorial.getCamera().cullingMask = 0;
			ni.utils.camera.CameraUtils.includeLayer(TutorialManager.myTutorial.getCamera(), "Tutorial");
			ni.time.TimeManager.setPause(true);
			Core.eventRouter.fireEvent<TutorialOpenFogScreenEvent>(new TutorialOpenFogScreenEvent());
		}

		public static void setFogTransparent()
		{
			// The fog look is switched by changing the "FogSprite" child of the open fog window.
			SpriteObject child = TutorialManager.myTutorialWindow.getChildByName<SpriteObject>("FogSprite");
			child.removeSprite();
		}

		public static void setCustomFog(string spritePath)
		{
			SpriteObject child = TutorialManager.myTutorialWindow.getChildByName<SpriteObject>("FogSprite");
			child.setSprite(spritePath, false);
		}


		public static void setFogOpaque()
		{
			SpriteObject child = TutorialManager.myTutorialWindow.getChildByName<SpriteObject>("FogSprite");
			child.setSprite("Textures/tmp/FogScreen", false);
		}

		public static GameObject getArrow()
		{
			return TutorialManager.myArrow;
		}

		public static void addArrow(GameObject go)
		{
			// The new object is moved to the Tutorial layer before the old arrow is reset to layer
			// 0 and destroyed. Only one arrow is held at a time.
			BaseObject.setLayerDeep(go.transform, LayerMask.NameToLayer("Tutorial"));
			TutorialManager.removeArrow();
			TutorialManager.myArrow = go;
		}

		public static void removeArrow()
		{
			if (TutorialManager.myArrow != null)
			{
				BaseObject.setLayerDeep(TutorialManager.myArrow.transform, 0);
				BaseObject.destroy(TutorialManager.myArrow, 0f);
				TutorialManager.myArrow = null;
			}
		}

		public static void addBalloon(GameObject go)
		{
			// Same single-slot replacement as the arrow.
			BaseObject.setLayerDeep(go.transform, LayerMask.NameToLayer("Tutorial"));
			TutorialManager.removeBalloon();
			TutorialManager.myBalloon = go;
		}

		public static void removeBalloon()
		{
			if (TutorialManager.myBalloon != null)
			{
				BaseObject.setLayerDeep(TutorialManager.myBalloon.transform, 0);
				BaseObject.destroy(TutorialManager.myBalloon, 0f);
				TutorialManager.myBalloon = null;
			}
		}

		public static List<GameObject> getObjects()
		{
			return TutorialManager.myObjects;
		}

		public static void addObject(GameObject go)
		{
			BaseObject.setLayerDeep(go.transform, LayerMask.NameToLayer("Tutorial"));
			TutorialManager.myObjects.Add(go);
			// Every BaseObject component is registered with the fog window's pump.
			BaseObject[] components = go.GetComponents<BaseObject>();
			for (int i = 0; i < components.Length; i++)
			{
				BaseObject baseObject = components[i];
				TutorialManager.myTutorialWindow.addToDispatcherPump(baseObject);
			}
		}

		public static void removeObject(GameObject go)
		{
			BaseObject.setLayerDeep(go.transform, 0);
			TutorialManager.myObjects.Remove(go);
			BaseObject[] components = go.GetComponents<BaseObject>();
			for (int i = 0; i < components.Length; i++)
			{
				BaseObject baseObject = components[i];
				TutorialManager.myTutorialWindow.removeFromDispatcherPump(baseObject);
			}
		}

		public static void removeAllObjects()
		{
			// Each object goes back to layer 0. Only the first BaseObject component from
			// GetComponent is unregistered here. The arrow and balloon are then destroyed as well.
			for (int i = 0; i < TutorialManager.myObjects.Count; i++)
			{
				GameObject gameObject = TutorialManager.myObjects[i];
				BaseObject.setLayerDeep(gameObject.transform, 0);
				BaseObject component = gameObject.GetComponent<BaseObject>();
				if (component != null)
				{
					TutorialManager.myTutorialWindow.removeFromDispatcherPump(component);
				}
			}
			TutorialManager.myObjects.Clear();
			TutorialManager.removeArrow();
			TutorialManager.removeBalloon();
		}

		/// <summary>
		/// Objects are cleared before the window is destroyed, since unregistering them goes
		/// through the window. With nothing open, this only unblocks keys.
		/// </summary>
		public static void closeFogScreen()
		{
			Core.windowManager.blockKeyPressed(false);
			TutorialManager.removeAllObjects();
			if (TutorialManager.myTutorial != null)
			{
				TutorialManager.myTutorial.destroy();
				TutorialManager.myTutorial = null;
			}
			if (TutorialManager.myTutorialWindow != null)
			{
				Core.windowManager.removeColliderFromIgnoreList(TutorialManager.myTutorialWindow.getHoverCollider());
				TutorialManager.myTutorialWindow.destroy();
				TutorialManager.myTutorialWindow = null;
			}
		}

		public static bool isFogScreen()
		{
			// Reports on the offscreen camera texture, not the window.
			return TutorialManager.myTutorial != null;
		}
	}
}
