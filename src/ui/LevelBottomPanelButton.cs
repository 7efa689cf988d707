using UnityEngine;
using ni.game.based;
using ni.game.based.ui;
using ni;
using ni.async;
using ni.ui.tooltip;
using ni.ui;

namespace ui
{
	/// <summary>
	/// Base class for house and road buttons in level bottom panel
	/// </summary>
    public class LevelBottomPanelButton : UIWindowBaseObject
    {
        public LevelBottomPanel myParentPanel; // set by owner

        #region Controls
        SpriteObject myHouseIcon;
        SpriteObject myProgressBack;
        SpriteObject myProgress;
        NICompoundButton myButton;
        SpriteObject myGreen;
        SpriteObject myRed;
        SpriteObject myGrey;
        bool myIsRed = false;

        // bottom buttons
        NIButton myButtonInfo;
        QuestionButton myButtonQuestion;
        LockButton myButtonLock;
        #endregion

        // private 
        FunctionJob myShowNotEnoughResourcesTooltipJob;
        ResourcesTooltipBase myNotEnoughResourcesTooltip;
        /// <summary>
        /// Starts with a default holder, so progress calls work before setStateHolder is called.
        /// </summary>
        LevelBottomPanelButtonState myState = new LevelBottomPanelButtonState();

        /// <summary>
        /// Set profit text
        /// </summary>
        /// <param name="profit">Profit text</param>
        public void setProfitText(string profit)
        {
            if (myButtonQuestion != null)
                myButtonQuestion.myProfitText = profit;
        }

        /// <summary>
        /// Set lock text 
        /// </summary>
        /// <param name="text"></param>
        public void setLockText(string text)
        {
            if (myButtonLock != null)
                myButtonLock.myButtonLockText = text;
        }
        
        /// <summary>
        /// Set name for button and all its child (that has technological name)
        /// </summary>
        /// <param name="name"></param>
        public void setButtonName(string name)
        {
            this.name = name;
            // Child names are built from the button name, so the question button's name stays
            // unique across buttons.
            myButton.name = name + "Button";
            if (myButtonQuestion != null)
                myButtonQuestion.name = name + "QuestionButton";
        }

        /// <inheritdoc/>
        protected override void onCreated()
        {
            base.onCreated();
            myButtonQuestion = getChildByName<QuestionButton>("buttonQuestion");
            myButtonInfo = getChildByName<NIButton>("buttonInfo");
            myButtonLock = getChildByName<LockButton>("buttonLock");
            // The lock starts hidden, so isLocked is false until setLock(true).
            myButtonLock.setActive(false);
            myGreen = getChildByName<SpriteObject>("green");
            myRed = getChildByName<SpriteObject>("red");
            myGrey = getChildByName<SpriteObject>("grey");
            myButton = getChildByName<NICompoundButton>("NICompoundButton");
            if (myButton != null)
            {
                // Minimum gap between accepted clicks, which stops double clicks from placing
                // twice.
                myButton.setTimeBetweenClicks(150);
            }

            myHouseIcon = getChildByName<SpriteObject>("iconItem");
            myProgressBack = getChildByName<SpriteObject>("progressBack");
            // The progress frame stays hidden until progress is shown.
            myProgressBack.setActive(false);
            myProgress = getChildByName<SpriteObject>("progress");
        }

        /// <inheritdoc/>
        protected override void onHoverLeave()
        {
            // Leaving the button closes every tooltip, including one still waiting in the job
            // queue.
            cancelShowAllTooltips();
        }

