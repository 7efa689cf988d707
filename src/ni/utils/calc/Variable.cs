/*
 * Pairs a name with an IComparable value; both are fixed at construction, as there are no setters.
 */
namespace ni.utils.calc
{
    public class Variable
    {
        private string myName;

        private System.IComparable myValue;

        public Variable(string name, System.IComparable value)
        {
            myName = name;
            myValue = value;
        }

        public string getName()
        {
            return myName;
        }

        public System.IComparable getValue()
        {
            return myValue;
        }

    }
}
