/*
 * Contract for a serializable script command: it runs with a delta time, reports its command and
 * label, creates a fresh instance of itself, and clears its state.
 */
using ni.serialization;

namespace ni.manuscript.expressions
{
	public interface IManuscriptExpression : ISerializable
	{
		bool execute(Manuscript script, float deltaTime);
		string getCommand();
		string getLabel();
		IManuscriptExpression create();
		void clear();
	}
}
