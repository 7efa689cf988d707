/*
 * Composite condition that is true only when every child condition is true. It forwards listening
 * to its children and saves itself as an "op": "AND" object with a nested "conditions" array. On
 * load each child is rebuilt through CalcConditionFabric from the child's own "op", so AND nodes
 * can nest.
 */
using System.Collections.Generic;
using ni.game.logic;
using ni.serialization;

namespace ni.utils.calc
{
    public class AndCondition : ICalcCondition, ISerializable
    {
        private LogicManager myLogicManager;
        private readonly List<ICalcCondition> myConditions = new List<ICalcCondition>();

        public AndCondition(LogicManager logicManager)
        {
            myLogicManager = logicManager;
        }

        public List<ICalcCondition> getConditions()
        {
            return myConditions;
        }

        public void addCondition(ICalcCondition condition)
        {
            myConditions.Add(condition);
        }

        public string getOp()
        {
            return "AND";
        }

        /// <summary>
        /// A composite has no single variable or compared value, so this and getValue return null.
        /// </summary>
        public CalcVarBase getCalcVar()
        {
            return null;
        }

        public System.IComparable getValue()
        {
            return null;
        }

        /// <summary>
        /// Every child gets the same callback, so a change is reported by the child condition that
        /// owns the variable, not by this AND.
        /// </summary>
        public void startListen(DelegateVarChanged varChanged)
        {
            for (int i = 0; i < myConditions.Count; i++)
            {
                myConditions[i].startListen(varChanged);
            }
        }

        public void stopListen()
        {
            for (int i = 0; i < myConditions.Count; i++)
            {
                myConditions[i].stopListen();
            }
        }

        public bool check()
        {
            // Stops at the first false child; with no children the result is true.
            for (int i = 0; i < myConditions.Count; i++)
            {
                if (!myConditions[i].check())
                {
                    return false;
                }
            }
            return true;
        }

        #region ISerializable Members

        public void serialize(JsonSerializer serializer)
        {
            serializer.add("op", "AND");
            var conditions = serializer.addArray("conditions", null);
            for (int i = 0; i < myConditions.Count; i++)
            {
                myConditions[i].serialize(conditions.addItem());
            }
        }

        public void unSerialize(JsonSerializer serializer)
        {
            // Conditions are appended to those already held, and a missing "conditions" array adds
            // none. The LogicManager from the constructor is passed to each child for variable
            // lookup.
            var conditions = serializer.getArray("conditions");
            if (conditions != null)
            {
                for (int i = 0; i < conditions.size(); i++)
                {
                    var condSerializer = conditions.getItem(i);
                    ICalcCondition cond = CalcConditionFabric.create(myLogicManager, condSerializer.getString("op", string.Empty));
                    cond.unSerialize(condSerializer);
                    addCondition(cond);
                }
            }
        }

        #endregion
    }
}
