/*
 * Keeps the window sized to the display by polling for changes and reacting to its own events.
 * _tick compares the display resolution and fullscreen flag with stored values and fires
 * ChangeDisplayResolutionEvent or ChangeFullscreenEvent. The listeners registered in the
 * constructor answer both events by calling setScreenSize. Once the new resolution has had time to
 * apply, a coroutine fires ChangeScreenSizeEvent, whose listener reconfigures the main camera.
 */
using ni.core;
using ni.events;
using ni.utils.camera;
using UnityEngine;

namespace ni.screen
{
    public class ScreenManager
    {
		/// <summary>
		/// Last display width that _tick has seen.
		/// </summary>
		private int myDisplaySystemWidth;
		private int myDisplaySystemHeight;
		private bool myFullscreen;

		public ScreenManager()
		{
			Core.eventRouter.registerListener<ChangeScreenSizeEvent>(evt => 
			{
				setupCamera();
			});

			Core.eventRouter.registerListener<ChangeDisplayResolutionEvent>(evt => 
			{
				setScreenSize(Screen.fullScreen);
			});

			Core.eventRouter.registerListener<ChangeFullscreenEvent>(evt => 
			{
				setScreenSize(Screen.fullScreen);
			});
		}
			
		/// <summary>
		/// Sets the baseline for _tick. Until it runs, the fields hold 0 and false, and the first
		/// _tick compares against those values.
		/// </summary>
		private void Start()
		{
			myDisplaySystemWidth = Display.main.systemWidth;
			myDisplaySystemHeight = Display.main.systemHeight;
			myFullscreen = Screen.fullScreen;
		}

		/// <summary>
		/// Stored values are updated after each event fires, so a given change fires only once.
		/// </summary>
		public void _tick()
		{
			int width = Display.main.systemWidth;
			int height = Display.main.systemHeight;

			if (width != myDisplaySystemWidth || height != myDisplaySystemHeight) 
			{
				Core.eventRouter.fireEvent(new ChangeDisplayResolutionEvent());
				myDisplaySystemWidth = width;
				myDisplaySystemHeight = height;
			}

			bool fullscreen = Screen.fullScreen;
			if (fullscreen != myFullscreen)
			{
				Core.eventRouter.fireEvent(new ChangeFullscreenEvent());
				myFullscreen = fullscreen;
			}
		}

        /// <summary>
        /// Fullscreen uses the full display size, and a window uses the display size divided by 1.1
        /// and truncated. For example, a 1920x1080 display gives a 1745x981 window.
        /// </summary>
        public void setScreenSize(bool isFullScreen)
        {
			int width = isFullScreen ? Display.main.systemWidth : (int) (Display.main.systemWidth / 1.1f);
			int height = isFullScreen ? Display.main.systemHeight : (int)(Display.main.systemHeight / 1.1f);

			if (Screen.height == height && 
				Screen.width == width &&
				Screen.fullScreen == isFullScreen)
			{
				// setup camera anyway
				setupCamera();
				return;
			}

			// Goes through the boot manager's coroutine runner because this class cannot start
			// coroutines itself.
			Core.getBootManager().startCoroutine(() =>
			{
				return setResolutionCoroutine(width, height, isFullScreen);
										});
		}

		/// <summary>
		/// ChangeScreenSizeEvent is fired only after four frame ends, so its listeners run once
		/// SetResolution has had those frames to take effect.
		/// </summary>
		private System.Collections.IEnumerator setResolutionCoroutine(int width, int height, bool isFullScreen)
		{
			Screen.SetResolution(width, height, isFullScreen);
			yield return new WaitForEndOfFrame();			
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();

			Debug.Log("Screen size really changed to: " + width + " x " + height +
				", fullscreen = " + isFullScreen
				+ ", Display resolution: "
				+ Display.main.systemWidth + " x " + Display.main.systemHeight);

			Core.eventRouter.fireEvent(new ChangeScreenSizeEvent());
		}

        /// <summary>
        /// Runs for every ChangeScreenSizeEvent and on the unchanged-size path of setScreenSize.
        /// The aspect adjustment depends on SystemConstants.AdjustCamera, while the four layer
        /// exclusions always run.
        /// </summary>
        public void setupCamera()
        {
			if (SystemConstants.AdjustCamera)
            {
				CameraUtils.adjustBetween_16x9_And_4x3(Camera.main, 5.4f);
            }
			CameraUtils.excludeLayer(Camera.main, "CompoundButton");
			CameraUtils.excludeLayer(Camera.main, "SlideArea");
			CameraUtils.excludeLayer(Camera.main, "Offscreen");
			CameraUtils.excludeLayer(Camera.main, "Offscreen1");
		}
	}
}
