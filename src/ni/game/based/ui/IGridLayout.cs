using ni.ui;

namespace ni.game.based.ui
{
	public delegate void OnProvideViewDelegate(int index, IWindowControl control);

	/// <summary>
	/// setup takes an item count, and onProvideView receives each index with the control to fill.
	/// </summary>
	public interface IGridLayout : IWindowControl
	{
		void setParameters(uint columns, uint rows, float columnGap, float rowGap);

		string getGridItemTemplate();

		void setGridItemTemplate(string templatePath);

		void setup(uint count, OnProvideViewDelegate onProvideView);

		IWindowControl getVisibleItemView(int index);
	}
}
