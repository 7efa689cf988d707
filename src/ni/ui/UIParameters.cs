using UnityEngine;

namespace ni.ui
{
	/// <summary>
	/// Shared render depths for screen layout.
	/// </summary>
	public static class UIParameters
	{
		/// <summary>
		/// The depth at which all level ojbects (units, buildings, decals, effects, collections, resource spots...) are rendered.
		/// </summary>
		public const float LEVEL_OBJECTS_Z = 900f;
	}
}
