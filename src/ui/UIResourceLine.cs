/*
 * Widget for one resource row: an icon, a signed amount, an optional tilted "plus" bubble and a
 * cross marker. The child controls are found once in onCreated, and each setter and animation
 * checks them for null before use. The icon, cross and bubble animations are each built once as
 * tween chains, then rewound and re-added on later calls. Each chain's destroy is hooked to the
 * widget's destruction. Two subclasses update their own progress displays on every update event:
 * break time blinks the icon, and income swaps a timer sprite.
 */
using System;
using ni;
using ni.events;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.tween;
using ease = ni.tween.ease;
using ni.ui;
using UnityEngine;

namespace ui
{

    public class UIResourceLine : UIWindowObject
    {
        /// <summary>
        /// Shared with subclasses. myIconTween below also holds the jump chain here but a blinking
        /// effect in UIResourceLineBreakTime.
        /// </summary>
        protected SpriteObject myIcon;

        private string myIconSpritePathName = string.Empty;
        private string myResName = string.Empty;
        private TextObject myResValue;
        /// <summary>
        /// Holds the amount's original colour, so non-negative values can return to it after being
        /// shown in red.
        /// </summary>
        private Color myResValueColor = Color.white;
        private TextObject myResPlusValue;
        /// <summary>
        /// The bubble's part 2 width at creation; setTooltipValueText never shrinks the part below
        /// it.
        /// </summary>
        private float myResPlusValueDefaultWidth;
        private Multiline myResPlus;

        protected ITween myIconTween;
        private ITween myCrossTween1;
        private ITween myTooltipTween1;

        protected override void onCreated()
        {
            base.onCreated();

            myResValue = getChildByName<TextObject>("resValue");
            if (myResValue != null)
                myResValueColor = myResValue.getTextColor();
            myIcon = getChildByName<SpriteObject>("resIcon");
            myResPlus = getChildByName<Multiline>("resPlus");
            if (myResPlus != null)
            {
                // rotate for better visibility
                Vector3 axes = myResPlus.transform.localRotation.eulerAngles;
                myResPlus.transform.localRotation = Quaternion.Euler(axes.x, axes.y, 15.0f);
            }
            myResPlusValue = getChildByName<TextObject>("resPlusValue");
            if (myResPlusValue != null && myResPlus != null)
                myResPlusValueDefaultWidth = myResPlus.getPartWidth(2);
        }

        public void setResIcon(string resName)
        {
            myResName = resName;
            // Setting the same icon again returns early without touching the sprite, though
            // myResName is still updated.
            string iconSpritePathName = "Textures/ui/icons/"+resName+"_icon32";
            if (iconSpritePathName == myIconSpritePathName)
                return;
			myIconSpritePathName = iconSpritePathName;

            if (myIcon != null)
                myIcon.setSprite(iconSpritePathName);
        }

        public string getResName()
        {
            return myResName;
        }

        public void setResValue(int resValue)
        {
            // Negative amounts are red. Positive ones get a plus sign: 5 shows "+5", 0 shows "0",
            // and -3 shows "-3".
            myResValue.setTextColor(resValue >= 0 ? myResValueColor : Color.red);
            myResValue.setTextAsIs(resValue > 0 ? "+" + resValue.ToString() : resValue.ToString());
        }

        public void setResValue(string resValue)
        {
            // Any minus sign in the text, not only a leading one, marks the value red.
            if (resValue.Contains("-"))
            {
                myResValue.setTextColor(Color.red);
                myResValue.setTextAsIs(resValue);
            }
            else
            {
                myResValue.setTextColor(myResValueColor);
                myResValue.setTextAsIs(resValue);
            }
        }

        public void setTooltipValue(int value)
        {
            if (myResPlusValue != null)
            {
                if (value > 0)
                    setTooltipValueText("+" + value.ToString());
                else
                    setTooltipValueText(value.ToString());
            }
        }

        public void setTooltipValueText(string text)
        {
            if (myResPlusValue != null)
            {
                myResPlusValue.setTextAsIs(text);
				if (myResPlus != null)
				{
					// Part 2 grows to fit the text but never below the default: with a default of
					// 0.5, text 0.8 wide gives 0.8, while text 0.3 wide keeps 0.5. The text is
					// then centred in part 2, after part 1.
					myResPlus.setPartWidth(2, Mathf.Max(myResPlusValueDefaultWidth, myResPlusValue.getBounds().size.x));
					myResPlus.applyModifications();
					myResPlusValue.transform.SetLocalX(myResPlus.getPartWidth(1) + myResPlus.getPartWidth(2) / 2f);
				}
            }
        }

