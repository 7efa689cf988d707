/*
 * Combines child conditions with a logical OR: check passes when any child passes, and listening
 * is forwarded to every child. It serializes as an "OR" node with a "conditions" array and
 * rebuilds children from that array through CalcConditionFabric, keyed by each item's "op". Having
 * no single variable or value, it reports null for both.
 */
using ni.game.logic;
using ni.serialization;
using ni.utils.debug;
using System;
using System.Collections.Generic;

namespace ni.utils.calc
{
    /// <summary>
    /// Condition uses two or more variables
    /// </summary>
    public class OrCondition : ICalcCondition, ISerializable
    {
        /// <summary>
        /// Kept only to hand to CalcConditionFabric when children are rebuilt.
        /// </summary>
        private LogicManager myLogicManager;

        private List<ICalcCondition> myConditions = new List<ICalcCondition>();

        public OrCondition(LogicManager logicManager)
        {
            myLogicManager = logicManager;
        }

        public void addCondition(ICalcCondition condition)
        {
            myConditions.Add(condition);
        }

        public string getOp()
        {
            return "OR";
        }

        public CalcVarBase getCalcVar()
        {
            return null;
        }

        public IComparable getValue()
        {
            return null;
        }

        public void startListen(DelegateVarChanged varChanged)
        {
            // Each child gets the same callback, so a change in any child's variable reaches the
            // one listener.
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
            // Stops at the first child that passes; with no children the result is false.
            for (int i = 0; i < myConditions.Count; i++)
            {
                if (myConditions[i].check())
                {
                    return true;
                }
            }
            return false;
        }

        public void serialize(JsonSerializer serializer)
        {
            serializer.add("op", "OR");
            var conditions = serializer.addArray("conditions");
            for (int i = 0; i < myConditions.Count; i++)
            {
                myConditions[i].serialize(conditions.addItem());
            }
        }

        public void unSerialize(JsonSerializer serializer)
        {
            // A missing "conditions" array leaves the condition unchanged; children read here are
            // appended to any already present.
            var conditions = serializer.getArray("conditions");
            if (conditions != null)
            {
                for (int i = 0; i < conditions.size(); i++)
                {
                    var newSerializer = conditions.getItem(i);
                    string op = newSerializer.getString("op", string.Empty);
                    // An item whose "op" is missing or unknown makes the fabric throw, which
                    // aborts loading after the earlier items were added.
                    ICalcCondition newCondition = CalcConditionFabric.create(myLogicManager, op);
                    newCondition.unSerialize(newSerializer);
                    this.addCondition(newCondition);
                }
            }

        }
    }
}
