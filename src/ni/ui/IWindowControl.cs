using ni.game.based;
using UnityEngine;

namespace ni.ui
{
	/// <summary>
	/// Interface for accessing and changing the dimensions of a window.
	/// </summary>
	public interface IWindowControl
	{
		void setWindowWidth(float width);
		void setWindowHeight(float height);
		float getWindowWidth();
		float getWindowHeight();
		void setWindowX(float x);
		void setWindowY(float y);
		float getWindowX();
		float getWindowY();
		/// <summary>
		/// Setters may only take effect after this call, so call it once after changing size or
		/// position.
		/// </summary>
		void applyModifications();
		/// <summary>
		/// The child's position and size are taken relative to this window.
		/// </summary>
		void addWindowChild(IWindowControl child);

		GameObject getGameObject();
		BaseObject getBaseObject();
	}
}
