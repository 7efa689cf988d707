using System;
using System.Collections.Generic;
using ni.ee;

namespace ni.ai.b3
{
	/// <summary>
	/// The memory of one actor: its entity, the tree it runs and the variables its nodes keep.
	/// A variable never set reads as false or 0, or as the parent's value when there is a parent.
	/// </summary>
	public class Blackboard
	{
		private Entity myEntity;
		private Blackboard myParent;
		private Node myRootTask;
		private Action<string> mySignalDelegate;
		private Dictionary<string, object> myVars = new Dictionary<string, object>();

		public Blackboard(Entity entity, Blackboard parent)
		{
			myEntity = entity;
			myParent = parent;
		}

		/// <summary>
		/// Takes effect from the next think when called by a node of the running tree.
		/// </summary>
		public void setRootTask(Node root)
		{
			myRootTask = root;
		}

		public void setSignalDelegate(Action<string> signalDelegate)
		{
			mySignalDelegate = signalDelegate;
		}

		public void signal(string signal)
		{
			if (mySignalDelegate != null)
			{
				mySignalDelegate(signal);
			}
		}

		/// <summary>
		/// Runs the tree once for the actor.
		/// </summary>
		public void think()
		{
			if (myRootTask != null)
			{
				myRootTask.tick(myEntity, this);
			}
		}

		/// <summary>
		/// Forgets the variables; the tree and the signal delegate stay.
		/// </summary>
		public void reset()
		{
			myVars.Clear();
		}

		public bool getBoolVar(string name)
		{
			object value;
			if (myVars.TryGetValue(name, out value))
			{
				return (bool) value;
			}
			return myParent != null && myParent.getBoolVar(name);
		}

		public void setBoolVar(string name, bool value)
		{
			myVars[name] = value;
		}

		public float getFloatVar(string name)
		{
			object value;
			if (myVars.TryGetValue(name, out value))
			{
				return (float) value;
			}
			return myParent != null ? myParent.getFloatVar(name) : 0f;
		}

		public void setFloatVar(string name, float value)
		{
			myVars[name] = value;
		}
	}
}
