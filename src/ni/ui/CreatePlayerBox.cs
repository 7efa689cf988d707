using ni.@async;
using ni.game.based.ui;
using ni.game.logic;

namespace ni.ui
{
    /// <summary>
    /// Asks for a new player's name. "OK_button" creates the profile from the text of
    /// "nameInput" (InputFieldObject) and makes it the current player; an empty name or the name
    /// of an existing player is refused with an info box. "cancel_button", when the layout has
    /// one, closes the box.
    /// </summary>
    public class CreatePlayerBox : UIWindowBaseObject
    {
        private VoidDelegate myClosedDelegate;

        public CreatePlayerBox() {}

        protected override void onCreated()
        {
            base.onCreated();
            getChildByName<InputFieldObject>("nameInput").setCharacterLimit(SystemConstants.MaxPlayerNameLength);

            NIButton okButton = getChildByName<NIButton>("OK_button");
            if (okButton != null)
            {
                okButton.addListener((btn) => {
                    createPlayer();
                });
            }

            NIButton cancelButton = getChildByName<NIButton>("cancel_button");
            if (cancelButton != null)
            {
                cancelButton.addListener((btn) => {
                    closeWindow();
                });
            }
        }

        public void setClosedDelegate(VoidDelegate closed)
        {
            myClosedDelegate = closed;
        }

        private void createPlayer()
        {
            string playerName = getChildByName<InputFieldObject>("nameInput").getText().Trim();
            if (playerName.Length == 0)
            {
                Core.windowManager.openWindow<UIWindowInfo>("Data/Windows/InfoBox", WindowType.System).setInfoText("%EMPTY_PLAYER_NAME%");
                return;
            }
            if (!Core.userProfile.createUserProfile(playerName))
            {
                Core.windowManager.openWindow<UIWindowInfo>("Data/Windows/InfoBox", WindowType.System).setInfoText("%PLAYER_ALREADY_EXISTS%");
                return;
            }
            // The new profile is the last one.
            LogicHelper.tryToChangePlayer(Core.userProfile.getPlayersCount() - 1);
            closeWindow();
        }

        private void closeWindow()
        {
            if (myClosedDelegate != null)
            {
                myClosedDelegate();
            }
            destroy();
        }
    }
}
