using System.Collections.Generic;
using ni.serialization;

namespace ni.utils.calc.context
{
	/// <summary>
	/// A <see cref="CalcVarBase"/> context, which holds all variables.
	/// The context supports inheritance, starting from a global context, postponing the execution of sub-context operations
	/// until the end of the base context. This allows to simulate an execution/rollback in a separate context until the
	/// result is applied to the probable environment, or scrap when the simulation fails.
	/// </summary>
	public interface ICalcVarContext : ISerializable
	{
		/// <summary>
		/// Adds the provided variable to the context.
		/// </summary>
		/// <param name="calcVar">The variable to add.</param>
		void addVariable(CalcVarBase calcVar);

		/// <summary>
		/// Gets a variable in the context.
		/// </summary>
		/// <param name="name">the name of the variable to get.</param>
		/// <returns>the variable.</returns>
		CalcVarBase getVariable(string name);

		/// <summary>
		/// Notifies the base context of a completed operation, which will commit the modifications in all the registered
		/// contexts with the specified <see cref="CalcVarOperation"/> list of modifications.
		/// </summary>
		/// <param name="actionTag">The name of the action.</param>
		void commit(string actionTag);

		/// <summary>
		/// Notifies the base context of a rolled-back operation, which will clear all modifications in all registered
		/// contexts.
		/// </summary>
		/// <param name="actionTag">The name of the action.</param>
		void rollback(string actionTag);

		/// <summary>
		/// Retrieves the operations list for the specified action.
		/// </summary>
		/// <param name="actionTag">the name of the action.</param>
		/// <returns>the operations list for the action.</returns>
		List<CalcVarOperation> getOperations(string actionTag);

		/// <summary>
		/// Creates the test context which is linked to this instance.
		/// System works the same as a usual sub-context, except that it won't add or register ModifyOnCommit operators.
		/// This allows to test an operation, check the results, but discard any actual modifications.
		/// Multiple sub-contexts are used to allow to test multiple actions on multiple targets.
		/// </summary>
		/// <param name="parentContext">the parent context. Set as <c>null</c> to use the current instance as a parent context.</param>
		/// <returns>the test context instance.</returns>
		ICalcVarContext createTestFacade(ICalcVarContext parentContext);

		/// <summary>
		/// Gets the parent <see cref="CalcVarContext"/> instance.
		/// Will be null if this context is the master context.
		/// </summary>
		/// <returns>The parent <see cref="CalcVarContext"/> instance.</returns>
		ICalcVarContext getParentContext();
	}
}
