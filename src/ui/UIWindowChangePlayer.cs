/*
 * Shows a player-profile chooser that lists every stored profile in a slide area, with the
 * logged-in profile pinned first. The user highlights a profile, then switches to it, deletes it
 * after confirmation, or creates a new one. The delete and create dialogs and the delete event all
 * lead back to setup, which rebuilds the list and resets the selection to the current profile. Two
 * helpers map layout item ids to profile indices and back, so the current profile always sits at
 * item 0.
 */
using ni.game.based;
using ni.game.based.ui;
using ni.game.logic;
using ni.ui;
using ni.user;
using UnityEngine;

namespace ui
{
	public class UIWindowChangePlayer : UIWindowObject
	{
		/// <summary>
		/// Current profile index at the last rebuild, compared on returning to top to detect a
		/// profile change made elsewhere.
		/// </summary>
		private int myLoggedPlayerIndex;
		/// <summary>
		/// Highlighted profile; the select and delete handlers ignore clicks while it is negative.
		/// </summary>
		private int mySelectedPlayerIndex = -1;
		private NISlideArea mySlider;

		public UIWindowChangePlayer()
		{
		}

		protected override void onCreated()
		{
			base.onCreated();
			this.mySlider = this.getChildByName<NISlideArea>("NISlideArea");
			NIButton selectPlayerButton = this.getChildByName<NIButton>("SelectPlayerButton");
			if (selectPlayerButton != null)
			{
				selectPlayerButton.addListener(delegate(NIButtonBase btn)
				{
					if (this.mySelectedPlayerIndex >= 0)
					{
						LogicHelper.tryToChangePlayer(this.mySelectedPlayerIndex);
						base.destroy();
					}
				});
			}
			NIButton deletePlayerButton = this.getChildByName<NIButton>("DeletePlayerButton");
			if (deletePlayerButton != null)
			{
				deletePlayerButton.addListener(delegate(NIButtonBase btn)
				{
					if (this.mySelectedPlayerIndex >= 0)
					{
						// Deletion is refused for the last remaining profile, so at least one
						// profile is kept.
						if (ni.Core.userProfile.getPlayersCount() > 1)
						{
							UIWindowDeletePlayer deletePlayerWindow = ni.Core.windowManager.openWindow<UIWindowDeletePlayer>("Data/Windows/ConfirmationBox0", WindowType.System, default(Vector3));
							// The list is rebuilt when the confirmation box closes, whichever way
							// the user answered.
							deletePlayerWindow.setClosedDelegate(delegate
							{
								this.setup();
							});
							deletePlayerWindow.setPlayerIndex(this.mySelectedPlayerIndex);
						}
						else
						{
							ni.Core.windowManager.openWindow<UIWindowInfo>("Data/Windows/InfoBox", WindowType.System, default(Vector3)).setInfoText("%UNABLE_TO_DELETE_SINGLE_PROFILE%");
						}
					}
				});
			}
			NIButton createPlayerButton = this.getChildByName<NIButton>("CreatePlayerButton");
			if (createPlayerButton != null)
			{
				createPlayerButton.addListener(delegate(NIButtonBase btn)
				{
					if (ni.Core.userProfile.getPlayersCount() >= SystemConstants.MaxPlayerProfilesNumber)
					{
						ni.Core.windowManager.openWindow<UIWindowInfo>("Data/Windows/InfoBox", WindowType.System, default(Vector3)).setInfoText("%REACHED_MAXIMUM_PLAYERS_NUMBER%");
					}
					else
					{
						ni.Core.windowManager.openWindow<CreatePlayerBox>("Data/Windows/CreatePlayerBox1", WindowType.System, default(Vector3)).setClosedDelegate(delegate
						{
							this.setup();
						});
					}
				});
			}
			this.listenEvents<DeletePlayerEvent>(delegate(DeletePlayerEvent evt)
			{
				this.setup();
			}, false);
			// setup calls into mySlider, so it must run after mySlider is assigned above.
			this.setup();
			this.myBorder = ni.Core.windowManager.createAsControl<UIBorder>("changePlayerWindowBorder");
			base.addChild(this.myBorder);
			this.myBorder.loadBorder("border1");
		}

