/*
 * Implements the "addCalcVar" command, which adds the operand1 value to a game variable looked up
 * by name, first in Core.logicManager and then in Core.globalLogicManager. The "calcvar" key names
 * a script variable whose value is that game variable's name. The sum goes to both the result
 * variable and the game variable, so a stored 10 and an operand of "5" give 15.
 */
using ni.serialization;

#pragma warning disable 1591

namespace ni.manuscript.expressions.functions
{
public class AddCalcVar : BinaryFunctionExpression
{
    private string myCalcVar;

    public AddCalcVar() : base("addCalcVar")
    {
    }

    override public IManuscriptExpression create()
    {
        return new AddCalcVar();
    }

    override public void serialize(JsonSerializer serializer)
    {
        base.serialize(serializer);
        serializer.add("calcvar", myCalcVar);
    }

    override public void unSerialize(JsonSerializer serializer)
    {
        myCalcVar = serializer.getString("calcvar", string.Empty);
        base.unSerialize(serializer);
    }

    override public bool execute(Manuscript script, float deltaTime)
    {
        VarExpression varName = script.getVar(myCalcVar);

        ni.utils.calc.CalcVarBase cv = Core.logicManager.getVariable(varName.getValue());
        if (cv == null)
        {
            cv = Core.globalLogicManager.getVariable(varName.getValue());
        }

        if (cv == null)
        {
            UnityEngine.Debug.LogError("Cannot find CalcVar:" + varName.getValue());
        }


        VarExpression addValueVar = script.getVar(myVar1);

        float newValue = ni.utils.math.TypeConvert.asFloat(cv.getValue()) + addValueVar.getValueAsFloat();

        VarExpression result = script.getVar(myResultVarName);
        result.setValue(newValue);

        cv.setValue(newValue);

        return true;
    }
}
}
