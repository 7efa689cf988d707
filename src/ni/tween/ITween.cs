namespace ni.tween
{
	/// <summary>
	/// A delegate called when the values of the tween must be set.
	/// </summary>
	/// <param name="value">The values to set. It's responsability of the implementor to cast the objects to the actual type.</param>
	public delegate void TweenSetter(object value);

	/// <summary>
	/// A delegate called when the tween has completed.
	/// </summary>
	public delegate void TweenCompleted();

	/// <summary>
	/// A delegate that's called to perform a transformation of a scalar value.
	/// The method is responsible for returning the scalar transformed value.
	/// </summary>
	/// <param name="curTime">The current position in time for the transformation. The actual meaning of this parameter depends on the implementation.</param>
	/// <param name="duration">The duration time (normalization factor) for the transformation. The actual meaning of this parameter depends on the implementation.</param>
	/// <param name="startValue">The start value of the scalar being transformed.</param>
	/// <param name="deltaValue">The range (delta) of the scalar being transformed.</param>
	/// <returns>Returns the scalar transformed value.</returns>
	public delegate float TweenEaseFunc(float curTime, float duration, float startValue, float deltaValue);

	/// <summary>
	/// Represents a tween class that just holds informations about the initial/final values and the duration,
	/// the actual implementation is responsible for setting the values and call the callbacks.
	/// </summary>
	public interface ITween
	{
		/// <summary>
		/// Sets the time of the tween to 0.
		/// </summary>
		void rewind();

		/// <summary>
		/// Returns true if the Tween has completed the finish value. Compensates time limitations (i.e. if the tween time
		/// has exceeded the duration, then returns true).
		/// </summary>
		/// <returns>True if the tween is completed, false otherwise.</returns>
		bool isCompleted();

		/// <summary>
		/// Gets the time remaining until the tween completes.
		/// </summary>
		/// <returns>The remaining time.</returns>
		float remainingTime();

		/// <summary>
		/// Updates the tween by the specified time.
		/// </summary>
		/// <param name="deltaTime">The delta time to update the tween by. In seconds.</param>
		void update(float deltaTime);

		/// <summary>
		/// Notifies the tween that it's dying.
		/// </summary>
		void destroy();

		/// <summary>
		/// Creates a new tween that links to this tween. When the linked tween finishes, it will be asked to either update the given tween
		/// or to create another tween connected to this. If any required parameters are left to null, then the implementation must provide
		/// sensible defaults.
		/// </summary>
		/// <param name="duration">The duration of the new tween.</param>
		/// <param name="finishValue">The final value of the tween.</param>
		/// <param name="tweenFunction">The tween function to use.</param>
		/// <param name="tweenSetter">The setter for the new tween.</param>
		/// <returns>Returns the new tween.</returns>
		ITween nextTween(float duration
			, object finishValue, TweenEaseFunc tweenFunction = null
			, TweenSetter tweenSetter = null);

		/// <summary>
		/// Sets the completed callback delegate.
		/// </summary>
		/// <param name="tweenCompleted">The new completed delegate.</param>
		void setTweenCompletedDelegate(TweenCompleted tweenCompleted);

		/// <summary>
		/// Sets the duration of the tween. The implementation is free to actually use the set duration,
		/// or to ignore it and just use the initial duration passed in the constructor.
		/// </summary>
		/// <param name="duration">The new duration.</param>
		void setDuration(float duration);
		/// <summary>
		/// Use gameplay time instead of real time
		/// </summary>
		bool isUseGameplayTime();
	}
}
