using System;
using ni.tween;
using ni.tween.ease;
using Xunit;

namespace Program.Tests
{
	/// <summary>
	/// Tweens played by TweenEngine over frames run as the game runs them (see CoreFrames). The
	/// checks sit between frames, never on a tween's last instant, so float rounding of the clock
	/// cannot move a completion to the next frame.
	/// </summary>
	[Collection("Core")]
	public class TweenTests : IDisposable
	{
		private CoreFrames myFrames = new CoreFrames();

		public void Dispose()
		{
			myFrames.Dispose();
		}

		[Fact]
		public void TweenEasesToItsFinishValueAndCompletes()
		{
			float value = -1f;
			int completed = 0;
			Tween tween = new Tween(0.5f, 0f, 10f, EaseQuadratic.easeOut, v => value = (float)v);
			tween.setTweenCompletedDelegate(() => completed++);
			Assert.Same(tween, TweenEngine.addTween(tween));

			myFrames.run(3);	// 0.375 s
			Assert.Equal(EaseQuadratic.easeOut(0.375f, 0.5f, 0f, 10f), value, 3);
			Assert.Equal(9.375f, value, 3);
			Assert.False(tween.isCompleted());

			myFrames.run(2);	// 0.625 s
			Assert.Equal(10f, value);
			Assert.True(tween.isCompleted());
			myFrames.run(1);
			Assert.Equal(1, completed);
		}

		[Fact]
		public void ChainPlaysItsTweensInTurnWithTheLeftOverTime()
		{
			float value = -1f;
			int completed = 0;
			TweenChain chain = new TweenChain(new Tween(0.3f, 0f, 1f, null, v => value = (float)v))
				.chain(0.4f, 3f, EaseExponential.easeIn);
			chain.setTweenCompletedDelegate(() => completed++);
			TweenEngine.addTween(chain);

			myFrames.run(2);	// 0.25 s: the first tween, linear
			Assert.Equal(0.25f / 0.3f, value, 3);

			myFrames.run(1);	// 0.375 s: 0.075 s into the second tween, from 1 to 3
			Assert.Equal(EaseExponential.easeIn(0.075f, 0.4f, 1f, 2f), value, 3);
			Assert.False(chain.isCompleted());

			myFrames.run(3);	// 0.75 s
			Assert.Equal(3f, value);
			Assert.True(chain.isCompleted());
			Assert.Equal(1, completed);
		}

		[Fact]
		public void DestroyStopsWithoutCompletingAndRewindReplays()
		{
			float value = -1f;
			int completed = 0;
			Tween tween = new Tween(0.5f, 0f, 1f, EaseLinear.easeNone, v => value = (float)v);
			tween.setTweenCompletedDelegate(() => completed++);
			TweenEngine.addTween(tween);

			myFrames.run(1);
			tween.destroy();
			myFrames.run(6);
			Assert.Equal(0.25f, value, 3);
			Assert.True(tween.isCompleted());
			Assert.Equal(0, completed);

			tween.rewind();
			TweenEngine.addTween(tween);
			myFrames.run(5);
			Assert.Equal(1f, value);
			Assert.Equal(1, completed);
		}
	}
}
