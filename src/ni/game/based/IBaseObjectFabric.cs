/*
 * Factory contract that creates and destroys BaseObjects, reports their Type and file-loading
 * need.
 */
using System;

namespace ni.game.based
{
	public interface IBaseObjectFabric
	{
		bool needLoadFromFile();
		BaseObject createInstance();
		Type getType();
		void destroyInstance(BaseObject bo);
	}
}
