/*
 * Keeps a static registry of worker bases on the level grid, along with the shared pathfinding
 * state built from that grid. The first base to run Start clears the three labor exchanges and
 * builds one path node per grid cell plus a PathFinder over them. It also wires each exchange to
 * spawn its unit type at that base's position and queues a repeating tick job tied to that base's
 * lifetime. Every base caches its nearest road cell, which the static path queries use as the
 * search start. A level-unload event removes the base again, so the next level's first base
 * rebuilds the shared state.
 */
using System;
using System.Collections.Generic;
using app.egypt;
using egypt;
using ni;
using ni.events;
using ni.utils.math;
using UnityEngine;
using ni.@async;
using ni.game.based;
using ni.serialization;
using ni.utils.calc;

namespace game.features
{
	public class WorkerBaseFeature : FeatureObject
	{
		/// <summary>
		/// Counts registered bases alongside myBases; reaching 1 after an increment marks the base
		/// that does the one-time setup in Start.
		/// </summary>
		private static int WORKER_BASE_COUNT = 0;

		private static List<WorkerBaseFeature> myBases = new List<WorkerBaseFeature>();
		/// <summary>
		/// Nodes indexed [x, y], created in the first Start; getClosestCellForNeighbors reads them
		/// directly, so it needs that Start to have run.
		/// </summary>
		public static EgyptPathNode[,] myPathNodes;
		private static PathFinder myPathFinder;
		private static game.grid.GridObject myGrid;
		private static int myGridSize_x;
		private static int myGridSize_y;

		/// <summary>
		/// Grid index of the road cell nearest this base; -1 until Start resolves it, and it stays
		/// -1 when the grid has no qualifying road cell.
		/// </summary>
		private int myClosestCell = -1;


		public int getClosestRoad()
		{
			return myClosestCell;
		}

		public static List<WorkerBaseFeature> getBases()
		{
			return myBases;
		}

		/// <summary>
		/// Picks two bases at random and returns a road path between them. It returns null when
		/// fewer than two bases exist or when both picks land on the same base, so callers must
		/// expect null even with many bases. Start and end cells are recomputed from the bases'
		/// positions rather than taken from the cached myClosestCell.
		/// </summary>
		public static List<EgyptPathNode> getPathBetweenAny2Bases()
		{
			List<WorkerBaseFeature> allBases = getBases();
			if (allBases == null || allBases.Count < 2)
			{
				return null;
			}
			int i1 = NIMathUtils.rndInt() % allBases.Count;
			int i2 = NIMathUtils.rndInt() % allBases.Count;
			if (i1 == i2)
			{
				return null;
			}
			BaseObject b1 = allBases[i1];
			BaseObject b2 = allBases[i2];
			List<EgyptPathNode> pathToBase2 = getPathFinder().search(getClosestRoad(b1.transform.position), getClosestRoad(b2.transform.position));
			// Only paths longer than two nodes get the bases' own positions added as first and
			// last nodes, with null cell data and zero indices; shorter or null results come back
			// unchanged.
			if (pathToBase2 != null && pathToBase2.Count > 2)
			{
				pathToBase2.Insert(0, new EgyptPathNode(null, 0, 0, 0, b1.transform.position));
				pathToBase2.Add(new EgyptPathNode(null, 0, 0, 0, b2.transform.position));
			}
			return pathToBase2;
		}

		public static PathFinder getPathFinder()
		{
			return myPathFinder;
		}