        public string getResValue()
        {
            // Reads the current text of the child directly rather than using the cached reference.
            TextObject textObjectResValue = getChildByName<TextObject>("resValue");
            if (textObjectResValue != null) 
                return textObjectResValue.myText;
            return string.Empty;
        }

		public void jumpIcon()
		{
			if (myIcon != null)
			{
				// The chain is built only on the first call: 1 to 1.06 over 0.3 s, down to 0.9
				// over 0.3 s, then back to 1 over 0.1 s. Each call rewinds it and adds it to the
				// engine again.
				myIcon.gameObject.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
				if (myIconTween == null)
				{
					ITween[] chain = {
						new Tween(0.3f, 1f, 1.06f, ease.EaseExponential.easeOut, delegate(object val)
                        {
						                                  myIcon.gameObject.transform.localScale = new Vector3((float)val, (float)val, (float)val);
						}),
						new Tween(0.3f, 1.06f, 0.9f, ease.EaseExponential.easeOut, delegate(object val)
                        {
														  myIcon.gameObject.transform.localScale = new Vector3((float)val, (float)val, (float)val);
						}),
						new Tween(0.1f, 0.9f, 1f, ease.EaseLinear.easeNone, delegate(object val)
                        {
						                                  myIcon.gameObject.transform.localScale = new Vector3((float)val, (float)val, (float)val);
					    })
				    };
				    myIconTween = new TweenChain(chain);
					addDestroyHandler(new HookHandler(delegate
					{
						myIconTween.destroy();
					}));
				}
				myIconTween.rewind();
				TweenEngine.addTween(myIconTween);
			}
		}

        public void setCrossVisibility(bool isVisible)
        {
            SpriteObject cross = getChildByName<SpriteObject>("resCross");
            if (cross != null)
                cross.setActive(isVisible);
        }

		public void showCrossAnimated(bool isVisible)
		{
            setCrossVisibility(isVisible);
			if (isVisible)
			{
				// Restarts only when no chain exists yet or the last run finished, so repeated
				// calls during the animation do not restart it.
				if (myCrossTween1 == null || (myCrossTween1 != null && myCrossTween1.isCompleted()))
				{
					SpriteObject cross = this.getChildByName<SpriteObject>("resCross");
					if (cross != null)
					{
						cross.gameObject.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
						if (myCrossTween1 == null)
						{	
							// Scales the cross from 0.6 to 1.06 over 0.5 s, then settles to 1 over
							// 0.1 s. The lambdas capture the cross found on this first call.
							ITween[] chain = {
						new Tween(0.5f, 0.6f, 1.06f, ease.EaseExponential.easeOut, delegate(object val)
                        {
						                                  cross.gameObject.transform.localScale = new Vector3((float)val, (float)val, (float)val);
						}),
						new Tween(0.1f, 1.06f, 1f, ease.EaseLinear.easeNone, delegate(object val)
                        {
						                                  cross.gameObject.transform.localScale = new Vector3((float)val, (float)val, (float)val);
						})
				    };
							myCrossTween1 = new TweenChain(chain);
							addDestroyHandler(new HookHandler(delegate
							{
								myCrossTween1.destroy();
							}));
						}
						myCrossTween1.rewind();
						TweenEngine.addTween(myCrossTween1);
					}
				}
			}
		}

        public void showTooltip()
        {
            if (myResPlus == null) return;

            myResPlus.setActive(true);
            // Same restart rule as the cross: the bubble pops again only when its previous
            // animation has completed.
            if (myTooltipTween1 == null || (myTooltipTween1 != null && myTooltipTween1.isCompleted()))
            {
                myResPlus.gameObject.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
                if (myTooltipTween1 == null)
                {
                    ITween[] chain = {
                        new Tween(0.5f, 0.6f, 1.06f, ease.EaseExponential.easeOut, delegate(object val)
                        {
                                                      myResPlus.gameObject.transform.localScale = new Vector3((float)val, (float)val, (float)val);
                        }),
                        new Tween(0.1f, 1.06f, 1f, ease.EaseLinear.easeNone, delegate(object val)
                        {
                                                      myResPlus.gameObject.transform.localScale = new Vector3((float)val, (float)val, (float)val);
                        })
                };
                    myTooltipTween1 = new TweenChain(chain);
                    addDestroyHandler(new HookHandler(delegate
                    {
                        myTooltipTween1.destroy();
                    }));
                }
                myTooltipTween1.rewind();
                TweenEngine.addTween(myTooltipTween1);
            }
        }

