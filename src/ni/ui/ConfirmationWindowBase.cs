using ni.@async;
using ni.game.based.ui;

namespace ni.ui
{
    /// <summary>
    /// Yes/no box. The action button only runs the action delegate: the action closes the window
    /// itself when it has to (a load of another screen unloads it anyway). The cancel button
    /// closes it. Children: "firstText", "secondText" (TextObject), "action_button",
    /// "cancel_button" (NIButton) with their labels "action_button_text", "cancel_button_text".
    /// </summary>
    public class ConfirmationWindowBase : UIWindowBaseObject
    {
        private VoidDelegate myActionDelegate;
        private VoidDelegate myClosedDelegate;

        public ConfirmationWindowBase() {}

        protected override void onCreated()
        {
            base.onCreated();

            NIButton actionButton = getChildByName<NIButton>("action_button");
            if (actionButton != null)
            {
                actionButton.addListener((btn) => {
                    if (myActionDelegate != null)
                    {
                        myActionDelegate();
                    }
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

        public void setFirstText(string text)
        {
            setText("firstText", text, string.Empty);
        }

        public void setSecondText(string text)
        {
            setText("secondText", text, string.Empty);
        }

        public void setActionButtonText(string text)
        {
            setText("action_button_text", text, string.Empty);
        }

        public void setCancelButtonText(string text)
        {
            setText("cancel_button_text", text, string.Empty);
        }

        public void setActionDelegate(VoidDelegate action)
        {
            myActionDelegate = action;
        }

        public void setClosedDelegate(VoidDelegate closed)
        {
            myClosedDelegate = closed;
        }

        /// <summary>
        /// The closed callback runs before destroy so it can still read the window.
        /// </summary>
        public void closeWindow()
        {
            if (myClosedDelegate != null)
            {
                myClosedDelegate();
            }
            destroy();
        }
    }
}
