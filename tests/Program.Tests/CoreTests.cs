using System;
using System.IO;
using ni;
using ni.events;
using ni.game.based;
using ni.locale;
using ni.time;
using ni.tween;
using UnityEngine;
using Xunit;

// Core, the engine stand-in and the managers are static: tests touching them must not run at the
// same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Program.Tests
{
	/// <summary>
	/// Runs engine frames as the player does (EngineLoop.RunFrame), with a behaviour ticking Core
	/// and the tweens in its Update as the boot manager does, at 1/8 s a frame.
	/// </summary>
	public class CoreFrames : IDisposable
	{
		public class Ticker : MonoBehaviour
		{
			private void Update()
			{
				Core._tick();
				TweenEngine.update();
			}
		}

		private GameObject myTicker;

		public CoreFrames()
		{
			if (Camera.main == null)
			{
				GameObject cameraObject = new GameObject("Main Camera");
				cameraObject.tag = "MainCamera";
				cameraObject.transform.position = new Vector3(0f, 0f, -10f);
				cameraObject.AddComponent<Camera>().orthographic = true;
			}
			// No monitor: the screen manager sees no display change, so it needs no boot manager.
			EngineLoop.SetDisplaySize(0, 0);
			EngineLoop.SetFrameStep(0.125f);
			TimeManager.setPause(false);
			myTicker = new GameObject("CoreTicker");
			myTicker.AddComponent<Ticker>();
			// The ticker's first frame rebases the clock.
			run(1);
		}

		public void run(int frames)
		{
			for (int i = 0; i < frames; i++)
			{
				EngineLoop.RunFrame();
			}
		}

		public void Dispose()
		{
			UnityEngine.Object.Destroy(myTicker);
			run(1);
			EngineLoop.SetFrameStep(1f / 60f);
		}
	}

	[Collection("Core")]
	public class CoreTests : IDisposable
	{
		private CoreFrames myFrames = new CoreFrames();

		public void Dispose()
		{
			myFrames.Dispose();
		}

		[Fact]
		public void JobsAreRunByTheTickWhenTheirTimeComes()
		{
			int jobRuns = 0;
			int gameplayJobRuns = 0;
			Core.jobProcessor.queueJob(600, () => jobRuns++, "CoreTests job");
			Core.gameplayProcessor.queueJob(600, () => gameplayJobRuns++, "CoreTests gameplay job", true, 2);

			myFrames.run(4);	// queued on the first frame, due 0.6 s later
			Assert.Equal(0, jobRuns);
			Assert.Equal(0, gameplayJobRuns);

			myFrames.run(2);
			Assert.Equal(1, jobRuns);
			Assert.Equal(1, gameplayJobRuns);

			// Gameplay time stands still while paused.
			TimeManager.setPause(true);
			myFrames.run(10);
			Assert.Equal(1, gameplayJobRuns);
			TimeManager.setPause(false);
			myFrames.run(6);
			Assert.Equal(1, jobRuns);
			Assert.Equal(2, gameplayJobRuns);
		}

		[Fact]
		public void LocaleReturnsItsStringsAndFallsBackToTheKey()
		{
			Directory.CreateDirectory("Assets/Resources/Localization/coretest");
			File.WriteAllText("Assets/Resources/Localization/coretest/strings.txt",
				"{ \"%HELLO_PLAYER%\": \"Hello, {}!\", \"%YES_BTN%\": \"Yes\" }");
			string changedTo = null;
			IListenerHolder listener = Core.eventRouter.registerListener<LocaleChangedEvent>(evt => changedTo = evt.locale);

			Core.locale.initialize("coretest");
			listener.unlisten();

			Assert.Equal("coretest", changedTo);
			Assert.Equal("coretest", Core.locale.getLocale());
			Assert.Equal("Hello, {}!", Core.locale.get("%HELLO_PLAYER%"));
			Assert.Equal("Yes", Core.locale.get("%YES_BTN%"));
			Assert.Equal("%NO_SUCH_KEY%", Core.locale.get("%NO_SUCH_KEY%"));
			Assert.Equal("plain text", Core.locale.get("plain text"));
		}
	}
}
