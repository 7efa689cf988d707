using ni.events;
using ni.serialization;
using ni.utils.calc;
using System;
using System.Collections.Generic;

namespace ni.game.logic
{
	public class TriggerCompletedEvent : AbstractEvent
	{
		public string TRIGGER_ACTION;

		public object myParameter;

		public TriggerCompletedEvent(string triggerAction, object parameter = null)
		{
			this.TRIGGER_ACTION = triggerAction;
			myParameter = parameter;
		}
	}

	public class TriggerEvent : AbstractEvent
	{
		public string TRIGGER_ACTION;
		public ICalcCondition TRIGGER_SUB_CONDITION;

		public TriggerEvent(string triggerAction, ICalcCondition condition)
		{
			this.TRIGGER_ACTION = triggerAction;
			this.TRIGGER_SUB_CONDITION = condition;
		}
	}

	/// <summary>
	/// Triggers pair a deserialized condition with an action string and an optional parameter.
	/// While listening, every condition notification fires a TriggerEvent. A trigger whose
	/// condition then holds is queued once in a static list. syncCheckTriggers later waits until
	/// both logic managers are idle, re-checks each queued condition, stops listening and fires
	/// TriggerCompletedEvent for those still satisfied.
	/// </summary>
	public class Trigger : ISerializable
	{
		private LogicManager myLogicManager;
		private ICalcCondition myCondition;
		private string myAction;
		private string myOp;

		private object myParameter;

		/// <summary>
		/// Shared by all triggers; entries stay until their condition holds at a sync check.
		/// </summary>
		private static List<Trigger> triggersToCheck = new List<Trigger>();

		public Trigger(LogicManager logicManager)
		{
			myLogicManager = logicManager;
		}

		public void startListen()
		{
			// The TriggerEvent fires on every notification, whether or not the condition is met.
			// Queuing happens only when check() passes, and the IndexOf test keeps a trigger from
			// being queued twice.
			myCondition.startListen(delegate(ICalcCondition condition)
			{
				Core.eventRouter.fireEvent(new TriggerEvent(myAction, condition));
				if (myCondition.check() && triggersToCheck.IndexOf(this) == -1)
				{
					triggersToCheck.Add(this);
				}
			});
		}

		public static void syncCheckTriggers()
		{
			if (triggersToCheck.Count == 0)
			{
				return;
			}
			// Deferred while either manager still has calculation work, so conditions are judged
			// on settled values.
			bool logicIdle = Core.logicManager.isIdle() && Core.globalLogicManager.isIdle();
			if (!logicIdle)
			{
				return;
			}
			// Walks backwards so RemoveAt does not shift entries not yet visited. A trigger whose
			// condition no longer holds stays queued for a later call.
			for (int i = triggersToCheck.Count - 1; i >= 0; i--)
			{
				Trigger trigger = triggersToCheck[i];
				if (trigger.myCondition.check())
				{
					trigger.myCondition.stopListen();
					Core.eventRouter.fireEvent(new TriggerCompletedEvent(trigger.myAction, trigger.myParameter));
					triggersToCheck.RemoveAt(i);
				}
			}
		}

		public void stopListen()
		{
			myCondition.stopListen();
		}

		public void serialize(JsonSerializer serializer)
		{
			serializer.add("action", myAction);
			myCondition.serialize(serializer);
		}

		public void unSerialize(JsonSerializer serializer)
		{
			// "op" must be read first, because it selects which condition type the fabric creates.
			// That condition then reads its own fields from the same serializer. A missing
			// "parameter" leaves null.
			myOp = serializer.getString("op", string.Empty);
			myCondition = CalcConditionFabric.create(myLogicManager, myOp);
			myCondition.unSerialize(serializer);
			myAction = serializer.getString("action", string.Empty);
			myParameter = serializer.getString("parameter", null);
		}

		public void setParameter(object parameter)
		{
			myParameter = parameter;
		}

		public object getParameter()
		{
			return myParameter;
		}

		public string getAction()
		{
			return myAction;
		}

		public string getOp()
		{
			return myOp;
		}

		public ICalcCondition getCondition()
		{
			return myCondition;
		}
	}
}
