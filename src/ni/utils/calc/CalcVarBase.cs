/*
 * Named calculation variables holding an IComparable value and a default, typed as int or float by
 * subclasses. Setting a different value notifies listeners, which are held through weak references
 * so listening does not keep their objects alive, and then marks each attached CalcRule for
 * recalculation. Listener additions and removals are buffered and applied inside the next
 * notification, so callbacks may add or remove listeners while a round is running.
 * createFromStringValue builds a float or int variable from text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ni.utils.debug;
using ni.utils.math;

namespace ni.utils.calc
{
    /// <summary>
    /// Holds a listener as its method plus a weak reference to its target, binding a fresh delegate
    /// on each call.
    /// </summary>
    internal class WeakReferenceHolder
    {
        private WeakReference myReference;
        private System.Reflection.MethodInfo myMethod;
        private ulong __id;

        public WeakReferenceHolder(CalcVarBase.SetValueListener target, ulong id)
        {
            __id = id;
            // The guard checks that the delegate has a target object, so a static method cannot be
            // registered.
            Guard.NullLocalVariable(target.Method, "target.Method");
            Guard.NullLocalVariable(target.Target,
                "target.Target: Probably lambda is used for listening. Please, use member method");
            myMethod = target.Method;
            myReference = new WeakReference(target.Target);
        }

        public bool isAlive()
        {
            return myReference.IsAlive;
        }

        public void invoke(CalcVarBase calcVar, System.IComparable oldValue, System.IComparable newValue)
        {
            // throwOnBindFailure is true, so a failed bind throws rather than returning null;
            // onSetValue checks isAlive before calling this.
            var target = (CalcVarBase.SetValueListener)Delegate.CreateDelegate(typeof(CalcVarBase.SetValueListener), myReference.Target, myMethod, true);
            if (target != null)
            {
                target(calcVar, oldValue, newValue);
            }
        }

        public bool equals(ulong id)
        {
            return __id == id;
        }

        public ulong getId()
        {
            return __id;
        }
    }

    public abstract class CalcVarBase
    {
        public delegate void SetValueListener(CalcVarBase calcVar, System.IComparable oldValue, System.IComparable newValue);

        /// <summary>
        /// Static, so listener ids are unique across all variables, not just within one.
        /// </summary>
        private static ulong __id = 0;
        private string myName;
        private string myRange;
        private System.IComparable myValue;
        private System.IComparable myDefaultValue;

        private List<CalcRule> myRules = new List<CalcRule>();
        private readonly List<WeakReferenceHolder> mySetValueListeners = new List<WeakReferenceHolder>();
        /// <summary>
        /// Ids passed to removeValueListener, applied at the end of the next onSetValue.
        /// </summary>
        private readonly HashSet<ulong> myQueueToRemove = new HashSet<ulong>();
        /// <summary>
        /// Listeners added since the last notification; they are merged at the start of onSetValue,
        /// so a listener added during a callback is not called in the same round.
        /// </summary>
        private readonly List<WeakReferenceHolder> myNewListeners = new List<WeakReferenceHolder>();

        /// <summary>
        /// Guards promoteChange against re-entry on the same variable.
        /// </summary>
        private bool myMarkLock = false;

        public CalcVarBase(string name, System.IComparable value, System.IComparable defaultValue, string range = "")
        {
            myName = name;
            myValue = value;
            myDefaultValue = defaultValue;
            myRange = range;
        }

        public string getName()
        {
            return myName;
        }

        public string getRange()
        {
            return myRange;
        }

        public void onSetValue(System.IComparable oldValue, System.IComparable newValue)
        {
            for (var i = 0; i < myNewListeners.Count; ++i)
            {
                mySetValueListeners.Add(myNewListeners[i]);
            }
            myNewListeners.Clear();

            // Walks backwards so RemoveAt on dead or queued holders does not shift entries still
            // to be visited, and the most recently added listener is called first. A throwing
            // listener is logged, and the rest still run.
            for (var i = mySetValueListeners.Count-1; i >= 0; --i)
            {
                var holder = mySetValueListeners[i];
                if (holder.isAlive() && !myQueueToRemove.Contains(holder.getId()))
                {
                    try
                    {
                        holder.invoke(this, oldValue, newValue);
                    }
                    catch (Exception e)
                    {
                        Core.errorManager.registerException(e);
                        ni.log.error("CalcRules", "Error in CalcVar( " + myName + " ).OnSetValue ( " + myValue + " ): " + e);
                    }
                }
                else
                {
                    mySetValueListeners.RemoveAt(i);
                }
            }
            // Catches ids queued by callbacks during this round, both for listeners already called
            // and for ones waiting in myNewListeners, then empties the queue.
            mySetValueListeners.RemoveAll(h => myQueueToRemove.Contains(h.getId()));
            myNewListeners.RemoveAll(h => myQueueToRemove.Contains(h.getId()));
            myQueueToRemove.Clear();
        }

        public ulong addValueListener(SetValueListener listener)
        {
            // Pre-increment, so the first id is 1; the holder waits in myNewListeners until the
            // next notification.
            __id++;
            var holder = new WeakReferenceHolder(listener, __id);
            myNewListeners.Add(holder);
            return __id;
        }

        public void removeValueListener(ulong id)
        {
            myQueueToRemove.Add(id);
        }

        public void addRule(CalcRule rule)
        {
            myRules.Add(rule);
        }

        public System.IComparable getValue()
        {
            return myValue;
        }

        public bool _setValue(System.IComparable value)
        {
            // A non-null value is compared with Equals, so setting a CalcVarInt holding 3 to 3
            // returns false and notifies nobody; a null value counts as a change when the current
            // value is not null.
            if ((value == null && value != myValue) || !value.Equals(myValue))
            {
                var oldValue = myValue;
                myValue = value;
                onSetValue(oldValue, value);
                return true;
            }
            return false;
        }

        protected object setValueImpl(System.IComparable value)
        {
            // Listeners run first, then rules are marked; the stored value is returned.
            if (_setValue(value))
            {
                promoteChange();
            }
            return myValue;
        }

        public void setDefaultValue()
        {
            // Goes through the subclass setValue, so the default gets the same type conversion and
            // notifications.
            setValue(myDefaultValue);
        }

        public System.IComparable getDefaultValue()
        {
            return myDefaultValue;
        }

        public void removeRules()
        {
            // The list is swapped before removeRule is called, so rule callbacks that add or
            // remove rules on this variable change the new list, not the one being iterated.
            List<CalcRule> rules = myRules;
            myRules = new List<CalcRule>();
            foreach (CalcRule calcRule in rules)
            {
                calcRule.removeRule();
            }
        }

        public void removeRule(CalcRule rule)
        {
            if (myRules.Remove(rule))
            {
                rule.removeRule();
            }
        }

        public void promoteChange()
        {
            // If marking a rule leads back to this variable's promoteChange, the nested call
            // returns at once instead of marking again.
            if (myMarkLock)
            {
                return;
            }
            myMarkLock = true;

            List<CalcRule> rules = myRules;
            foreach (CalcRule rule in rules)
            {
                rule.markToCalculate();
            }

            myMarkLock = false;
        }

        public abstract System.Object setValue(System.Object value);

        public abstract System.Object inc(System.Object value);

        public abstract System.Object dec(System.Object value);

        public abstract System.Object mul(System.Object value);

        public static CalcVarBase createFromStringValue(string name, string value)
        {
            float floatValue = 0.0f;
            // Float is tried first with the invariant culture, so "5" gives a CalcVarFloat with
            // value and default 5, and "2.5" parses whatever the machine's decimal separator; the
            // int branch runs only when that fails, and null is returned if neither parses.
            if (Single.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out floatValue))
            {
                return new CalcVarFloat(name, floatValue, floatValue);
            }

            int intValue = 0;
            if (Int32.TryParse(value, out intValue))
            {
                return new CalcVarInt(name, intValue, intValue);
            }
            return null;
        }
    }


    public class CalcVarInt : CalcVarBase
    {
        public CalcVarInt(string name, int value, int defaultValue = 0, string range = "")
            : base(name, value, defaultValue, range)
        {
        }

        public override object inc(object value)
        {
            // The constructor stores an int and setValue converts with asInt before storing, which
            // the (int) cast relies on; a value of 4 with inc(3) sets 7 and returns the stored
            // value.
            return setValue((int)getValue() + value.asInt());
        }

        public override object dec(object value)
        {
            return setValue((int)getValue() - value.asInt());
        }

        public override object mul(object value)
        {
            return setValue((int)getValue() * value.asInt());
        }

        public override object setValue(object value)
        {
            return setValueImpl(value.asInt());
        }
    }

    public class CalcVarFloat : CalcVarBase
    {
        public CalcVarFloat(string name, float value, float defaultValue = 0.0f, string range = "")
            : base(name, value, defaultValue, range)
        {
        }

        public override object inc(object value)
        {
            // The float counterpart of CalcVarInt: with 1.5 stored, mul(2) sets 3.0 through
            // asFloat and setValueImpl.
            return setValue((float)getValue() + value.asFloat());
        }

        public override object dec(object value)
        {
            return setValue((float)getValue() - value.asFloat());
        }

        public override object mul(object value)
        {
            return setValue((float)getValue() * value.asFloat());
        }

        public override object setValue(object value)
        {
            return setValueImpl(value.asFloat());
        }
    }
}
