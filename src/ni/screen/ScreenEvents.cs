/*
 * Three screen events whose constructors only log the current window size, display resolution or
 * fullscreen flag, at the moment the event is created.
 */
using ni.events;
using UnityEngine;

namespace ni.screen
{

	public class ChangeScreenSizeEvent : AbstractEvent
	{
		public ChangeScreenSizeEvent()
		{
			Debug.Log("ChangeScreenSizeEvent : " + Screen.width + " x " + Screen.height +
				" , fullscreen = " + Screen.fullScreen);		

		}
	}

	// change display (screen) resolution
	public class ChangeDisplayResolutionEvent : AbstractEvent
	{
		public ChangeDisplayResolutionEvent()
		{
			Debug.Log("ChangeDisplayResolutionEvent fired. Display resolution: "
				+ Display.main.systemWidth + " x " + Display.main.systemHeight);
		}
	}

	/// <summary>
	/// Raised by ScreenManager._tick when Screen.fullScreen differs from its last stored value.
	/// </summary>
	public class ChangeFullscreenEvent : AbstractEvent
	{
		public ChangeFullscreenEvent()
		{
			Debug.Log("ChangeFullscreenEvent fired. Fullscreen = " + Screen.fullScreen);
		}
	}
	
}
