/*
 * Entity component holding a view transform, with a type index computed once.
 */
using ni.ee;

using UnityEngine;

namespace ni.game.units
{
	public class UnitViewComponent : EntityComponent
	{
		public Transform myViewObject;

		public static int index = ComponentType.getFor(typeof(UnitViewComponent)).getIndex();

		public
		UnitViewComponent()
		{

		}
	}
}
