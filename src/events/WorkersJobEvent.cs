/*
 * Shared job record for a group of workers at one building. It holds the required worker count,
 * job type, time and cell, plus a pool of road cells around the building that workers take with
 * the lock methods and return with unlockBuildingRoadCell. Each arriving worker calls
 * workerArrived; when the count reaches the requirement, the building's job component of myJobType
 * is found or added and started with this record. The pool starts as the building's face roads.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using ni.ai.b3;
using ni.core;
using ni.exceptions;
using ni.game.based;
using ni.serialization;
using ni.utils.debug;
using ni.utils.math;

using game.features;
using game.grid;

using game;

namespace events
{
	public class WorkersJobEvent : ni.events.AbstractEvent
	{
		public int WORKERS_COUNT = 1;
		public BuildingInfo myBuildingInfo;
		public BuildingObject myHouse;
		public System.Type myJobType;
		public int myJobTime;
		public int myCellIndex;

		/// <summary>
		/// Arrivals are counted against the requirement; workerArrived starts the job when they
		/// become equal.
		/// </summary>
		private int myRequiredWorkers;
		private int myReadyWorkers;
		private List<Person> myWorkers = new List<Person>();
		
		private bool myJobCompleted;
		
		public List<EgyptPathNode> myBuildingRoads;
		
		public WorkersJobEvent(int workersCount, BuildingInfo buildingInfo, BuildingObject house, System.Type type, int jobTime, int cellIndex)
		{
			Guard.NullArgument(house,"house");

			WORKERS_COUNT = workersCount;
			this.myRequiredWorkers = workersCount;
			this.myBuildingInfo = buildingInfo;
			this.myHouse = house;
			this.myJobType = type;
			this.myJobTime = jobTime;
			this.myCellIndex = cellIndex;
			
			myBuildingRoads = house.getBuildingFaceRoads();
		}
		
		public bool isCompleted()
		{
			return myJobCompleted;
		}
		
		public void setCompleted(bool isCompleted)
		{
			this.myJobCompleted = isCompleted;
		}
		
		public void unlockBuildingRoadCell(EgyptPathNode pathNode)
		{
			this.myBuildingRoads.Add(pathNode);
		}
		
		public EgyptPathNode lockBuildingRoadCell()
		{
			// An empty pool is refilled with all of the building's roads, not only its face roads.
			if(myBuildingRoads.Count == 0)
			{
				myBuildingRoads = this.myHouse.getBuildingRoads();
			}

			// Picks a random index. With 3 cells and rndInt() = 7, index 7 % 3 = 1 is taken and
			// removed from the pool.
			int pos = NIMathUtils.rndInt() % myBuildingRoads.Count;
			EgyptPathNode pathNode = myBuildingRoads[pos];
			myBuildingRoads.RemoveAt(pos);

			return pathNode;
		}

		public EgyptPathNode lockBuildingRoadCell(EgyptPathNode nearTo)
		{
			// Unlike the random variant, this one does not refill; an empty pool throws.
			if(myBuildingRoads.Count == 0)
			{
				Debug.LogError("There is no cells around building");
				throw new IllegalStateException("There is no cells around building");
			}
			else
			{
				float minMagn = float.MaxValue;
				int minId = -1;
				// Compares squared distances, which is enough to find the nearest cell. Ties keep
				// the first one found.
				for(int i = 0; i < myBuildingRoads.Count; i++)
				{
					EgyptPathNode pn = myBuildingRoads[i];
					Vector3 vc = (Vector3) pn.myPoint - (Vector3) nearTo.myPoint;
					if(vc.sqrMagnitude < minMagn)
					{
						minMagn = vc.sqrMagnitude;
						minId = i;
					}
				}
				
				EgyptPathNode pathNode = myBuildingRoads[minId];
				myBuildingRoads.RemoveAt(minId);
				
				return pathNode;
			}
			
		}
		
		public System.Type getJobType()
		{
			return myJobType;
		}

		public void workerArrived()
		{
			this.myReadyWorkers++;

			// The equality test starts the job exactly once; arrivals beyond the requirement do
			// nothing.
			if (myReadyWorkers == myRequiredWorkers)
			{
				BuildingJob buildingFeature = (BuildingJob)myHouse.gameObject.GetComponentInChildren(getJobType());

				if (buildingFeature == null)
				{
					// The job component is added when neither the building nor its children
					// already have one of myJobType.
					buildingFeature = (BuildingJob)myHouse.gameObject.AddComponent(getJobType());
				}
				Guard.NullLocalVariable(buildingFeature, "buildingFeature");
				buildingFeature.startJob(this, myJobTime, getJobType());
			}
		}

		public void addWorker(Person person)
		{
			this.myWorkers.Add(person);
		}

		public List<Person> getWorkers()
		{
			return this.myWorkers;
		}
	}
}
