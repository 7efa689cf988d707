/*
 * Builds one ResourceExchanger per entry of the "selling" array. Each gets its index and the same
 * serializer, so it reads its own element from the parallel arrays. No "selling" array means an
 * empty list.
 */
using System.Collections.Generic;

using ni.serialization;
using ni.utils.math;

namespace game
{
	public class ResourceExchangers : ISerializable
	{
		public List<ResourceExchanger> myResourceExchangerList = new List<ResourceExchanger>();
		
		public void serialize(JsonSerializer serializer)
		{
		}
		
		public void unSerialize(JsonSerializer serializer)
		{
			var array = serializer.getArray("selling");

			if(array != null)
			{
				for (int i = 0; i < array.size(); i++)
				{
					ResourceExchanger exchanger = new ResourceExchanger(i);

					exchanger.unSerialize(serializer);
					myResourceExchangerList.Add(exchanger);
				}
			}
		}
	}
}
