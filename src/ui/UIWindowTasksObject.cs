/*
 * Shows a list of tasks, each built from child objects found by name: a number, a text, a line
 * sprite and a checkbox sprite. Lookups are cached per index in four arrays and filled lazily on
 * first use. onCreated finds the button and the two multi-part backgrounds, and measures the left
 * edge of the first task line, which setTaskText later uses to align every resized line.
 * setTaskText shows a task's parts and fits its line to the text width. When the text outgrows the
 * window it widens both backgrounds and shifts the task numbers, and the window never shrinks
 * back.
 */
using ni;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.ui;

using UnityEngine;

namespace ui
{
    public class UIWindowTasksObject : UIWindowBaseObject
    {
        /// <summary>
        /// Width budget for a task text after the 1.2 margin factor, in the units that getBounds
        /// reports; only needs above it widen the window.
        /// </summary>
        private const float ALLOWABLE_TASK_TEXT_WIDTH = 3;
        private const string PATH_SPRITE_CHECKBOX_TASK_UNCOMPLETED = "Textures/ui/task_checkbox_0";
        private const string PATH_SPRITE_CHECKBOX_TASK_COMPLETED = "Textures/ui/task_checkbox_1";

        /// <summary>
        /// Caches of child objects by task index, with an initial capacity of 8; a slot holds null
        /// until the matching getter looks the child up.
        /// </summary>
        private readonly ni.algo.collection.AutoArray<TextObject> myTaskNums = new ni.algo.collection.AutoArray<TextObject>(8);
        private readonly ni.algo.collection.AutoArray<TextObject> myTaskTexts = new ni.algo.collection.AutoArray<TextObject>(8);
        private readonly ni.algo.collection.AutoArray<SpriteObject> myTaskLines = new ni.algo.collection.AutoArray<SpriteObject>(8);
        private readonly ni.algo.collection.AutoArray<SpriteObject> myTaskCheckboxes = new ni.algo.collection.AutoArray<SpriteObject>(8);

        private Multiline myMainWindow = null;
        private Multiline myBack = null;
        private NIButton myButton = null;
        /// <summary>
        /// Widest needed text width seen so far, starting at 0; it only grows, so each setTaskText
        /// widens the window only by the excess over earlier tasks.
        /// </summary>
        private float myElongatedTaskTextSize = 0f;
        private float myLeftTaskLinePos = 0f;

        public UIWindowTasksObject() : base() { }

