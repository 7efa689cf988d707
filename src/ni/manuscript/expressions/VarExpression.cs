/*
 * Serves both as the "var" command that declares a variable and as that variable's storage.
 * Executing it registers this very instance with the script, so later reads and writes through
 * getVar act on it. Values are kept as text and converted on demand, while a separate object slot
 * carries non-text values and is not serialized.
 */
using System.Globalization;
using ni.serialization;

#pragma warning disable 1591

namespace ni.manuscript.expressions
{
public class VarExpression : BaseExpression
{
    private string myName;
    private string myValue;
    /// <summary>
    /// Holds references such as the GameObject that the tutorial commands read; set only through
    /// setObjectValue.
    /// </summary>
    private object myObjectValue;
    
    public VarExpression() : base("var")
    {
    }
    
    override public IManuscriptExpression create()
    {
        return new VarExpression();
    }
    
    public string getName()
    {
        return myName;
    }
    
    #region ISerializable implementation
    override public void serialize(JsonSerializer serializer)
    {
        base.serialize(serializer);
        serializer.add("name", myName);
        if (string.IsNullOrEmpty(myValue) == false)
        {
            serializer.add("value", myValue);
        }
    }

    override public void unSerialize(JsonSerializer serializer)
    {
        myName = serializer.getString("name", "<noname>");
        myValue = serializer.getString("value", string.Empty);
        base.unSerialize(serializer);
    }
    #endregion
    
    public float getValueAsFloat()
    {
        // float.Parse uses the invariant culture and throws on empty or non-numeric text.
        return float.Parse(myValue, CultureInfo.InvariantCulture);
    }
    
    public object getValueAsObject()
    {
        return myObjectValue;
    }
    
    /// <summary>
    /// Only the exact lowercase text "true" is true; "True", "1" or an empty value all give false.
    /// </summary>
    public bool getValueAsBool()
    {
        return myValue == "true";
    }
    
    public void setValue(string value)
    {
        myValue = value;
    }
    
    public void setValue(float value)
    {
        // float.ToString uses the invariant culture, so the text parses back the same way
        // everywhere.
        myValue = value.ToString(CultureInfo.InvariantCulture);
    }

    public void setValue(bool value)
    {
        if (value == true)
        {
            myValue = "true";
        }
        else
        {
            myValue = "false";
        }
    }

    public void setObjectValue(object value)
    {
        myObjectValue = value;
    }
    
    public string getValue()
    {
        return myValue;
    }
    
    override public bool execute(Manuscript script, float deltaTime)
    {
        // If a variable of this name is already registered, this instance is ignored and the
        // stored value is kept.
        script.addVar(this);
        return true;
    }
}
}
