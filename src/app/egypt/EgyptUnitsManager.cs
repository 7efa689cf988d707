/*
 * Sets up pooling for unit types and places pooled units on the level. initializeUnits reserves a
 * pool count for each type, returnAllocatedUnits hands every allocated unit back, and placeUnit
 * allocates, parents, positions and schedules a unit. A static timestamp shared by all placements
 * staggers units so they do not all start moving at once.
 */
using ni;
using game;
using UnityEngine;
using ni.game.logic;
using game.features;

namespace app.egypt
{
	public static class EgyptUnitsManager
	{
		public static void initializeUnits()
		{
			Core.objectsPool.registerLandingBaseObject<Worker>(20);
			Core.objectsPool.registerLandingBaseObject<Bandit>(5);
			Core.objectsPool.registerLandingBaseObject<Security>(5);
			Core.objectsPool.registerLandingBaseObject<Passer>(5);
			Core.objectsPool.registerLandingBaseObject<Camel>(5);
			
			Core.objectsPool.registerLandingBaseObject<Crocodile >(1);
			Core.objectsPool.registerLandingBaseObject<Fish>(1);
		}
		
		public static void returnAllocatedUnits()
		{
			Core.objectsPool.returnAllocatedUnits();
		}
		
		public static TObject placeUnit<TObject>(Vector3 position, bool placeOnGridGround = true) where TObject : Person
		{
			TObject t = Core.objectsPool.alloc<TObject>();
			if (placeOnGridGround) 
			{
				EgyptLevel.getLevelGridGround().addChild(t);
			}
			t.place(position);
			float currentMovingTime = ni.time.TimeManager.getRealtimeSinceStartup(false);
			// Each new unit gets a slot at least 0.7 after the previous one. With last = 10.0 and
			// three calls at time 10.1, the slots are 10.7, 11.4 and 12.1. A call after a quiet
			// gap takes the current time.
			if (currentMovingTime > lastUnitPlacedTime + 0.7f)
			{
				lastUnitPlacedTime = currentMovingTime;
			}
			else
			{
				lastUnitPlacedTime += 0.7f;
			}
			t.myPathFollowerComponent.setMovingDelay(lastUnitPlacedTime);
			return t;
		}
		
		private static float lastUnitPlacedTime = 0f; 
	}
}
