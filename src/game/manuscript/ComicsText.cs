/*
 * Script command that shows a comic caption balloon with a skip hint. It reuses the "SkipText" and
 * "ComicsTextBalloon" objects when found in the scene and otherwise loads them as window controls.
 * It then places the hint near the top-left and the balloon near the bottom of the screen. The
 * first argument is a locale key for the text and the second a suffix of the font style name;
 * returning true finishes the command in one call.
 */
using ni;
using ni.game.based;
using ni.game.based.text;
using ni.manuscript;
using ni.manuscript.expressions;
using ni.ui;
using ni.utils.camera;
using ni.utils.math;
using UnityEngine;

namespace game.manuscript
{
	public class ComicsText : BinaryFunctionExpression
	{
		public ComicsText() : base("comicsText")
		{}

		public override IManuscriptExpression create()
		{
			return new ComicsText();
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
			Transform skipTextTransform = BaseObject.findChildByNameDeep(null, "SkipText");
			TextObject skipText;
			if (skipTextTransform != null)
			{
				skipText = skipTextTransform.GetComponent<TextObject>();
			}
			else
			{
				skipText = Core.windowManager.loadWindowControl<TextObject>("Data/Windows/ComicsSkipText");
			}

			skipText.setTextColor(Color.white);
			Vector3 rightTop = CameraUtils.getRightTopPoint();
			// x and y are truncated to two decimals, then scaled by 0.9 and 0.92, pulling the hint
			// toward the origin.
			skipText.gameObject.transform.localPosition = new Vector3(
				NIMathUtils.truncate2digits(CameraUtils.getMinX() + skipText.getWindowWidth() / 2) * 0.9f,
				NIMathUtils.truncate2digits(rightTop.y - skipText.getWindowHeight() / 2) * 0.92f,
				skipText.gameObject.transform.localPosition.z);

			Transform textTransform = BaseObject.findChildByNameDeep(null, "ComicsTextBalloon");
			Multiline multiline;
			if (textTransform != null)
			{
				multiline = textTransform.GetComponent<Multiline>();
			}
			else
			{
				multiline = Core.windowManager.loadWindowControl<Multiline>("Data/Windows/ComicsTextBalloon");
			}
			TextObject t = multiline.getChildByName<TextObject>("TextObject");
			t.myFitToWidth = 1400;
			string text = script.getVar(myVar1).getValue();
			// Empty text is set as-is, skipping the locale lookup.
			if (string.IsNullOrEmpty(text))
			{
				t.setText(text, string.Empty);
			}
			else
			{
				t.setText(Core.locale.get(text), string.Empty);
			}
			t.setFontStyle("ComicsText" + script.getVar(myVar2).getValue());
			Bounds b = t.getBounds();
			float newWidth = b.size.x;
			// The balloon's middle part never shrinks below 14 by 1.5 units, so short captions
			// still get a full-size balloon.
			if (newWidth < 14)
			{
				newWidth = 14;
			}
			float newHeight = b.size.y;
			if (newHeight < 1.5f)
			{
				newHeight = 1.5f;
			}
			multiline.setPartWidth(2, newWidth);
			multiline.setPartHeight(2, newHeight);
			multiline.applyModifications();

			Vector3 screenBottomLeft = Camera.main.ScreenToWorldPoint(Vector3.zero);

			// Places the balloon at x = -width / 2, one balloon height above the screen's bottom
			// edge, at z -1.1.
			multiline.transform.localPosition = new Vector3(
				-multiline.getWindowWidth() / 2,
				screenBottomLeft.y + multiline.getWindowHeight(),
				-1.1f
			);
			return true;
		}
	}
}
