/*
 * Shows the guide for one standard or extra level. It displays a title, the guide text and logo,
 * the player's star result and, in timed modes, the three-star time and the best time. The caller
 * opens the window and then calls setup with the level number, which builds a one-item grid. That
 * grid's callback fills and sizes the item from locale keys, the user profile and LogicHelper.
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
	public class LevelGuideWindow : UIWindowObject
	{
		public LevelGuideWindow()
		{
		}

        protected override void onCreated()
        {
            base.onCreated();
        }

        /// <summary>
        /// isExtraLevel selects the 'EXTRA_' form of every text key, icon path and profile key
        /// below.
        /// </summary>
        public void setup(int levelNumber, bool isExtraLevel = false)
        {
            if(isExtraLevel)
            {
                // Every '{}' in the label is replaced by the level number, so level 7 turns 'Level
                // {}' into 'Level 7'.
                setTextAsIs("levelGuideLabel", Core.locale.get("%EXTRA_LEVEL_GUIDE_LABEL%").Replace("{}", levelNumber.ToString()));
            }
            else
            {
                setTextAsIs("levelGuideLabel", Core.locale.get("%LEVEL_GUIDE_LABEL%").Replace("{}", levelNumber.ToString()));
            }

            NISlideArea slider = getChildByName<NISlideArea>("LevelGuideSlideArea");
            slider.resetContent();
                
            IGridLayout gridLayout = slider.getContentContainer();
            gridLayout.setGridItemTemplate("Data/Windows/ExtraPassingLevel");
            gridLayout.setParameters(1, 0, 0.1f, 0.1f);

            // Read once before the grid is built and captured by the callback for both profile
            // keys.
            string currentGameplayMode = Core.getCurrentGameplayMode();

            gridLayout.setup(1, 
                                delegate(int id, IWindowControl item)
                                {

                                    if(isExtraLevel)
                                    {
                                        // Guide text keys follow the level number; extra level 3
                                        // uses %EXTRA_LEVEL_3_GUIDE%.
                                        item.getBaseObject().setText("guide_txt", "%EXTRA_LEVEL_" + levelNumber + "_GUIDE%");
                                    }
                                    else
                                    {
                                        item.getBaseObject().setText("guide_txt", "%LEVEL_" + levelNumber + "_GUIDE%");
                                    }

                                    SpriteObject levelLogo = item.getBaseObject().getChildByName<SpriteObject>("LevelLogo"); 
                                    // The item height starts at 0.8 and adds the logo height and
                                    // the guide text's bound height; a logo of 1.2 and text 2.5
                                    // high give 4.5. Missing children add nothing, and the text is
                                    // set above before its bounds are read, so the height fits the
                                    // guide text.
                                    float itemSize = 0.8f;
                                    if(levelLogo != null)
                                    {
                                        if(isExtraLevel)
                                        {
                                            levelLogo.setSprite("Extra/Textures/ui/Guide/Level_icons_big/extra_level_" + levelNumber, false);
                                        }
                                        else
                                        {
                                            levelLogo.setSprite("Extra/Textures/ui/Guide/Level_icons_big/level_" + levelNumber, false);
                                        }
                                        itemSize += levelLogo.getWindowHeight();
                                    }

                                    TextObject guide_txt = item.getBaseObject().getChildByName<TextObject>("guide_txt"); 
                                    if(guide_txt != null)
                                    {
                                        itemSize += guide_txt.getBounds().size.y;
                                    }

                                    //set height
                                    item.setWindowHeight(itemSize);

                                    // Profile keys insert 'EXTRA_' before the number, so mode m
                                    // with extra level 3 gives m_COINS_LEVEL_EXTRA_3.
                                    string prefixLevelName = isExtraLevel ? "EXTRA_" : string.Empty;
                                    //display level's passing result
                                    
                                    // stars
                                    SpriteObject userStarsWnd = item.getBaseObject().getChildByName<SpriteObject>("userStars");
                                    if(userStarsWnd != null)
                                    {
                                        int coinsCount = Core.userProfile.getInt(currentGameplayMode + "_COINS_LEVEL_" + prefixLevelName + levelNumber);
                                        // The stored coin count picks the sprite directly, so each
                                        // possible count needs its own Level_Results_Stars_<count>
                                        // sprite.
                                        userStarsWnd.setSprite("Extra/Textures/ui/Guide/Level_Results_Stars_" + coinsCount, false);
                                    }

                                    if(LogicHelper.isGameplayModeWithTime())
                                    {
                                        // time required for 3 stars
                                        int time3starsMs = LogicHelper.getLevel3StarsTime(levelNumber, isExtraLevel);
                                        // Both times are handled as milliseconds and shown with
                                        // hours, minutes and seconds.
                                        item.getBaseObject().setTextAsIs("3starsTime", StringUtils.millisecondsToTimeString(time3starsMs, "{h}:{m}:{s}"));

                                        // best user's time
                                        int bestLevelTimeMs = Core.userProfile.getInt(currentGameplayMode + "_BEST_TIME_LEVEL_" + prefixLevelName + levelNumber);
                                        item.getBaseObject().setTextAsIs("yourTime", StringUtils.millisecondsToTimeString(bestLevelTimeMs, "{h}:{m}:{s}"));
                                    }
                                    else
                                    {
                                        // time required for 3 stars
                                        TextObject time3startsLabelText = item.getBaseObject().getChildByName<TextObject>("3starsTimeLabel");
                                        // Modes without time hide both time captions and both
                                        // values.
                                        if(time3startsLabelText != null)
                                            time3startsLabelText.setActive(false);

                                        TextObject time3startsText = item.getBaseObject().getChildByName<TextObject>("3starsTime");
                                        if(time3startsText != null)
                                            time3startsText.setActive(false);

                                        // best user's time
                                        TextObject yourTimeLabelText = item.getBaseObject().getChildByName<TextObject>("yourTimeLabel");
                                        if(yourTimeLabelText != null)
                                            yourTimeLabelText.setActive(false);

                                        TextObject yourTimeText = item.getBaseObject().getChildByName<TextObject>("yourTime");
                                        if(yourTimeText != null)
                                            yourTimeText.setActive(false);
                                    }

                                });

            slider.setWheelEnabled(true);
        }

        /// <summary>
        /// Frame uses the levelGuideBorder control with the border1 style.
        /// </summary>
        protected override void setupBorder()
        {
            myBorder = Core.windowManager.createAsControl<UIBorder>("levelGuideBorder");
            addChild(myBorder);
            myBorder.loadBorder("border1");
        }
	}
}
