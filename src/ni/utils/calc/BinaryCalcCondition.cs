/*
 * Base for conditions that compare one CalcVarBase with a stored value, with each subclass
 * supplying check. It relays the variable's change notifications to the callback given in
 * startListen. It saves itself as "name", "op" and "value", and on load looks the variable up by
 * name in the LogicManager.
 */
using System;
using ni.game.logic;
using ni.serialization;

namespace ni.utils.calc
{
    public abstract class BinaryCalcCondition : ICalcCondition, ISerializable
    {
        private CalcVarBase myVar;
        private IComparable myValue;
        private ulong myVarListenerId;
        private DelegateVarChanged myVarChanged;
        private readonly string myOP;
        private LogicManager myLogicManager;

        public abstract bool check();

        public BinaryCalcCondition(LogicManager logicManager, CalcVarBase var, IComparable value, string op)
        {
            myLogicManager = logicManager;
            myVar = var;
            myValue = value;
            myOP = op;
        }

        /// <summary>
        /// Used before unSerialize, which fills the variable and value; the op must be set here
        /// because unSerialize does not read it.
        /// </summary>
        public BinaryCalcCondition(LogicManager logicManager, string op)
        {
            myLogicManager = logicManager;
            myOP = op;
        }

        public string getOp()
        {
            return myOP;
        }

        public CalcVarBase getCalcVar()
        {
            return myVar;
        }

        public IComparable getValue()
        {
            return myValue;
        }

        public void setValue(IComparable value)
        {
            myValue = value;
        }

        public void startListen(DelegateVarChanged varChanged)
        {
            myVarChanged = varChanged;
            // Registers setValueListener, an instance method, because the variable keeps listeners
            // only through a weak reference to their target. The id is kept for stopListen, whose
            // removal the variable queues until its next notification.
            myVarListenerId = myVar.addValueListener(setValueListener);
        }

        public void stopListen()
        {
            myVarChanged = null;
            myVar.removeValueListener(myVarListenerId);
        }

        public void setValueListener(CalcVarBase calcVar, object oldValue, object newValue)
        {
            if (myVarChanged != null)
            {
                myVarChanged(this);
            }
        }

        #region ISerializable Members

        public void serialize(JsonSerializer serializer)
        {
            serializer.add("name", myVar.getName());
            serializer.add("op", myOP);
            // The value is unboxed as float, so it must hold a boxed float; a boxed int throws
            // InvalidCastException.
            serializer.add("value", (float) myValue);

        }

        public void unSerialize(JsonSerializer serializer)
        {
            myVar = myLogicManager.getVariable(serializer.getString("name", string.Empty));
            myValue = serializer.getFloat("value");
        }

        #endregion
    }
}
