using ni.serialization;

namespace ni.utils.calc
{
	/// <summary>
	/// Delegate implementing a callback interface called when the value of a <see cref="CalcCondition"/> changes.
	/// </summary>
	/// <param name="condition">the <see cref="CalcCondition"/> whose value have changed.</param>
	public delegate void DelegateVarChanged(ICalcCondition condition);

	/// <summary>
	/// Defineds a condition, which deals with a <see cref="CalcVarBase"/> and a reference value.
	/// A condition supports listening for changes on the value of the <see cref="CalcVarBase"/>.
	/// </summary>
	public interface ICalcCondition : ISerializable
	{
		/// <summary>
		/// Check wheteher the condition matches.
		/// </summary>
		/// <returns>true if the condition is matched, false otherwise.</returns>
		bool check();

		/// <summary>
		/// Starts listening for changes in the <see cref="CalcVarBase"/> value.
		/// The callback is notified through <see cref="DelegateVarChanged"/> when the condition value has changed.
		/// </summary>
		/// <param name="varChanged">The callback to notify of changes.</param>
		void startListen(DelegateVarChanged varChanged);

		/// <summary>
		/// Stops listening for changes in the <see cref="CalcVarBase"/> value.
		/// </summary>
		void stopListen();

		/// <summary>
		/// Gets the operator of this condition.
		/// </summary>
		/// <returns>The operator.</returns>
		string getOp();

		/// <summary>
		/// Gets the <see cref="CalcVarBase"/> instance of the left side of the condition.
		/// </summary>
		/// <returns>The calc variable.</returns>
		CalcVarBase getCalcVar();

		/// <summary>
		/// Gets the value wich the <see cref="CalcVarBase"/> is compared to.
		/// </summary>
		/// <returns>The value.</returns>
		System.IComparable getValue();
	}
}
