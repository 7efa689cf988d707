/*
 * Registers the city-builder's eight script expressions with Manuscript. The static flag makes
 * repeat calls to init return at once, so each factory is added only once.
 */
using game.manuscript.expressions.functions;
using ni.manuscript;

namespace game.manuscript
{
	public static class CitybuilderManuscriptExtension
	{
		private static bool inited = false;
		public static void init()
		{
			if (inited)
			{
				return;
			}
			inited = true;
			Manuscript.addFactoryClass(new GetFirstNotPassedLevelNum());
			Manuscript.addFactoryClass(new FindBuildingExpression());
			Manuscript.addFactoryClass(new GetFoundAmuletsCount());
			Manuscript.addFactoryClass(new OpenGodBox());
			Manuscript.addFactoryClass(new ComicsText());
			Manuscript.addFactoryClass(new HideAllPopups());
			Manuscript.addFactoryClass(new AddLevelGridToTutorial());
			Manuscript.addFactoryClass(new RemoveLevelGridFromTutorial());
		}
	}
}