        /// <summary>
        /// Show not enough res tooltip for 2 seconds at runtime
        /// </summary>
        /// <param name="resourcesText">Text about needed resources</param>
        public void showNotEnoughResourcesTooltip(string resourcesText)
        {
            // Closes the tooltips of every button in the panel when a parent is set, so only one
            // tooltip is visible at a time. Otherwise only this button's tooltips close.
            if (myParentPanel != null)
                myParentPanel.cancelShowAllTooltips();
            else
                cancelShowAllTooltips();

                // Outside runtime nothing is queued, so the tooltip never shows.
                if (UnityExtensions.isRuntime())
            {
                // Queued with no delay, so the tooltip is created on a later job tick, not inside
                // this call. Cancelling before that tick removes the job, so no tooltip appears.
                myShowNotEnoughResourcesTooltipJob = Core.jobProcessor.queueJob(0, new JobDelegate(() =>
                {
                    // The type is found by name through reflection. If no type has this name,
                    // GetType returns null.
                    myNotEnoughResourcesTooltip = BaseObject.createObject<ResourcesTooltipBase>(System.Type.GetType("ni.ui.tooltip.NotEnoughResourcesTooltip"), true);
                    myNotEnoughResourcesTooltip.myPositionOffset = new Vector3(0.29f, 0.37f, -1.1f);

                    // Added as a child before setup, so setup can position it relative to this
                    // button.
                    addChild(myNotEnoughResourcesTooltip);
                    myNotEnoughResourcesTooltip.myResourcesText = resourcesText;
                    myNotEnoughResourcesTooltip.setup(this);

                    // This two-second timer is not stored, so it cannot be cancelled. It runs
                    // cancelShowNotEnoughResourcesTooltip anyway, which also removes any tooltip
                    // shown since.
                    Core.jobProcessor.queueJob(2000, new JobDelegate(() =>
                    {
                        cancelShowNotEnoughResourcesTooltip();
                    }), "CancelShowNotEnoughResourcesTooltipJob");
                }), "ShowNotEnoughResourcesTooltipJob");
            }
        }

        /// <summary>
        /// Cancel showing not enough resources tooltip
        /// </summary>
        public void cancelShowNotEnoughResourcesTooltip()
        {
            // Each reference is cleared after use, so repeated calls are harmless.
            if (myShowNotEnoughResourcesTooltipJob != null)
            {
                Core.jobProcessor.cancelJob(myShowNotEnoughResourcesTooltipJob);
                myShowNotEnoughResourcesTooltipJob = null;
            }

            if (myNotEnoughResourcesTooltip != null)
            {
                myNotEnoughResourcesTooltip.destroy();
                myNotEnoughResourcesTooltip = null;
            }
        }

        /// <summary>
        /// Cancel all tooltips
        /// </summary>
        public void cancelShowAllTooltips()
        {
            if (myButtonLock != null)
                myButtonLock.cancelShowTooltip();
            if (myButtonQuestion != null)
                myButtonQuestion.cancelShowTooltip();
            cancelShowNotEnoughResourcesTooltip();
        }
        
        /// <summary>
        /// Set state holder
        /// </summary>
        /// <param name="stateHolder"> @see LevelBottomPanelButtonState</param>
        public void setStateHolder(LevelBottomPanelButtonState stateHolder)
        {
            // reset state
            myState.setButton(null);

            // The old holder is detached before the new one is attached, so a holder never points
            // at a button that no longer uses it. The new holder must not be null.
            myState = stateHolder;
            myState.setButton(this);
        }

        /// <summary>
        /// Get state holder
        /// </summary>
        /// <returns>State holder @see LevelBottomPanelButtonState</returns>
        public LevelBottomPanelButtonState getStateHolder()
        {
            return myState;
        }

        /// <summary>
        /// Create panel button
        /// </summary>
        /// <returns>Button that created</returns>
        public static LevelBottomPanelButton createButton()
        {
            var button = Core.windowManager.createAsControl<LevelBottomPanelButton>("levelBottomPanelButton");
            // The layout loads right after creation, and onCreated looks up child controls by name
            // from it.
            button.loadFromFile("Data/Windows/LevelBottomPanelButton");
            return button;
        }

        /// <summary>
        /// Get info button
        /// </summary>
        /// <returns>Info button</returns>
        public NIButton getInfoButton()
        {
            return myButtonInfo;
        }

        /// <summary>
        /// Get question button
        /// </summary>
        /// <returns>Question button</returns>
        public NIButton getQuestionButton()
        {
            return myButtonQuestion;
        }

        /// <summary>
        /// Set house lock (disable/enable)
        /// </summary>
        /// <param name="isLock">True for disable</param>
        public void setLock(bool isLock)
        {
            myButtonLock.setActive(isLock);
        }

        /// <summary>
        /// Is house locked?
        /// </summary>
        /// <returns>True if house is locked</returns>
        public bool isLocked()
        {
            // The lock counts as locked only when it and all its parents are active.
            return myButtonLock.isActiveDeeply();
        }

