namespace ni.utils.calc
{
	/// <summary>
	/// A calculable expression, which results in a calculated <see cref="CalcVarBase"/> value.
	/// </summary>
	public interface ICalcVarExpression
	{
		/// <summary>
		/// Calculates the expression and sets the result in the result <see cref="CalcVarBase"/>.
		/// </summary>
		void calculate();

		/// <summary>
		/// Gets the result.
		/// </summary>
		/// <returns>The result.</returns>
		CalcVarBase getResult();
	}
}
