/*
 * Holds four manuscript script functions, each registered under the name passed to its base
 * constructor and cloned through create(). Two of them write a number into the script's result
 * variable: the first level not yet passed and the number of amulets found. The other two act on
 * the level's main UI window, hiding its popups or opening a god box form. Each execute returns
 * true.
 */
using ni.game.logic;
using ni.manuscript;
using ni.manuscript.expressions;
using ni;
using UnityEngine;
using app;
using helpers;
using ui;
using ni.ui;

namespace game.manuscript
{
    public class GetFirstNotPassedLevelNum : BinaryFunctionExpression
    {
        public GetFirstNotPassedLevelNum()
            : base("getFirstNotPassedLevelNum")
        {
        }

        public override IManuscriptExpression create()
        {
            return new GetFirstNotPassedLevelNum();
        }

        public override bool execute(Manuscript script, float deltaTime)
        {
            VarExpression resultVar = script.getVar(myResultVarName);
            // The level number is cast to float because the result variable is set as a float.
            resultVar.setValue((float)LogicHelper.getFirstNotPassedLevel());
            return true;
        }
    }

    public class GetFoundAmuletsCount : BinaryFunctionExpression
    {
        public GetFoundAmuletsCount()
            : base("getFoundAmuletsCount")
        {
        }

        public override IManuscriptExpression create()
        {
            return new GetFoundAmuletsCount();
        }

        public override bool execute(Manuscript script, float deltaTime)
        {
            VarExpression resultVar = script.getVar(myResultVarName);
            // The count comes from per-gameplay-mode profile flags checked in
            // CityBuilderHelper.getFoundAmuletsCount.
            resultVar.setValue((float)CityBuilderHelper.getFoundAmuletsCount());
            return true;
        }
    }

    public class HideAllPopups : BinaryFunctionExpression
    {
        public HideAllPopups()
            : base("hideAllPopups")
        {
        }
        
        public override IManuscriptExpression create()
        {
            return new HideAllPopups();
        }
        
        public override bool execute(Manuscript script, float deltaTime)
        {
            // With no level main window nothing is hidden, and the function still returns true.
            if (EgyptBootManager.myLevelMainUIWindow != null)
            {
                EgyptBootManager.myLevelMainUIWindow.hideAllPopups();
            }
            
            return true;
        }
    }

    public class OpenGodBox : BinaryFunctionExpression
    {
        public OpenGodBox()
            : base("openGodBox")
        {
        }

        public override IManuscriptExpression create()
        {
            return new OpenGodBox();
        }

        public override bool execute(Manuscript script, float deltaTime)
        {
            // The form is opened only when the level main window exists, because the god box is
            // then handed to that window through addGodBox.
            if (EgyptBootManager.myLevelMainUIWindow != null)
            {
                UIWindowGodBox godBox =
                    Core.windowManager.openWindow<UIWindowGodBox>("Data/Windows/GodBoxQuestion", WindowType.Form);
                // myVar1 supplies the god text and myVar2 the bonus; the bonus float is truncated
                // to int, so 2.9 becomes 2.
                godBox.myGodText = script.getVar(myVar1).getValue();
                godBox.myGodBonus = (int)script.getVar(myVar2).getValueAsFloat();

                EgyptBootManager.myLevelMainUIWindow.addGodBox(godBox);
            }

            return true;
        }
    }
}
