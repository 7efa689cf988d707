/// <summary>
/// Scroll class.

using UnityEngine;
using ni.ui;
using ni.serialization;

namespace ni.game.based.ui
{
	/// <summary>
	/// Slider whose handle is the child NIButton named BUTTON_NAME. The handle moves along a track
	/// that runs from TOP_OR_LEFT before this object's position to BOTTOM_OR_RIGHT after it. Its
	/// place is stored as myPercent in [0, 1], and changes are reported through delegates.
	/// </summary>
	[ExecuteInEditMode]
	public class NIScroll : SpriteObject
	{
		public string        BUTTON_NAME = string.Empty;
		public bool          SCROLL_HORIZONTAL = true;
		public float         TOP_OR_LEFT = 1.0f;
		public float         BOTTOM_OR_RIGHT = 1.0f;
		
		/// <summary>
		/// Only controls mouse-wheel input in onUpdateEvent.
		/// </summary>
		public bool          IsWheelEnabled = true;
		/// <summary>
		/// Blocks dragging only. setPercentage and the wheel still move the handle.
		/// </summary>
		private bool         myIsEnabled = true;
		
		private bool              myIsDragged = false;
		
		public delegate void OnChangeScrollDelegate();
		public delegate void OnChangeCompletedScrollDelegate();
		
		private ControlBinder<NIButton> myBinder = null;
		private OnChangeScrollDelegate myChangeScrollDelegate = null;
		private OnChangeCompletedScrollDelegate myChangeCompletedScrollDelegate = null;
		private float myPercent;
		
		// gizmos
		void OnDrawGizmosSelected()
		{
			// Draws a translucent red mark, one unit long, at each end of the track.
			Gizmos.color = new Color(1.0f, 0.0f, 0.0f, 0.5f);
			if (SCROLL_HORIZONTAL)
			{
				Gizmos.DrawLine( new Vector3(transform.position.x - TOP_OR_LEFT, transform.position.y + 0.5f, 0.0f), 
				                new Vector3(transform.position.x - TOP_OR_LEFT, transform.position.y - 0.5f, 0.0f) );
				Gizmos.DrawLine 	( new Vector3(transform.position.x + BOTTOM_OR_RIGHT, transform.position.y + 0.5f, 0.0f), 
				                     new Vector3(transform.position.x + BOTTOM_OR_RIGHT, transform.position.y - 0.5f, 0.0f) );    
			}
			else
			{
				Gizmos.DrawLine( new Vector3(transform.position.x - 0.5f, transform.position.y + TOP_OR_LEFT, 0.0f), 
				                new Vector3(transform.position.x + 0.5f, transform.position.y + TOP_OR_LEFT, 0.0f) );
				Gizmos.DrawLine( new Vector3(transform.position.x - 0.5f, transform.position.y - BOTTOM_OR_RIGHT, 0.0f),
				                new Vector3(transform.position.x + 0.5f, transform.position.y - BOTTOM_OR_RIGHT, 0.0f));
			}
		}
		
		
		override protected void onCreated()
		{
			base.onCreated();
			registerForUpdates(); 
			
			// Binding scroll button.
			myBinder = new ControlBinder<NIButton>(this, BUTTON_NAME, 
			                                       (NIButton ctrl) => 
			                                       {
				// Routes the handle button's window events to this scroll.
				ctrl.setWindowEventsHandler(this);
			}
			);
		}
		
		public void showControlButton(bool isEnabled)
		{
			var cbtn = getChildByName<NIButton>(BUTTON_NAME);
			if (cbtn != null)
			{
				cbtn.setActive(isEnabled);
			}
		}
		
		/// <summary>
		/// Get current value in interval [0, 1]. 
		/// </summary>
		public float getPercentage()
		{
			return myPercent;
		}

		// Get distance between bottom/left and top/right borders.
		private float getScrollDistance()
		{
			if (SCROLL_HORIZONTAL)
			{
				float x = transform.localPosition.x;
				float left = x - TOP_OR_LEFT;
				float right = x + BOTTOM_OR_RIGHT;
				return right - left;
			}
			else
			{
				float y = transform.localPosition.y;
				float up = y + TOP_OR_LEFT;
				float down = y - BOTTOM_OR_RIGHT;
				return up - down;
			}
		}

		/// <summary>
		/// Set current value in interval [0, 1].
		/// </summary>
		public void setPercentage(float percentage)
		{
			// The value is clamped to [0, 1]. The change delegate runs even when the value is
			// unchanged, but the completed delegate does not run here.
			if (percentage < 0)
				percentage = 0;
			else if (percentage > 1)
				percentage = 1;

			myPercent = percentage;
			myBinder.bindControls();
			NIButton ctrl = myBinder.getControl();
			Vector3 ctrlPos = ctrl.transform.position;

			if (SCROLL_HORIZONTAL)
			{
				float x = transform.position.x;
				float left = x - TOP_OR_LEFT;
				float right = x + BOTTOM_OR_RIGHT;
				// World coordinates here, as in onDrag.
				float newX = left + (right - left) * myPercent;
				ctrl.transform.position = new Vector3(newX, ctrlPos.y, ctrlPos.z);

				if (myChangeScrollDelegate != null)
				{
					myChangeScrollDelegate();
				}
			}
			else
			{
				float y = transform.position.y;
				float up = y + TOP_OR_LEFT;
				float down = y - BOTTOM_OR_RIGHT;
				// Vertically, 0 is the bottom end and 1 is the top end.
				float newY = down + (up - down) * myPercent;
				ctrl.transform.position = new Vector3(ctrlPos.x, newY, ctrlPos.z);

				if (myChangeScrollDelegate != null)
				{
					myChangeScrollDelegate();
				}
			}
		}
		
