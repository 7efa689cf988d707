/*
 * Confirmation dialog for deleting a stored player: the action button deletes the player at the
 * chosen index and then closes, and after a deletion the close also switches to player 0.
 */
using ni.screen;

namespace ni.ui
{
    public class UIWindowDeletePlayer : ConfirmationWindowBase
    {
        /// <summary>
        /// -1 means no player chosen; the action then only closes the window.
        /// </summary>
        private int myPlayerIndex = -1;

        public UIWindowDeletePlayer() {}

        protected override void onCreated()
        {
            base.onCreated();
            setFirstText("%DELETE_PLAYER?%");

            setActionButtonText("%DELETE_BTN%");
            setActionDelegate(() =>
            {
                if (myPlayerIndex >= 0)
                {
                    Core.userProfile.deletePlayer(myPlayerIndex);
                    // The delegate is registered before closeWindow so the switch to player 0 runs
                    // as part of this close, and only when a deletion happened.
                    setClosedDelegate(() => {
                        game.logic.LogicHelper.tryToChangePlayer(0);
                    });
                }
                closeWindow();
            });
        }

        /// <summary>
        /// A negative index clears the choice, and the second text line is left as it was.
        /// </summary>
        public void setPlayerIndex(int index)
        {
            myPlayerIndex = index;
            if (index >= 0)
            {
                setSecondText(Core.userProfile.getPlayerName(index));
            }
        }
    }
}
