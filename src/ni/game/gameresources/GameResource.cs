/*
 * Turns a JSON resource definition into a variable in Core.logicManager, plus a counter of how
 * much that variable has grown. unSerialize registers the variable as a float or an int and
 * creates the counter. For every name but workers, it also subscribes setValueListener to changes.
 * serialize writes nothing.
 */
using System;
using ni.algo;
using ni.serialization;
using ni.utils.calc;
using ni.utils.math;
using ni.utils.str;


namespace ni.game.gameresources {
	public class GameResource : ISerializable {
		private string myName;
		
		private CalcVarBase myCalcVar;
		private CalcVarBase myCalcVarIncremented;
		
		public GameResource() {
			
		}
		
		public void serialize(JsonSerializer serializer) {
			
		}
		
		public void unSerialize(JsonSerializer serializer) {
			myName = serializer.getString("name", string.Empty);

			string type = serializer.getString("type", string.Empty);
			string range = serializer.getString("range", string.Empty);
			var logicManager = Core.logicManager;
			string tag = serializer.getString("tag", string.Empty);
			// Any type other than float, including an absent one, registers an int variable.
			if (type == "float") {
				myCalcVar = logicManager.addVariableFloat(myName, tag, serializer.getFloat("default", 0), range);
			} else {
				myCalcVar = logicManager.addVariableInt(myName, tag, serializer.getInt("default", 0), range);
			}
			
			myCalcVarIncremented = Core.logicManager.addVariableInt("global."+myCalcVar.getName() + ".incremented.counter", "clearAfterLevelLoading", 0);
			
			if (myCalcVar.getName() != "workers")
				myCalcVar.addValueListener (setValueListener);
		}
		
		/// <summary>
		/// Counts only increases: a change from 5 to 8 adds 3 to the counter, while a change from 8
		/// to 5 leaves it unchanged.
		/// </summary>
		public void setValueListener(CalcVarBase calcVar, IComparable oldValue, IComparable newValue) {
			float oldF = TypeConvert.asFloat(oldValue);
			float newF = TypeConvert.asFloat(newValue);
			
			float difference = newF - oldF;
			
			if (difference > 0)
				myCalcVarIncremented.inc (difference);
		}

		public string getName() {
			return myName;
		}

		public CalcVarBase getValue() {
			return myCalcVar;
		}

	}
}