		/// <summary>
		/// Searches from every base's cached road cell to targetCellIndex and keeps the path with
		/// the fewest nodes. On equal counts the earlier base in myBases wins, because the
		/// comparison is strict. With no base or no reachable path it returns null and closestBase
		/// stays null.
		/// </summary>
		public static List<EgyptPathNode> getPathFromClosestBase(int targetCellIndex, out WorkerBaseFeature closestBase)
		{
			closestBase = null;
			int shortestRoadLength = int.MaxValue;
			List<EgyptPathNode> shortestPath = null;

			for (int i = 0; i < myBases.Count; i++)
			{
				WorkerBaseFeature b = myBases[i];
				int baseRoadCell = b.getClosestRoad();
				List<EgyptPathNode> path = myPathFinder.search(baseRoadCell, targetCellIndex);
				if (path != null && shortestRoadLength > path.Count)
				{
					closestBase = b;
					shortestRoadLength = path.Count;
					shortestPath = path;
				}
			}
			if (shortestPath != null)
			{
				// Only the base's position is prepended; the path still ends at the target cell's
				// node, with nothing appended.
				shortestPath.Insert(0, new EgyptPathNode(null, 0, 0, 0, closestBase.transform.position));
			}
			return shortestPath;
		}

		public static game.grid.GridObject getGridObject()
		{
			return myGrid;
		}

		/// <summary>
		/// Grid fields are refreshed on every base's Start, but the node, exchange and job setup
		/// below runs only for the first registered base.
		/// </summary>
		public void Start()
		{
			myGrid = EgyptLevel.getLevelGrid();
			myGridSize_x = myGrid.myGridData.size_x;
			myGridSize_y = myGrid.myGridData.size_y;
			listenEvents<LevelUnLoadedEvent>((LevelUnLoadedEvent evt) =>
			{
				// Acting only when Remove succeeds keeps a base from decrementing the counter
				// twice.
				if (myBases.Remove(this))
				{
					WORKER_BASE_COUNT--;
					onDestroyEvent();
				}
			});

			myBases.Add(this);
			WORKER_BASE_COUNT++;

			if (WORKER_BASE_COUNT == 1)
			{
				EgyptCore.laborExchange.clearAllJobs();
				EgyptCore.banditsLaborExchange.clearAllJobs();
				EgyptCore.securityLaborExchange.clearAllJobs();
				SpriteObject[] allElements = myGrid.myElements;
				int[] cells = myGrid.myGridData.myCells;

				myPathNodes = new EgyptPathNode[myGridSize_x, myGridSize_y];
				for (int i = 0; i < allElements.Length; i++)
				{
					SpriteObject elem = allElements[i];
					// Index is split by size_x for both x and y, matching the row-major
					// layout from buildMesh (index = j * size_x + i).
					int x = i % myGridSize_x;
					int y = i / myGridSize_x;
					myPathNodes[x, y] = new EgyptPathNode(cells, i, x, y, elem.transform.position);
				}
				myPathFinder = new PathFinder(myPathNodes);

				// The "workers" logic variable is the pool that the worker exchange's limit
				// callback draws from below.
				CalcVarBase resVar = Core.logicManager.tryGetVariable("workers");
				// Each exchange gets two callbacks. The spawn callback places one active unit of
				// its type at this first base's position. The limit callback turns a requested
				// count into a granted one; bandits and security are granted whatever they ask.
				EgyptCore.banditsLaborExchange.setup((() =>
				{
					Person p = EgyptUnitsManager.placeUnit<Bandit>(transform.position, true);
					p.setActive(true);
				}), (necessaryCount =>
				{
					return necessaryCount;
				}));

				EgyptCore.securityLaborExchange.setup((() =>
				{
					Person p = EgyptUnitsManager.placeUnit<Security>(transform.position, true);
					p.setActive(true);
				}), (necessaryCount =>
				{
					return necessaryCount;
				}));

				EgyptCore.laborExchange.setup((() =>
				{
					Person p = EgyptUnitsManager.placeUnit<Worker>(transform.position, true);
					p.setActive(true);
				}), (necessaryCount =>
				{
					// Grants at most the free worker count and removes the granted amount from the
					// pool. With 3 free and 5 asked, it returns 3 and leaves 0; with 0 free it
					// returns 0 without touching the variable.
					int free = TypeConvert.asInt(resVar.getValue());
					if (free == 0)
					{
						return 0;
					}

					int asked = necessaryCount;
					if (asked > free)
					{
						asked = free;
					}

					resVar.dec(asked);
					return asked;
				}));

				// This job drives EgyptCore.tick and is cancelled through this base's destroy
				// handler, so its lifetime follows the base that created it, not later bases.
				FunctionJob checkQueue = Core.gameplayProcessor.queueJob(50,
					new JobDelegate(() => { EgyptCore.tick(); }),
					"check job queue", true);
				addDestroyHandler(new HookHandler(
					() =>
					{
						Core.gameplayProcessor.cancelJob(checkQueue);
					}));
			}


			// Resolved once per base, from its position at Start.
			if (myClosestCell == -1)
			{
				myClosestCell = getClosestRoad(base.transform.position);
			}
		}

