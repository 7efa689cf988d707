/*
 * Holds named calc variables and, per action tag, a list of operations that set or add to
 * variables, both loaded from the "vars" array of a JSON node. commit and rollback run a tag's
 * operations in load order. Lookups try this context's own variables, then the parent context,
 * then either the global logic manager or, for a test facade, a float copy of the variable held by
 * the context that created it. A test facade reloads the same JSON with itself as lookup target,
 * so variables otherwise found in the creating context are copied rather than changed.
 */
using ni.serialization;
using ni.utils.calc;
using ni.utils.math;
using ni.utils.str;
using System.Collections.Generic;
using UnityEngine;

namespace ni.utils.calc.context
{
    public class CalcVarsContext : ICalcVarContext, ISerializable
    {
        private ICalcVarContext myParentContext;

        private ICalcVarContext myInternalContext;

        private Dictionary<string, CalcVarBase> myVars =
            new Dictionary<string, CalcVarBase>();

        private Dictionary<string, List<CalcVarOperation>> myOperations =
            new Dictionary<string, List<CalcVarOperation>>();

        private JsonSerializer myJsonSerializer;

        /// <summary>
        /// True only for contexts built by createTestFacade; it switches the last lookup step from
        /// the logic manager to myInternalContext.
        /// </summary>
        bool myIsTestFacade;

        public CalcVarsContext(ICalcVarContext parentContext = null, bool isTestFacade = false)
        {
            myParentContext = parentContext;
            myIsTestFacade = isTestFacade;
        }

        public ICalcVarContext getParentContext()
        {
            return myParentContext;
        }

        public ICalcVarContext createTestFacade(ICalcVarContext parentContext)
        {
            CalcVarsContext testContext = new CalcVarsContext(parentContext, true);
            testContext.myInternalContext = this;
            // Needs unSerialize to have run on this context first, since it reuses the stored
            // serializer; the facade's own getVariable then resolves the variables its operations
            // use.
            testContext.unSerialize(myJsonSerializer);
            return testContext;
        }

        public void addVariable(CalcVarBase calcVar)
        {
            // Dictionary.Add throws ArgumentException if a variable with that name is already in
            // this context.
            myVars.Add(calcVar.getName(), calcVar);
        }

        public void commit(string actionTag)
        {
            if (myOperations.ContainsKey(actionTag))
            {
                var operations = myOperations[actionTag];
                // Operations run in the order their entries appeared in the JSON; an unknown tag
                // does nothing.
                for (int i = 0; i < operations.Count; i++)
                {
                    operations[i].commit();
                }
            }
        }

        public void rollback(string actionTag)
        {
            if (myOperations.ContainsKey(actionTag))
            {
                var operations = myOperations[actionTag];
                // Rollback walks the same forward order; Set entries have nothing to undo.
                for (int i = 0; i < operations.Count; i++)
                {
                    operations[i].rollback();
                }
            }
        }

        public List<CalcVarOperation> getOperations(string actionTag)
        {
            if (myOperations.ContainsKey(actionTag))
            {
                return myOperations[actionTag];
            }
            // A fresh list is returned for unknown tags and isn't stored, so adding to it has no
            // effect on the context.
            return new List<CalcVarOperation>();
        }

        public CalcVarBase getVariable(string name)
        {
            CalcVarBase result;
            myVars.TryGetValue(name, out result);
            // TryGetValue leaves result null when the name is missing, which sends the lookup on
            // to the parent.
            if (result == null && myParentContext != null)
            {
                result = myParentContext.getVariable(name);
            }
            if (result == null)
            {
                if (myIsTestFacade)
                {
                    // The name must exist in the internal context, otherwise result is null and
                    // reading its value throws.
                    result = myInternalContext.getVariable(name);
                    result = new CalcVarFloat(name,
                        TypeConvert.asFloat(result.getValue()), TypeConvert.asFloat(result.getDefaultValue()), string.Empty);
                    // The copy is cached, so later lookups and commits on the facade share it and
                    // leave the original variable untouched.
                    myVars.Add(name, result);
                } else
                {
                    result = Core.logicManager.tryGetVariable(name);
                }
                
            }
            return result;
        }

