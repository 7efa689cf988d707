/*
 * Script command, plus a static helper for direct calls, that puts the level grid on the
 * "Tutorial" layer through setLayerDeep. It then sets the grid's cell material to white with
 * blinkCells(true) and completes immediately.
 */
using UnityEngine;
using ni.game.based;
using ni.manuscript;
using ni.manuscript.expressions;

namespace game.manuscript.expressions.functions
{
	public class AddLevelGridToTutorial : BaseFunctionExpression
	{
		public AddLevelGridToTutorial() : base("addLevelGridToTutorial")
		{}

		public override IManuscriptExpression create()
		{
			return new AddLevelGridToTutorial();
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
			addGrid();
			return true;
		}

		public static void addGrid()
		{
			game.grid.GridObject grid = EgyptLevel.getLevelGrid();
			BaseObject.setLayerDeep(grid.transform, LayerMask.NameToLayer("Tutorial"));
			grid.blinkCells(true);
		}
	}
}
