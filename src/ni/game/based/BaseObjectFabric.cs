using System;

namespace ni.game.based {
	/// <summary>
	/// Fabric for window paths registered in the window manager: it makes a T, with or without
	/// onCreated, and tells whether the window file must then be loaded into it.
	/// </summary>
	public class BaseObjectFabric<T> : IBaseObjectFabric where T : BaseObject {

		private bool myCallOnCreate;

		private bool myNeedLoadFromFile;

		/// <summary>
		/// A window that is loaded from its file gets onCreated from the load, so callOnCreate is
		/// then false.
		/// </summary>
		public BaseObjectFabric(bool callOnCreate, bool needLoadFromFile) {
			myCallOnCreate = callOnCreate;
			myNeedLoadFromFile = needLoadFromFile;
		}

		public virtual bool needLoadFromFile() {
			return myNeedLoadFromFile;
		}

		public virtual BaseObject createInstance() {
			return BaseObject.createObject<T>(null, myCallOnCreate);
		}

		public virtual Type getType() {
			return typeof(T);
		}

		public virtual void destroyInstance(BaseObject bo) {
			bo.destroy();
		}
	}
}