		/// @~russian Устанавливает обработчик изменения прокрутки.
		public void setChangeScrollDelegate(OnChangeScrollDelegate changeScrollDelegate)
		{
			myChangeScrollDelegate = changeScrollDelegate;
		}
		
		public void setChangeCompletedScrollDelegate(OnChangeCompletedScrollDelegate changeCompletedScrollDelegate)
		{
			myChangeCompletedScrollDelegate = changeCompletedScrollDelegate;
		}
		
		protected override void onDrag(Vector3 delta, Vector3 mouse)
		{
			if (! myIsEnabled)
				return;
			
			NIButton ctrl = myBinder.getControl();
			
			// The screen-space mouse position is converted with the main camera so it can be
			// compared with world-space track ends.
			Vector3 mousePos = UnityEngine.Camera.main.ScreenToWorldPoint(mouse);
			Vector3 oldCtrlPos = ctrl.transform.position;

			if (SCROLL_HORIZONTAL)
			{
				float x = transform.position.x;
				float left = x - TOP_OR_LEFT;
				float right = x + BOTTOM_OR_RIGHT;
				
				float newX = mousePos.x;
				if (left > newX)
					newX = left;
				else if (newX > right)
					newX = right;
				
				// The percentage and delegate update only when the clamped position actually moves
				// the handle.
				if (newX != oldCtrlPos.x)
				{
					myPercent = (newX - left) / (right - left);
					ctrl.transform.position = new Vector3(newX, oldCtrlPos.y, oldCtrlPos.z);
					
					if (myChangeScrollDelegate != null)
					{
						myChangeScrollDelegate();
					}
				}
			}
			else
			{
				float y = transform.position.y;
				float up = y + TOP_OR_LEFT;
				float down = y - BOTTOM_OR_RIGHT;
				
				float newY = mousePos.y;
				if (up < newY)
					newY = up;
				else if (newY < down)
					newY = down;
				
				if (newY != oldCtrlPos.y)
				{
					// For example, down 1 and up 5 with the mouse at 4 give (4 - 1) / 4 = 0.75.
					myPercent = (newY - down) / (up - down);
					ctrl.transform.position = new Vector3(oldCtrlPos.x, newY, oldCtrlPos.z);

					if (myChangeScrollDelegate != null)
					{
						myChangeScrollDelegate();
					}
				}
			}
		}
		
		public bool isDragged()
		{
			return myIsDragged;
		}
		
		protected override void onStartDrag()
		{
			if (myIsEnabled)
			{
				myIsDragged = true;
			}
		}
		
		protected override void onStopDrag()
		{
			// The completed delegate runs on every drag stop, including when dragging was
			// disabled.
			myIsDragged = false; 
			
			if (myChangeCompletedScrollDelegate != null)
				myChangeCompletedScrollDelegate();
		}
		
		protected override void onUpdateEvent()
		{
			myBinder.bindControls();
			base.onUpdateEvent();
			
			if (isActiveDeeply())
			{
				// The raw wheel axis value is added straight to the percentage. It is then clamped
				// by setPercentage.
				float mw = Input.GetAxis("Mouse ScrollWheel");
				if (IsWheelEnabled && mw != 0)
				{
					setPercentage(getPercentage() + mw);
				}
			}
		}
		
		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
			serializer.add("scrollButton", BUTTON_NAME);
			serializer.add("scrollHorizontal", SCROLL_HORIZONTAL);
			serializer.add("scrollTopLeft", TOP_OR_LEFT);
			serializer.add("scrollBottomRight",BOTTOM_OR_RIGHT);
			serializer.add("wheelEnabled", IsWheelEnabled);
		}
		
		protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
		{
			base._unSerializeImpl(serializer, false);
			// Read defaults differ from the field defaults: a missing entry gives a null button
			// name and turns the wheel off.
			BUTTON_NAME = serializer.getString("scrollButton", null);
			SCROLL_HORIZONTAL = serializer.getBool("scrollHorizontal", true);
			TOP_OR_LEFT = serializer.getFloat("scrollTopLeft", 1.0f);
			BOTTOM_OR_RIGHT = serializer.getFloat("scrollBottomRight", 1.0f);
			IsWheelEnabled = serializer.getBool("wheelEnabled", false);
			
			apply();
			
			if (callOnCreate)
				onCreated();
		}

		public void setEnabled(bool isEnabled)
		{
			myIsEnabled = isEnabled;
		}
		
		[Button]
		public void apply()
		{

		}
	}
}
