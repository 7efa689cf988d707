using System;
using System.Collections.Generic;
using System.Linq;
using game.features;
using game.grid;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
	/// <summary>
	/// The game's PathFinder over a level grid, built the way WorkerBaseFeature builds it: one
	/// EgyptPathNode per cell sharing the grid's cell array. Cell types: 0 blocked, 1 road, 5 road
	/// at a very high cost.
	/// </summary>
	public class PathFinderTests
	{
		private static GridData makeGrid(params string[] rows)
		{
			GridData grid = new GridData();
			grid.size_x = rows[0].Length;
			grid.size_y = rows.Length;
			grid.resetCells();
			for(int y = 0; y < grid.size_y; y++)
				for(int x = 0; x < grid.size_x; x++)
					grid.myCells[y * grid.size_x + x] = rows[y][x] - '0';
			return grid;
		}

		private static PathFinder makePathFinder(GridData grid)
		{
			EgyptPathNode[,] nodes = new EgyptPathNode[grid.size_x, grid.size_y];
			for(int i = 0; i < grid.myCells.Length; i++)
			{
				int x = i % grid.size_x;
				int y = i / grid.size_x;
				nodes[x, y] = new EgyptPathNode(grid.myCells, i, x, y, new Vector2(x, y));
			}
			return new PathFinder(nodes);
		}

		private static void assertWalkable(List<EgyptPathNode> path, int start, int end)
		{
			Assert.NotNull(path);
			Assert.Equal(start, path[0].index);
			Assert.Equal(end, path[path.Count - 1].index);
			for(int i = 1; i < path.Count; i++)
			{
				Assert.True(path[i].isPassable());
				Assert.Equal(1, Math.Abs(path[i].x - path[i - 1].x) + Math.Abs(path[i].y - path[i - 1].y));
			}
		}

		[Fact]
		public void findsTheRoadAndLosesItWhenACellIsBlocked()
		{
			GridData grid = makeGrid(
				"11111",
				"00001",
				"11111",
				"10000",
				"11111");
			PathFinder pathFinder = makePathFinder(grid);

			List<EgyptPathNode> path = pathFinder.search(0, 24);
			assertWalkable(path, 0, 24);
			Assert.Equal(17, path.Count);

			// the nodes read the shared cell array, so a cut road is seen at once
			grid.myCells[2 * 5 + 2] = 0;
			Assert.Null(pathFinder.search(0, 24));
			Assert.Null(pathFinder.search(24, 0));

			grid.myCells[2 * 5 + 2] = 1;
			assertWalkable(pathFinder.search(24, 0), 24, 0);

			List<EgyptPathNode> stay = pathFinder.search(12, 12);
			Assert.Single(stay);
			Assert.Equal(12, stay[0].index);
		}

		[Fact]
		public void goesAroundExpensiveCellsAndBlockedEnds()
		{
			GridData grid = makeGrid(
				"1111",
				"1511",
				"1101",
				"1110");
			PathFinder pathFinder = makePathFinder(grid);

			// from (0,1) to (2,1): straight through the type 5 cell, or round it by the top row
			List<EgyptPathNode> path = pathFinder.search(4, 6);
			assertWalkable(path, 4, 6);
			Assert.DoesNotContain(path, node => node.index == 5);

			// a blocked target is never reached
			Assert.Null(pathFinder.search(0, 15));
		}
	}
}
