/*
 * Adds two operand names, "operand1" and "operand2", for commands with two inputs. Subclasses
 * resolve them with getVar, so each operand can name a declared variable or, if undeclared, act as
 * a literal value.
 */
using ni.serialization;

#pragma warning disable 1591

namespace ni.manuscript.expressions
{
public class BinaryFunctionExpression : BaseFunctionExpression
{
    protected string myVar1;
    protected string myVar2;
    
    public BinaryFunctionExpression(string command) : base(command)
    {
    }

    override public IManuscriptExpression create()
    {
        return new BinaryFunctionExpression(this.getCommand());
    }
    
    #region ISerializable implementation
    /// <summary>
    /// Empty operands are left out on write and read back as empty strings.
    /// </summary>
    override public void serialize(JsonSerializer serializer)
    {
        base.serialize(serializer);

        if (string.IsNullOrEmpty(myVar1) == false)
        {
            serializer.add("operand1", myVar1);
        }
            
        if (string.IsNullOrEmpty(myVar2) == false)
        {
            serializer.add("operand2", myVar2);
        }
    }
    
    override public void unSerialize(JsonSerializer serializer)
    {
        myVar1 = serializer.getString("operand1", string.Empty);
        myVar2 = serializer.getString("operand2", string.Empty);
        base.unSerialize(serializer);
    }
    #endregion
}
}
