using ni.game.based;
using UnityEngine;

namespace ni.editors {
    // позволяет вызывать apply у объекта в виде кнопки
	[System.Serializable]
	public class BaseObjectApplier {
		private BaseObject myObject;

		public BaseObjectApplier(BaseObject baseObject) {
			myObject = baseObject;
		}

		/// <summary>
		/// Needs the non-null object given to the constructor.
		/// </summary>
		public void apply() {
            myObject.applyModifications();
		}
	}
}