		public override void onWindowOnTopEvent()
		{
			// Rebuild only when the logged-in profile differs from the one the list was built for.
			if (this.myLoggedPlayerIndex != ni.Core.userProfile.getCurrentPlayerIndex())
			{
				this.setup();
			}
		}

		private void setup()
		{
			this.myLoggedPlayerIndex = ni.Core.userProfile.getCurrentPlayerIndex();
			this.mySelectedPlayerIndex = ni.Core.userProfile.getCurrentPlayerIndex();
			this.mySlider.resetContent();
			IGridLayout contentContainer = this.mySlider.getContentContainer();
			contentContainer.setGridItemTemplate("Data/Windows/PlayerNameItem");
			contentContainer.setParameters(1u, 0u, 0.1f, 0f);
			contentContainer.setup((uint)ni.Core.userProfile.getPlayersCount(), delegate(int id, IWindowControl item)
			{
				int playerIndexByLayoutItemId = this.getPlayerIndexByLayoutItemId(id);
				item.getBaseObject().setText("PlayerName", ni.Core.userProfile.getPlayerName(playerIndexByLayoutItemId), string.Empty);
				NIButton playerButton = item.getBaseObject().getChildByName<NIButton>("PlayerButton");
				if (playerButton != null)
				{
					// Sprite suffix 0 marks the highlighted profile and 1 every other.
					playerButton.setSprites("Textures/ui/buttons/CP_btn_" + ((playerIndexByLayoutItemId == this.mySelectedPlayerIndex) ? "0" : "1"));
					// Listeners are cleared first so an item view set up again does not keep a
					// handler from an earlier pass.
					playerButton.removeAllListeners();
					playerButton.addListener(delegate(NIButtonBase btn)
					{
						// Un-highlights the previous selection through its layout id; when that
						// item has no visible view, only the new button is updated.
						IWindowControl visibleItemView = this.mySlider.getContentContainer().getVisibleItemView(this.getLayoutItemIdByPlayerIndex(this.mySelectedPlayerIndex));
						if (visibleItemView != null)
						{
							NIButton previousPlayerButton = visibleItemView.getBaseObject().getChildByName<NIButton>("PlayerButton");
							if (previousPlayerButton != null)
							{
								previousPlayerButton.setSprites("Textures/ui/buttons/CP_btn_1");
							}
						}
						(btn as NIButton).setSprites("Textures/ui/buttons/CP_btn_0");
						this.mySelectedPlayerIndex = playerIndexByLayoutItemId;
					});
				}
			});
		}

		/// <summary>
		/// Maps a list position to a profile index, with item 0 being the current profile. Example:
		/// with current index 2, ids 0, 1, 2, 3 give indices 2, 0, 1, 3.
		/// </summary>
		private int getPlayerIndexByLayoutItemId(int id)
		{
			if (id != 0)
			{
				if (id > ni.Core.userProfile.getCurrentPlayerIndex())
				{
					return id;
				}
				return id - 1;
			}
			else
			{
				return ni.Core.userProfile.getCurrentPlayerIndex();
			}
		}

		/// <summary>
		/// Inverse of getPlayerIndexByLayoutItemId. With current index 2, indices 0, 1, 2, 3 give
		/// ids 1, 2, 0, 3.
		/// </summary>
		private int getLayoutItemIdByPlayerIndex(int playerIndex)
		{
			if (playerIndex != ni.Core.userProfile.getCurrentPlayerIndex())
			{
				if (playerIndex > ni.Core.userProfile.getCurrentPlayerIndex())
				{
					return playerIndex;
				}
				return playerIndex + 1;
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// Sets the enabled state of an item's PlayerButton, doing nothing when the item or button
		/// is absent.
		/// </summary>
		private void enablePlayerButton(IWindowControl item, bool isEnabled)
		{
			if (item != null)
			{
				NIButton child = item.getBaseObject().getChildByName<NIButton>("PlayerButton");
				if (child != null)
				{
					child.setEnabled(isEnabled);
				}
			}
		}
	}
}