        /// <summary>
        /// Show/hide info button
        /// </summary>
        /// <param name="isShow">True for show</param>
        public void showInfoButton(bool isShow)
        {
            myButtonInfo.setActive(isShow);
        }

        /// <summary>
        /// Set house icon
        /// </summary>
        /// <param name="iconPath">Icon path</param>
        public void setHouseIcon(string iconPath)
        {
            myHouseIcon.setSprite(iconPath);
        }

        /// <summary>
        /// Get button
        /// </summary>
        /// <returns>NICompoundButton button</returns>
        public NICompoundButton getButton()
        {
            return myButton;
        }

        /// <summary>
        /// Add listener on button pressed
        /// </summary>
        /// <param name="handler">Handler</param>
        public void addListener(NIButtonBase.onButtonPressed handler)
        {
            myButton.addListener(handler);
        }

        /// <summary>
        /// Remove listener on button pressed
        /// </summary>
        /// <param name="handler">Handler</param>
        public void removeListener(NIButtonBase.onButtonPressed handler)
        {
            myButton.removeListener(handler);
        }

        /// <summary>
        /// Set enabled/disabled
        /// </summary>
        /// <param name="isEnabled">True for set it enabled</param>
        public void setEnabled(bool isEnabled)
        {
            // The question button is used without a null check here, unlike in setProfitText.
            myButton.setEnabled(isEnabled);
            myButtonQuestion.setEnabled(isEnabled);

            // The enabled state only shows after modifications are applied.
            myButton.applyModifications();
        }

        /// <summary>
        /// Show activity for frames progress
        /// </summary>
        /// <param name="show">True iff progress is currently shown</param>
        public void showProgressState(bool show)
        {
            myProgressBack.setActive(show);
        }

        /// <summary>
        /// Set progress in procentage for frames progress
        /// </summary>
        /// <param name="procentage">Procentage [0-100]</param>
        public void setProgress(int procentage)
        {
            // floor progress
            int progress = 0;
            // Zero and negative values keep frame 0 and skip the division.
            if (procentage > 0)
            {
                float part = 100.0f / 9.0f;
                // Maps 1..100 to frames 0..8 in steps of 100/9 (about 11.1). For example, 50 gives
                // 4.5, floored to frame 4, and 99 gives frame 8.
                progress = (int)((procentage) / part);
                // fix for 100%
                if (progress > 8)
                    progress = 8;
            }

            // The frame index is appended to the path, so sprites must exist for suffixes 0
            // through 8.
            myProgress.setSprite("Textures/ui/levelBottomPanel/DP_progress_bar_"+progress);
        }

        /// <summary>
        /// Show progress state for time in msec
        /// </summary>
        /// <param name="timeInMilliseconds">Time in milliseconds</param>
        public void showProgressState(int timeInMilliseconds, JobDelegate onCompleted)
        {
            // The state holder tracks elapsed time and calls onCompleted. This method only shows
            // the frame and starts it at 0.
            myState.startProgress(timeInMilliseconds, onCompleted);

            showProgressState(true);
            setProgress(0);
        }

        /// <summary>
        /// Reset progress state
        /// </summary>
        public void resetProgressState()
        {
            myState.resetProgress();
        }

        /// <summary>
        /// Is red border enabled?
        /// </summary>
        /// <returns>True if so</returns>
        public bool hasRedBorder()
        {
            return myIsRed;
        }

        /// <summary>
        /// Set red border
        /// </summary>
        /// <param name="isRed">True for red border</param>
        public void setRedBorder(bool isRed)
        {
            // All three borders are hidden first, so exactly one stays visible.
            myGrey.setActive(false);
            myGreen.setActive(false);
            myRed.setActive(false);
            myIsRed = isRed;

            // Red takes priority over the enabled state. Otherwise grey marks a disabled button
            // and green an enabled one. The enabled state must be set before this call for the
            // right border to show.
            if (myIsRed)
                myRed.setActive(true);
            else if (!myButton.isEnabled())
                myGrey.setActive(true);
            else
                myGreen.setActive(true);
            myButton.applyModifications();
        }

        /// <inheritdoc/>
        protected override void onApplyModifications()
        {
            base.onApplyModifications();

            myButton.applyModifications();
        }
    }
}
