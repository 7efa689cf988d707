/*
 * Wraps an optional action delegate and an optional guard. canProcess returns the guard's result,
 * or true when there is no guard. process runs the action only when one is set and the guard
 * allows it.
 */
using UnityEngine;

using ni.algo.types;

namespace ni.game.actions
{
	public class ActionBase
	{
		
		public delegate bool 	CanProcessDelegate();
		public delegate void 	ProcessDelegate();
		
		private CanProcessDelegate CAN_PROCESS_DELEGATE;
		private ProcessDelegate PROCESS_DELEGATE;
		
		public ActionBase(ProcessDelegate PROCESS_DELEGATE = null, CanProcessDelegate CAN_PROCESS_DELEGATE = null)
		{
			this.CAN_PROCESS_DELEGATE = CAN_PROCESS_DELEGATE;
			this.PROCESS_DELEGATE = PROCESS_DELEGATE;
		}
		
		public bool 			canProcess()
		{
			if (CAN_PROCESS_DELEGATE != null)
				return CAN_PROCESS_DELEGATE();
			return true;
		}
		
		public void				process()
		{
			if (PROCESS_DELEGATE != null && canProcess())
				PROCESS_DELEGATE();
		}
	}

} // namespace ni.game.actions
