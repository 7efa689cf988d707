/*
 * Collects exceptions in two lists. registerException appends to both and logs the message, stack
 * trace and type. clearExceptions empties only the new list, so the full history survives. Both
 * getters return the live lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ni.core {
	public class ErrorManager {
		private List<Exception> myNewExceptions = new List<Exception>();
		
		private List<Exception> myAllExceptions = new List<Exception>();

		public ErrorManager() {
		}
		
		public void registerException(Exception exception) {
			myNewExceptions.Add(exception);
			myAllExceptions.Add(exception);

			Debug.LogError("Exception = " + exception.Message + "\n");
			Debug.LogError("stackTrace = " + exception.StackTrace + "\n");
			Debug.LogError("type = " + exception.GetType().ToString() + "\n");
		}
		
		public List<Exception> getAllExceptions() {
			return myAllExceptions;
		}
		
		public List<Exception> getNewExceptions() {
			return myNewExceptions;
		}
		
		public void clearExceptions() {
			myNewExceptions.Clear();
		}
	}
}