        /// <summary>
        /// Builds the value expression for one entry and appends an operation to the tag's list.
        /// Steps nest in a fixed order: ((value × linkMul) × tempMul + tempAdd), then the
        /// not-negative guard, then the max limit. Example: value 10, linkMul 2, tempMul 1.5,
        /// tempAdd 5, max 20 gives 20, 30, 35, 35, then 20.
        /// </summary>
        private void unSerialize(string tag, JsonSerializer child)
        {
            CalcVarBase calcVarValue = CalcVarBase.createFromStringValue("temp",
                        child.getString("value", string.Empty));
                // Each node gets its own "temp" result variable so intermediate values never share
                // storage.
                Expression baseExpression = new AssignmentExpression(
                    new CalcVarFloat("temp", 0), new VariableExpression(calcVarValue));

            string linkMul = child.getString("linkMul", string.Empty);
            if (StringUtils.isValidString(linkMul))
            {
                // Variables are resolved now, at load time, but their values are read only when
                // the operation is evaluated.
                CalcVarBase calcLinkVar = this.getVariable(linkMul);
                baseExpression = new MulExpression(
                    new CalcVarFloat("temp", 0), baseExpression, new VariableExpression(calcLinkVar));
            }

            string tempMul = child.getString("tempMul", string.Empty);
            if (StringUtils.isValidString(tempMul))
            {
                baseExpression = new MulExpression(
                    new CalcVarFloat("temp", 0), baseExpression,
                    new VariableExpression(this.getVariable(tempMul)));
            }

            string tempAdd = child.getString("tempAdd", string.Empty);
            if (StringUtils.isValidString(tempAdd))
            {
                baseExpression = new AddExpression(
                    new CalcVarFloat("temp", 0), baseExpression,
                    new VariableExpression(this.getVariable(tempAdd)));
            }


            string guard = child.getString("guard", string.Empty);
            // Only the exact string "not_negative" enables the guard; other guard values are
            // ignored.
            if (StringUtils.isValidString(guard) && guard == "not_negative")
            {
                baseExpression = new GuardNotNegativeExpression(
                    new CalcVarFloat("temp", 0), baseExpression);
            }

            // The key's presence enables the limit, read as a float with 0 as default.
            if (child.hasKey("max"))
            {
                baseExpression = new GuardMaxValueExpression(new CalcVarFloat("temp", 0),
                        baseExpression, new VariableExpression(
                            new CalcVarFloat("temp", child.getFloat("max", 0))));
            }

            List<CalcVarOperation> operations;
            // The tag's list is created even when op below is neither "set" nor "add", in which
            // case the entry adds no operation.
            if (myOperations.ContainsKey(tag))
            {
                operations = myOperations[tag];
            }
            else
            {
                operations = new List<CalcVarOperation>();
                myOperations.Add(tag, operations);
            }
            string op = child.getString("op", string.Empty);
            if (op == "set")
            {
                operations.Add(new CalcVarOperation.Set(
                        this.getVariable(child.getString("var", string.Empty)),
                        baseExpression));
            }
            else if (op == "add")
            {
                operations.Add(new CalcVarOperation.Increment(
                    this.getVariable(child.getString("var", string.Empty)),
                    baseExpression));
            }
        }

        public void unSerialize(JsonSerializer serializer)
        {
            // Kept so createTestFacade can replay the same data.
            myJsonSerializer = serializer;
            JsonSerializer.Array array = serializer.getArray("vars");
            if (array != null)
            {
                for (int i = 0; i < array.size(); i++)
                {
                    var child = array.getItem(i);
                    // Entries are handled in array order, so a "newvar" entry is visible to
                    // operations after it but not to ones before it, whose lookups fall through to
                    // the parent or global step.
                    if (child.getString("action", string.Empty) == "newvar")
                    {
                        // A second "newvar" with an existing name throws from addVariable.
                        this.addVariable(CalcVarBase.createFromStringValue(
                            child.getString("var", string.Empty), child.getString("value", string.Empty)));
                    } else
                    {
                        this.unSerialize(child.getString("action", string.Empty), child);
                    }
                    
                }
            }
        }

        public void serialize(JsonSerializer serializer)
        {
            
        }
    }
}