        public void setTooltipVisibility(bool isVisible)
        {
            if (myResPlus != null)
                myResPlus.setActive(isVisible);
        }

        /// <summary>
        /// Hide and show only toggle the active state.
        /// </summary>
        public override void hide()
        {
            setActive(false);
        }

        public override void show()
        {
            setActive(true);
        }
    }

    public class UIResourceLineBreakTime : UIResourceLine
    {
        public game.BuildingObject myBuildingObject;

        private NIProgressbar myTimeProgressbar;
        private TextObject myTextCross;
		private ITween myTween;

        protected override void onCreated()
        {
            base.onCreated();

            myTimeProgressbar = getChildByName<NIProgressbar>("timeProgressbar");
            myTextCross = getChildByName<TextObject>("textCross");
        }

        /// <summary>
        /// Called per update. A break progress above 10 stops the blinking, and any value up to 10
        /// (e.g. 8) starts or keeps it.
        /// </summary>
        protected override void onUpdateEvent()
        {
            if (myBuildingObject != null && myTimeProgressbar != null)
            {
                float progress = myBuildingObject.getBreakProgress();
                myTimeProgressbar.setValue(progress);
                if (progress > 10f)
                    stopIconBlinking();
                else
                    startIconBlinking();
            }
        }

        public void showTextCross(bool isVisible)
        {
            if (myTextCross != null)
            {
                myTextCross.setActive(isVisible);
                if (isVisible)
                {
                    // The zoom effect on the text cross is created once and replayed from the
                    // start on each show.
                    if (myTween == null)
                    {
                        GameObject crossOwner = myTextCross.gameObject;
                        myTween = helpers.CityBuilderTweenEffects.zoomEffect(ref crossOwner);
                    }
                    myTween.rewind();
                    TweenEngine.addTween(myTween);
                }
            }
        }

        /// <summary>
        /// set some blinking of icon
        /// </summary>
        public void startIconBlinking()
        {
            if (myIcon != null)
            {
                // The first call creates and registers the blink. Later calls replay it only once
                // it has completed, so a running blink is left alone.
                if (myIconTween == null)
                {
                    DisplayObject iconOwner = myIcon;
                    myIconTween = TweenEngine.addTween(helpers.CityBuilderTweenEffects.blinkingEffect(ref iconOwner, 0.5f));
                    addDestroyHandler(new HookHandler(delegate
                    {
                        myIconTween.destroy();
                    }));
                }
                else if (myIconTween.isCompleted())
                {
                    myIconTween.rewind();
                    TweenEngine.addTween(myIconTween);
                }
            }
        }

        /// <summary>
        /// stop icon witch annoying blinking
        /// </summary>
        public void stopIconBlinking()
        {
            // Destroys a blink still in progress and restores full icon opacity so the icon is not
            // left half-faded.
            if (myIconTween != null && !myIconTween.isCompleted())
            {
                myIconTween.destroy();
                if (myIcon != null)
                    myIcon.setAlpha(1.0f);
            }
        }
    }

    public class UIResourceLineIncome : UIResourceLine
    {
        public game.BuildingObject myBuildingObject;

        private SpriteObject myIncomeProgress;

        protected override void onCreated()
        {
            base.onCreated();

            myIncomeProgress = getChildByName<SpriteObject>("incomeProgress");
        }

        protected override void onUpdateEvent()
        {
            // Rows whose value text is exactly "0" skip the timer update.
            if (getResValue() == "0")
                return;

            // The income progress is scaled by 8/100 to pick a timer frame; a progress of 50
            // selects "money_timer_4".
            if (myBuildingObject != null && myIncomeProgress != null)
                myIncomeProgress.setSprite("Textures/ui/money_timer_" + (myBuildingObject.getIncomeProgress() * 8 / 100).ToString());
        }

        public void setIncomeProgressVisibility(bool isVisible)
        {
            if (myIncomeProgress != null)
                myIncomeProgress.setActive(isVisible);
        }
    }
}