		/// <summary>
		/// Returns the node nearest pos among currentCell and its up-to-eight neighbours, clipped
		/// at the grid edges. For cell 0, only the 2×2 block from (0,0) to (1,1) is checked. Since
		/// currentCell itself is a candidate, a valid cell never yields -1.
		/// </summary>
		public static int getClosestCellForNeighbors(int currentCell, Vector2 pos)
		{
			int closestIndex = -1;
			int x = currentCell % myGridSize_x;
			int y = currentCell / myGridSize_x;
			float minSqrMagnitude = float.PositiveInfinity;
			for (int i = x - 1; i <= x + 1; i++)
			{
				if (i < 0 || i >= myGridSize_x)
				{
					continue;
				}
				for (int j = y - 1; j <= y + 1; j++)
				{
					if (j < 0 || j >= myGridSize_y)
					{
						continue;
					}

					EgyptPathNode node = myPathNodes[i, j];
					Vector2 dist = pos - node.myPoint;
					if (minSqrMagnitude > dist.sqrMagnitude)
					{
						minSqrMagnitude = dist.sqrMagnitude;
						closestIndex = node.index;
					}
				}
			}
			return closestIndex;
		}

		/// <summary>
		/// Linear scan of every grid element by squared distance; ties keep the lower index and an
		/// empty grid gives -1. Unlike getClosestRoad, it ignores cell type.
		/// </summary>
		public static int getClosestCell(Vector2 pos)
		{
			int closestIndex = -1;
			SpriteObject[] allElements = myGrid.myElements;
			float minSqrMagnitude = float.PositiveInfinity;

			for (int i = 0; i < allElements.Length; i++)
			{
				SpriteObject elem = allElements[i];
				Vector2 dist = pos - (Vector2)elem.transform.position;
				if (minSqrMagnitude > dist.sqrMagnitude)
				{
					minSqrMagnitude = dist.sqrMagnitude;
					closestIndex = i;
				}
			}

			return closestIndex;
		}

		/// <summary>
		/// Same scan, but only CELL_ROAD and CELL_ROAD_2 cells qualify; expensive-road and building
		/// cells are skipped. It returns -1 when no cell qualifies.
		/// </summary>
		public static int getClosestRoad(Vector2 pos)
		{
			int closestIndex = -1;
			SpriteObject[] allElements = myGrid.myElements;
			int[] allCells = myGrid.myGridData.myCells;
			float minSqrMagnitude = float.PositiveInfinity;

			for (int i = 0; i < allElements.Length; i++)
			{
				SpriteObject elem = allElements[i];
				Vector2 dist = new Vector2(pos.x - elem.transform.position.x, pos.y - elem.transform.position.y);
				if (minSqrMagnitude > dist.sqrMagnitude)
				{
					if (allCells[i] == game.grid.GridObject.CELL_ROAD || allCells[i] == game.grid.GridObject.CELL_ROAD_2)
					{
						minSqrMagnitude = dist.sqrMagnitude;
						closestIndex = i;
					}
				}
			}

			return closestIndex;
		}

		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
		}
	}
}
