/*
 * Binds a target variable to a value expression; commit evaluates the expression and applies it,
 * either adding to the variable (Increment) or overwriting it (Set). The expression is evaluated
 * anew on every commit, rollback or getVarValue call, so it reflects its operands' values at that
 * moment.
 */
using ni.utils.math;
using System;
using UnityEngine;

namespace ni.utils.calc
{
	/// <summary>
	/// Calc variable operation.
	/// </summary>
	public abstract class CalcVarOperation
	{

		protected CalcVarBase myVariable;

		protected ICalcVarExpression myValue;

		public abstract String getOp();

		public abstract void commit();

		public CalcVarOperation(CalcVarBase variable, ICalcVarExpression value)
		{
			myVariable = variable;
			myValue = value;
		}

		public String getVarName()
		{
			return myVariable.getName();
		}

		public float getVarValue()
		{
			myValue.calculate();
			return TypeConvert.asFloat(myValue.getResult().getValue());
		}

		public virtual void rollback()
		{

		}

		public class Increment : CalcVarOperation
		{
			public Increment(CalcVarBase variable, ICalcVarExpression value) : base(variable, value)
			{
			}

			public override void commit()
			{
				myValue.calculate();
				myVariable.inc(myValue.getResult().getValue());
			}

			public override void rollback()
			{
				// Subtracts a freshly evaluated value, so the undo matches the commit only while
				// the expression yields the same number, e.g. commit adds 5 and rollback removes
				// 5.
				myValue.calculate();
				myVariable.dec(myValue.getResult().getValue());
			}

			public override String getOp()
			{
				return "inc";
			}
		}

		/// <summary>
		/// Set keeps the empty base rollback, so rolling back a set leaves the variable as it is.
		/// </summary>
		public class Set : CalcVarOperation
		{
			public Set(CalcVarBase variable, ICalcVarExpression value) : base(variable, value)
			{
			}

			public override void commit()
			{
				myValue.calculate();
				myVariable.setValue(myValue.getResult().getValue());
			}

			public override String getOp()
			{
				return "set";
			}
		}
	}
}
