/*
 * Defines a message window and its factory. On creation it plays a sound, wires the OK_btn child,
 * if present, to play a second sound and destroy the window, and fires a messageGodBoxCreated
 * action event.
 */
using ni;
using ni.@async;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.gameresources;
using ni.game.gameresources.events;
using ni.ui;
using ni.utils.str;
using UnityEngine;

namespace ui
{
	public class MessageGodBoxFabrique : BaseObjectFabric<MessageGodBox>
	{
		public MessageGodBoxFabrique() : base(false, true) { }
	}


	public class MessageGodBox : UIWindowBaseObject
	{
		override protected void onCreated()
		{
			base.onCreated();

			Core.audioManager.playSound("flying scrolls");

			NIButton okButton = getChildByName<NIButton>("OK_btn");
			if (okButton != null)
			{
				okButton.addListener(delegate (NIButtonBase button)
				{
					Core.audioManager.playSound("flying scrolls_1");
					destroy();
				});
			}

			Core.eventRouter.fireEvent(new ActionEvent("messageGodBoxCreated"));
		}
	}
}
