/*
 * Pause window. Opening it clears the global Escape flag, pauses game time and registers its own
 * Escape handler. Closing, through Continue or Escape, unpauses at once, destroys the window and
 * restores the global flag 250 ms later. Every button click marks a child window as open for 600
 * ms, and Escape is ignored during that span.
 */
using ni.events;
using ni.game.based.ui;
using ni.ui;
using UnityEngine;
using ni;
using ni.game.gameresources.events;
using ni.game.logic;
using ni.@async;
using ni.serialization;
using ni.time;
using ni.utils.camera;
using ni.utils.str;
using ui.extra;
using app;

namespace ui
{
	/// <summary>
	/// Окно паузы
	/// </summary>
	public class UIWindowPauseObject : UIWindowObject
	{
		private static IListenerHolder escListener;
		
		private bool childWindowOpened;
		
		public UIWindowPauseObject() : base()
		{
			
		}
		
		/// <summary>
		/// Действия при создании объекта окна.
		/// </summary>
		protected override void onCreated()
		{
			// The flag is cleared before base.onCreated runs.
			EgyptBootManager.bListenEscape = false;
			base.onCreated();
			
			TimeManager.setPause(true);
			
			var btnGuide = getChildByName<NIButton>("Guide");
			if (btnGuide != null)
			{
				btnGuide.addListener(delegate(NIButtonBase evt)
				{
					var levelGuide = Core.windowManager.openWindow<LevelGuideWindow>("Data/Windows/ExtraBoxLevelGuide", WindowType.System, Vector3.zero);
					levelGuide.setup(EgyptBootManager.getLastLoadedLevelNum(), LogicHelper.isExtraMode());
				});
			}

			var btnContinue = getChildByName<NIButton>("ContinueButton");
			if (btnContinue != null)
			{
				btnContinue.addListener(delegate(NIButtonBase evt)
				{
					closeWindow();
				});
			}	

			NIButton[] buttons = GetComponentsInChildren<NIButton>();
			foreach (var button in buttons)
			{
				if (button.isEnabled())
				{
					button.addListener(delegate(NIButtonBase btn)
					{
						Core.audioManager.playSound("mouse_click");
						childWindowOpened = true;
						// The flag resets after 600 ms, so Escape is ignored here for that long
						// after any click.
						Core.jobProcessor.queueJob(600, delegate { childWindowOpened = false; }, "closeWindow");
					});
				}
			}
			
			// The holder is kept so the handler can unlisten before closing and not act twice.
			escListener = listenEvents<KeyDownEvent>(keydownEvents, false);
		}
		
		private void keydownEvents(KeyDownEvent evt)
		{
			// Escape closes only while this window is active in the hierarchy and no child window
			// was just opened.
			if (evt.myKeyCode == KeyCode.Escape && isActiveDeeply() && !childWindowOpened)
			{
				escListener.unlisten();
				Core.jobProcessor.queueJob(0, delegate
				{
					closeWindow();
				}, "closeWindow");
			}
		}
		
		private void closeWindow()
		{
			// The pause ends immediately, while the global Escape flag returns 250 ms later
			// through a queued job.
			Core.jobProcessor.queueJob(250, delegate {EgyptBootManager.bListenEscape = true;}, "bListenEscape");
			TimeManager.setPause(false);
			destroy();
		}
		
	}
}