        /// <summary>
        /// Sets the localized text for the slot, then makes its number, text and checkbox visible.
        /// The line sprite is scaled so its width is the text width plus 0.1, and moved so its left
        /// edge sits at myLeftTaskLinePos.
        /// </summary>
        public void setTaskText(int taskNum, string taskName, string value)
        {
            // The base setText addresses the child by the same taskText name that getTaskText
            // looks up, so the text bounds measured below reflect the new value.
            setText("taskText" + taskNum, taskName, value);
            var taskText = getTaskText(taskNum);
            if (taskText != null)
            {
                taskText.setActive(true);

                var taskNumRef = getTaskNum(taskNum);
                if (taskNumRef != null)
                {
                    taskNumRef.setActive(true);
                }

                showCheckbox(taskNum, true);

                var taskLineRef = getTaskLine(taskNum);
                if (taskLineRef != null)
                {
                    float newLineWidth = taskText.getBounds().size.x + 0.1f;
                    // Example: text 2.0 wide gives a line width of 2.1; with a sprite 1.05 wide
                    // the x scale becomes 2, and the centre goes to the left edge plus 1.05, so
                    // the left end stays fixed.
                    float newLocalScaleX = newLineWidth / taskLineRef.getSize().x;

                    taskLineRef.transform.localScale = taskLineRef.transform.localScale.SetX(newLocalScaleX);
                    taskLineRef.transform.localPosition = new Vector3(myLeftTaskLinePos + newLineWidth / 2f, taskLineRef.transform.localPosition.y, taskLineRef.transform.localPosition.z);
                }

                // Adds 20% slack to the text width: text 3.0 wide needs 3.6, which passes the 3
                // limit.
                float neededWidth = taskText.getBounds().size.x * 1.2f;
                if (neededWidth > ALLOWABLE_TASK_TEXT_WIDTH && neededWidth > myElongatedTaskTextSize)
                {
                    // Growth is measured from the larger of the 3 limit and the earlier widest need.
                    float elongationSize = Mathf.Min(neededWidth - ALLOWABLE_TASK_TEXT_WIDTH, neededWidth - myElongatedTaskTextSize);

                    // Needing 3.6 adds 0.6 to part 2; a later 4.0 adds another 0.4, so total
                    // growth equals the largest need minus 3.
                    myElongatedTaskTextSize = neededWidth;

                    if (myMainWindow != null)
                    {
                        // Part 2 of each multi-part background absorbs the growth, and
                        // applyModifications rebuilds it after the width change.
                        myMainWindow.setPartWidth(2, elongationSize + myMainWindow.getPartWidth(2));
                        myMainWindow.applyModifications();
                    }

                    if (myBack != null)
                    {
                        myBack.setPartWidth(2, elongationSize + myBack.getPartWidth(2));
                        myBack.applyModifications();
                    }

                    // Every task number with an index below the level's task count moves right by
                    // the same growth, so the numbers stay beside the widened part; if there is no
                    // level object, the numbers stay put.
                    var level = LevelObject.getLevelObject();
                    if (level != null)
                    {
                        for (int i = 0; i < level.getTasksCount(); i++)
                        {
                            var shiftedTaskNum = getTaskNum(i);
                            if (shiftedTaskNum != null)
                            {
                                var oldPos = shiftedTaskNum.transform.localPosition;
                                shiftedTaskNum.transform.localPosition = oldPos.SetX(oldPos.x + elongationSize);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the cached task number child for index, looking up tasksNum plus index by name
        /// when the slot is outside the array or null. A failed lookup stores null, so the next
        /// call searches again.
        /// </summary>
        private TextObject getTaskNum(int index)
        {
            TextObject result;

            // Uses set rather than the indexer, because here the index lies outside the current
            // bounds.
            if (!myTaskNums.isIndexWithinBounds(index))
            {
                result = getChildByName<TextObject>("tasksNum" + index);
                myTaskNums.set(index, result);
                return result;
            }

            result = myTaskNums[index];
            if (result == null)
            {
                result = getChildByName<TextObject>("tasksNum" + index);
                myTaskNums[index] = result;
                return result;
            }

            return result;
        }

        public void setTaskNumText(int index, string text)
        {
            var taskNum = getTaskNum(index);
            if (taskNum != null)
            {
                taskNum.setTextAsIs(text);
            }
        }

        /// <summary>
        /// Same lazy cache as getTaskNum, for children named taskText plus index.
        /// </summary>
        private TextObject getTaskText(int index)
        {
            TextObject result;

            if (!myTaskTexts.isIndexWithinBounds(index))
            {
                result = getChildByName<TextObject>("taskText" + index);
                myTaskTexts.set(index, result);
                return result;
            }

            result = myTaskTexts[index];
            if (result == null)
            {
                result = getChildByName<TextObject>("taskText" + index);
                myTaskTexts[index] = result;
                return result;
            }

            return result;
        }

        /// <summary>
        /// Same lazy cache, for children named taskLine plus index.
        /// </summary>
        private SpriteObject getTaskLine(int index)
        {
            SpriteObject result;

            if (!myTaskLines.isIndexWithinBounds(index))
            {
                result = getChildByName<SpriteObject>("taskLine" + index);
                myTaskLines.set(index, result);
                return result;
            }

            result = myTaskLines[index];
            if (result == null)
            {
                result = getChildByName<SpriteObject>("taskLine" + index);
                myTaskLines[index] = result;
                return result;
            }

            return result;
        }

        /// <summary>
        /// Same lazy cache, for children named taskCheckbox plus index.
        /// </summary>
        private SpriteObject getTaskCheckBox(int index)
        {
            SpriteObject result;

            if (!myTaskCheckboxes.isIndexWithinBounds(index))
            {
                result = getChildByName<SpriteObject>("taskCheckbox" + index);
                myTaskCheckboxes.set(index, result);
                return result;
            }

            result = myTaskCheckboxes[index];
            if (result == null)
            {
                result = getChildByName<SpriteObject>("taskCheckbox" + index);
                myTaskCheckboxes[index] = result;
                return result;
            }

            return result;
        }

        /// <summary>
        /// True shows the completed sprite and false the uncompleted one; a missing checkbox makes
        /// this a no-op, as in the show methods below.
        /// </summary>
        public void setTaskCheckBoxState(int index, bool state)
        {
            var checkBox = getTaskCheckBox(index);
            if (checkBox != null)
            {
                checkBox.setSprite(state ? PATH_SPRITE_CHECKBOX_TASK_COMPLETED : PATH_SPRITE_CHECKBOX_TASK_UNCOMPLETED);
            }
        }

        public void showTaskLine(int index, bool isVisible)
        {
            var taskLine = getTaskLine(index);
            if (taskLine != null)
            {
                taskLine.setActive(isVisible);
            }
        }

        public void showCheckbox(int index, bool isVisible)
        {
            var checkBox = getTaskCheckBox(index);
            if (checkBox != null)
            {
                checkBox.setActive(isVisible);
            }
        }

        public void showTaskNum(int index, bool isVisible)
        {
            var taskNum = getTaskNum(index);
            if (taskNum != null)
            {
                taskNum.setActive(isVisible);
            }
        }

        public void showTaskText(int index, bool isVisible)
        {
            var taskText = getTaskText(index);
            if (taskText != null)
            {
                taskText.setActive(isVisible);
            }
        }

        /// <summary>
        /// Missing children are logged and left null; every later use of the backgrounds checks for
        /// null, so the window still works without them.
        /// </summary>
        protected override void onCreated()
        {
            myButton = getChildByName<NIButton>("PauseButton");
            if (myButton == null)
            {
                Debug.LogError("PauseButton was not found for UIWindowTasksObject object");
            }
            else
            {
                // The listener only plays a click sound.
                myButton.addListener((NIButtonBase btn) =>
                {
                    Core.audioManager.playSound("mouse_click");
                });
            }

            myBack = getChildByName<Multiline>("tasksBack");
            if (myBack == null)
            {
                Debug.LogError("tasksBack was not found for UIWindowTasksObject object");
            }

            myMainWindow = getChildByName<Multiline>("mainWindow");
            if (myMainWindow == null)
            {
                Debug.LogError("mainWindow was not found for UIWindowTasksObject object");
            }

            var taskLineRef = getTaskLine(0);
            if (taskLineRef != null)
            {
                // Left edge is the centre x minus half the sprite width; for example, a centre of
                // 1.5 and a width of 1.0 give 1.0.
                myLeftTaskLinePos = taskLineRef.transform.localPosition.x - taskLineRef.getSize().x / 2f;
            }
        }
    }
}
