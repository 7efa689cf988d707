/*
 * Script function that takes the level grid out of its tutorial display. It moves the grid's whole
 * transform hierarchy to layer 0 and turns off cell blinking.
 */
using app;
using ni.game.based;
using ni.manuscript;
using ni.manuscript.expressions;
using ni.utils.math;

namespace game.manuscript.expressions.functions
{
    public class RemoveLevelGridFromTutorial : BaseFunctionExpression
    {
        /// <summary>
        /// Scripts call this function as "removeLevelGridToTutorial", not by the class name.
        /// </summary>
        public RemoveLevelGridFromTutorial()
            : base("removeLevelGridToTutorial")
        {
        }

        public override IManuscriptExpression create()
        {
            return new RemoveLevelGridFromTutorial();
        }
        
        /// <summary>
        /// Public and static, so it can be called without a script or an instance of the
        /// expression.
        /// </summary>
        public static void removeGrid()
        {
            var grid = EgyptLevel.getLevelGrid();
			
            BaseObject.setLayerDeep(grid.transform, 0);
            grid.blinkCells(false);
        }
        
        public override bool execute(Manuscript script, float deltaTime)
        {
           removeGrid();

            return true;
        }
    }
}
