/*
 * Shows one character's biography. The caller opens the window and calls setup with the personage
 * id, which sets the title and builds one grid item holding the large icon and the description
 * text. The item's height is computed from its contents so the slide area can scroll through the
 * whole text.
 */
using ni;
using ni.game.based;
using ni.game.based.ui;
using ni.game.based.text;
using ni.game.logic;
using ni.ui;
using ni.utils.str;
using UnityEngine;

namespace ui.extra
{
	public class PersonBiographyWindow : UIWindowObject
	{
		public PersonBiographyWindow()
		{
		}

        protected override void onCreated()
        {
            base.onCreated();
        }

        public void setup(string personName)
        {
            // Title and text keys come from the id; 'mummy' gives personage_mummy here and
            // personage_mummy_desc below.
            setText("personBiographyLabel", StringUtils.asLocalizationKey("personage_" + personName));

            NISlideArea slider = getChildByName<NISlideArea>("personBiographySlideArea");
            slider.resetContent();
                
            IGridLayout gridLayout = slider.getContentContainer();
            gridLayout.setGridItemTemplate("Data/Windows/ExtraPersonBiographyArea");
            gridLayout.setParameters(1, 0, 0.1f, 0.1f);
            gridLayout.setup(1, 
                                delegate(int id, IWindowControl item)
                                {

                                    item.getBaseObject().setText("biographyText", StringUtils.asLocalizationKey("personage_" + personName + "_desc"));

                                    // The height starts at 0.8 and adds the icon height and the
                                    // bounds of the description, which is set above before they
                                    // are read; missing children add nothing.
                                    float itemSize = 0.8f;

                                    SpriteObject personIcon = item.getBaseObject().getChildByName<SpriteObject>("personIcon"); 
                                    if(personIcon != null)
                                    {
                                        personIcon.setSprite("Extra/Textures/ui/Persons/" + personName + "_icon_big", false);
                                        itemSize += personIcon.getWindowHeight();
                                    }

                                    TextObject bioDescr = item.getBaseObject().getChildByName<TextObject>("biographyText"); 
                                    if(bioDescr != null)
                                    {
                                        itemSize += bioDescr.getBounds().size.y;
                                    }

                                    //set height
                                    item.setWindowHeight(itemSize);

                                });

            slider.setWheelEnabled(true);
        }

        protected override void setupBorder()
        {
            // Uses the same levelGuideBorder frame as the level guide window.
            myBorder = Core.windowManager.createAsControl<UIBorder>("levelGuideBorder");
            addChild(myBorder);
            myBorder.loadBorder("border1");
        }
	}
}
