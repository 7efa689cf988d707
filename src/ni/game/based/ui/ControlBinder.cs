using ni.game.based;

namespace ni.game.based.ui {
	/// <summary>
	/// Control binder.
	/// </summary>
	/// <description>Explains how to bind controls.</description>
	public class ControlBinder<TControl> where TControl : BaseObject {

		/// <summary>
		/// On bind control delegate.
		/// </summary>
		public delegate void onBindControlDelegate(TControl ctrl);

		/// <summary>
		/// The my control.
		/// </summary>
		private TControl myControl;

		/// <summary>
		/// My parent.
		/// </summary>
		private BaseObject myParent;

		/// <summary>
		/// The name of my control.
		/// </summary>
		private string myControlName;

		/// <summary>
		/// The my bind delegate.
		/// </summary>
		private onBindControlDelegate myBindDelegate;

		/// <summary>
		/// Initializes a new instance of the <see cref="ni.game.based.ui.ControlBinder`1"/> class.
		/// </summary>
		/// <param name="parent">Parent of control.</param>
		/// <param name="controlName">Name of control.</param>
		/// <param name="bindDelegate"></param>
		/// <description>
		/// <cref>bindDelegate</cref> is a <cref>ControlBinder<T>.onBindControlDelegate</cref> delegate which returns when
		/// control was successfully binded.
		/// </description>
		public ControlBinder(BaseObject parent, string controlName, onBindControlDelegate bindDelegate) {
			myParent = parent;
			myControlName = controlName;
			myBindDelegate = bindDelegate;
		}

		public bool isBinded() {
			return myControl != null;
		}

		public TControl getControl() {
			return myControl;
		}

		/// <summary>
		/// Bind control.
		/// </summary>
		public void bindControls() {
			// Once bound, the control is never looked up again, so the delegate fires at most once
			// per binder.
			if (myControl != null) return;
			// An empty name never binds.
			if (!string.IsNullOrEmpty(myControlName)) {
				myControl = myParent.getChildByName<TControl>(myControlName);
				if (myControl != null) {
					myBindDelegate(myControl);
				}
			}
		}
	}
}
