/*
 * Fills the temple window from the amulet variables. Each amulet's sprite is hidden unless the
 * user profile marks it found for the current gameplay mode. Sprites flagged to blink do so for a
 * while, after which all blink flags are cleared and saved. The found count then drives the
 * progress bar, the localized header text and the digit counter.
 */
using System.Collections.Generic;

using ni;
using ni.ui;
using ni.utils.calc;
using ni.tween;
using ni.game.based;
using ni.@async;
using ni.utils.str;
using ni.game.based.ui;
using ni.game.based.text;

using helpers;

using UnityEngine;

namespace ui
{
    public class UIWindowTemple : UIWindowObject
    {
        public UIWindowTemple() : base()
        {
        }

        protected override void onCreated()
        {
            base.onCreated();
            // amulets
            List<CalcVarBase> amulets = Core.logicManager.getVariables("amulet");
            int amuletsCount = amulets.Count;
            string gameplayMode = Core.getCurrentGameplayMode();
            foreach (CalcVarBase amulet in amulets)
            {
                // Child sprite names are the variable names with the global.amulet. prefix
                // removed.
                string amuletName = amulet.getName().Replace("global.amulet.", string.Empty);
                SpriteObject amuletSprite = getChildByName<SpriteObject>(amuletName);
                if (amuletSprite != null)
                {
                    if (!Core.userProfile.getBool(gameplayMode + "_FOUND_AMULET_" + amuletName))
                    {
                        amuletSprite.setActive(false);
                    }
                    
                    if (Core.userProfile.getBool(gameplayMode + "_BLINK_AMULET_" + amuletName))
                    {
                        // little block against mouse hit
                        amuletSprite.setHoverable(false);
                        DisplayObject amRef = amuletSprite;
                        ITween blinkingTween = TweenEngine.addTween(CityBuilderTweenEffects.blinkingEffect(ref amRef, 0.5f));
                        // After the 3000 delay, the job stops the tween, restores full alpha and
                        // hover, and clears the blink flag of every amulet, not just this one,
                        // then saves, so a later opening does not blink again. Each blinking
                        // sprite queues its own job under the same name.
                        Core.jobProcessor.queueJob(3000, delegate()
                        {
                            blinkingTween.destroy();
                            amuletSprite.setAlpha(1f);
                            amuletSprite.setHoverable(true);
                            List<CalcVarBase> amuls = Core.logicManager.getVariables("amulet");
                            foreach (CalcVarBase a in amuls)
                            {
                                string key = a.getName().Replace("global.amulet.", string.Empty);
                                Core.userProfile.setBool(gameplayMode + "_BLINK_AMULET_" + key, false);
                            }
                            Core.userProfile.save();
                        }, "cancelBlinkingJob");
                    }

                }
            }

            int foundAmulets = CityBuilderHelper.getFoundAmuletsCount();



            NIProgressbar templeProgressBar = getChildByName<NIProgressbar>("templeProgressbar");
            if (templeProgressBar != null)
                templeProgressBar.setValue(100f * foundAmulets / amuletsCount);


            string foundAmuletsText = Core.locale.get("%FOUND_AMULETS%");
            // The two {} placeholders are filled in order, the found count first and then the
            // total.
            foundAmuletsText = StringUtils.replaceFirst(foundAmuletsText, "{}", foundAmulets.ToString());
            foundAmuletsText = StringUtils.replaceFirst(foundAmuletsText, "{}", amuletsCount.ToString());
            setupHorizontalBar(foundAmuletsText);

            TextObject templeAmuletsText = getChildByName<TextObject>("digit_build_text");
            if (templeAmuletsText != null)
                templeAmuletsText.setTextAsIs(foundAmulets.ToString() + '/' + amuletsCount.ToString());


        }

        protected override void setupBorder()
        {
            // Uses a UIBorder control named templeWindowBorder, loaded with border1, as this
            // window's border.
            myBorder = Core.windowManager.createAsControl<UIBorder>("templeWindowBorder");
            addChild(myBorder);
            myBorder.loadBorder("border1");
        }
    }
}
