/*
 * Options window that binds controls to settings. The sound and music sliders read and write their
 * volumes live and play a click when a drag completes. The fullscreen checkbox toggles fullscreen
 * through the window manager and re-reads the real screen state on every fullscreen-change event.
 * The hints checkbox turns tutorial scripts on or off and saves its state to the profile at once.
 */
using app;
using ni;
using ni.@async;
using ni.events;
using ni.game.based.ui;
using ni.manuscript;
using ni.screen;
using ni.serialization;
using ni.ui;
using UnityEngine;

namespace ui
{
	/// <summary>
	/// Окно настроек игры
	/// </summary>
	public class UIWindowOptionsBox : UIWindowObject
	{

		
		public UIWindowOptionsBox() : base()
		{
		}
		
		/// <summary>
		/// Действия при создании объекта окна.
		/// </summary>
		protected override void onCreated()
		{
			base.onCreated();
			
			var soundScroll = getChildByName<NIScroll>("SoundScroll");
			soundScroll.setPercentage(Core.audioManager.getSoundVolume());
			soundScroll.setChangeScrollDelegate(delegate
			                                    {
													float volume = soundScroll.getPercentage();
													Core.audioManager.setSoundVolume(volume);
			                                    });
			soundScroll.setChangeCompletedScrollDelegate(delegate { Core.audioManager.playSound("Menu click"); });
			
			var musicScroll = getChildByName<NIScroll>("MusicScroll");
			musicScroll.setPercentage(Core.audioManager.getMusicVolume());
			musicScroll.setChangeScrollDelegate(delegate
			                                    {
													float volume = musicScroll.getPercentage();
													Core.audioManager.setMusicVolume(volume);
			                                    });
			musicScroll.setChangeCompletedScrollDelegate(delegate { Core.audioManager.playSound("Menu click"); });
			
			
			var fullScreen = getChildByName<NICheckbox>("fullscreenCheckbox");
			// The checkmark follows Screen.fullScreen both initially and after each
			// ChangeFullscreenEvent, so changes made elsewhere show here too.
			fullScreen.setChecked(Screen.fullScreen);
			fullScreen.addListener(delegate(NIButtonBase checkbox) {
				Core.windowManager.setFullscreen(fullScreen.isChecked());
			});
			listenEvents<ChangeFullscreenEvent>(delegate(ChangeFullscreenEvent evt) {
				fullScreen.setChecked(Screen.fullScreen); }, false);
			
			////hints////
			var hintsCheckbox = getChildByName<NICheckbox>("hintsCheckbox");
			// Starts from the saved hint state, with SystemConstants.ShowHints passed as the
			// fallback value.
			hintsCheckbox.setChecked(Core.userProfile.getBool("CURRENT_HINT_CHECKBOX_STATE", 
				SystemConstants.ShowHints));
			hintsCheckbox.addListener(delegate(NIButtonBase checkbox) {
				ManuscriptEngine.enableScriptsForType("tutorial", hintsCheckbox.isChecked());
				Core.userProfile.setBool("CURRENT_HINT_CHECKBOX_STATE", hintsCheckbox.isChecked());
				// The profile is saved right away, so the choice persists without any other save.
				Core.userProfile.save();
			});
		}
		
		/// <summary>
		/// Attaches the extraWindowBorder control with the border1 layout; onCreated here does not
		/// call it.
		/// </summary>
		public void addBorder()
		{
			myBorder = Core.windowManager.createAsControl<UIBorder>("extraWindowBorder");
			addChild(myBorder);
			myBorder.loadBorder("border1");
		}
	}
}
