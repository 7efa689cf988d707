/*
 * An event that carries an action name and an optional target, which stays null with the
 * one-argument constructor. check compares names by exact string equality.
 */
using ni.events;
using ni.game.based;

namespace ni.game.gameresources.events
{
	public class ActionEvent	: AbstractEvent
	{
		public BaseObject myTarget;
		
		public string	ACTION = string.Empty;
		
		public ActionEvent(string action)
		{
			ACTION	= action;
		}
		
		public ActionEvent(string action, BaseObject target)
		{
			ACTION	= action;
			myTarget = target;
		}
		
		public bool	check(string action)
		{
			return ACTION == action;
		}
	}
} // namespace ni.game.gameresources.events
