/*
 * Information dialog with a heading, a body text and an OK button. Clicking OK first calls the
 * optional closed delegate and then destroys the window. A border created through the window
 * manager is attached as a child at creation.
 */
using ni.@async;
using ni.game.based;
using ni.game.based.ui;
using ni.screen;
using ni.ui;
using UnityEngine;

namespace ni.ui
{
    public class UIWindowInfo : UIWindowBaseObject
    {
        private VoidDelegate myClosedDelegate;
        private UIBorderBase myBorder;

        public UIWindowInfo() {}

        protected override void onCreated()
        {
            base.onCreated();

            NIButton btn = getChildByName<ni.game.based.ui.NIButton>("OK_button");
            if (btn != null)
            {
                btn.addListener((evt) => {
                    // The delegate runs before destroy, so it can still read the window's state.
                    if (myClosedDelegate != null)
                    {
                        myClosedDelegate();
                    }
                    destroy();
                });
            }

            // The border is added as a child before loading, so its layout loads inside this
            // window.
            myBorder = Core.windowManager.createAsControl<UIBorder>("changePlayerWindowBorder");
            addChild(myBorder);
            myBorder.loadBorder("border1");
        }

        public void setHeadText(string text)
        {
            // Both text setters pass an empty string as the third argument.
            setText("headText", text, string.Empty);
        }

        public void setInfoText(string text)
        {
            setText("infoText", text, string.Empty);
        }

        public void setClosedDelegate(VoidDelegate closedDelegate)
        {
            myClosedDelegate = closedDelegate;
        }
    }
}
