/*
 * Keeps an ordered list of named values with at most one entry per name, and maps it to and from a
 * JSON object whose keys are the names. Adding a name that already exists replaces the old entry
 * and moves the name to the end of the list.
 */
using ni.serialization;
using System.Collections.Generic;


namespace ni.utils.calc
{
    public class VariablesList : ISerializable
    {
        private List<Variable> myVariablesList = new List<Variable>();

        public VariablesList()
        {
        }

        public List<Variable> getVariablesList()
        {
            return myVariablesList;
        }

        public void serialize(JsonSerializer serializer)
        {
            // Entries are written in list order, one key per variable name.
            this.forEach((Variable variable) =>
            {
                serializer.add(variable.getName(), variable.getValue());
            });
        }

        public void unSerialize(JsonSerializer serializer)
        {
            int i = 0;
            // Keys are read by position until getNodeKey returns null; existing entries are kept
            // and any with the same key are replaced.
            while (true)
            {
                var keyName = serializer.getNodeKey(i);
                if (keyName == null)
                {
                    break;
                }
                // A value that isn't IComparable makes this cast throw; a null value stays null.
                var value = (System.IComparable)serializer.getValue(keyName);
                addVariable(new Variable(keyName, value));
                i++;
            }
        }

        public delegate void DelegateProcessVariable(Variable variable);

        public void forEach(DelegateProcessVariable delegateProcessVariable)
        {
            foreach (Variable variable in myVariablesList)
            {
                delegateProcessVariable(variable);
            }
        }

        public System.IComparable getVariableValue(string name)
        {
            System.IComparable res = null;
            // Scans the whole list and keeps the last match; returns null when no name matches.
            myVariablesList.ForEach((variable) =>
            {
                if (variable.getName() == name)
                {
                    res = variable.getValue();
                }
            });
            return res;
        }

        public void addVariable(Variable item)
        {
            // Removing first keeps names unique in the list.
            removeVariable(item.getName());
            myVariablesList.Add(item);
        }


        public void removeVariable(string name)
        {
            foreach (Variable variable in myVariablesList)
            {
                if (name == variable.getName())
                {
                    myVariablesList.Remove(variable);
                    // Only the first match is removed; the break also leaves the foreach right
                    // after the list changes, since its enumerator would throw on the next step.
                    break;
                }
            }
        }

    }
}
