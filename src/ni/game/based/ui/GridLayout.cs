/// <summary>
/// GridLayout class.
/// @~russian Класс GridLayout.

using System;
using System.Collections.Generic;
using ni.ui;
using UnityEngine;
using Object = System.Object;

namespace ni.game.based.ui
{
	/// <summary>
	/// Lays out views built from one template in a grid of myColumnCount columns, but creates views
	/// only for the rows that fit in the bounds plus one spare buffer row. As the content scrolls,
	/// it moves whole rows between the visible set and the buffer. It calls
	/// myOnProvideView(dataIndex, view) to fill a view whenever a row takes a new data row.
	/// </summary>
	public class GridLayout : BaseObject, IGridLayout,  IWindowControl
	{
		/// <summary>
		/// One horizontal row of item views. Its id is the data row it currently shows, so the view
		/// in column i stands for data index id * columnCount + i and sits at y = id * (height +
		/// rowGap).
		/// </summary>
		public class GridRow
		{
			/// <summary>
			/// Data row shown by this row. The buffer row starts at -1, which maps every one of its
			/// views to a negative data index.
			/// </summary>
			private int myRowId;

			private uint myColumnCount;

			private float myColumnGap;

			private float myRowGap;

		    private List<IWindowControl> myItems = new List<IWindowControl>();

			private OnProvideViewDelegate myOnProvideView;

			private GridLayout myGridLayout;

			public GridRow(int rowId, uint columnCount, float columnGap, float rowGap, OnProvideViewDelegate onProvideView, GridLayout gridLayout)
			{
				myGridLayout = gridLayout;
				myOnProvideView = onProvideView;
				myRowId         = rowId;
				myColumnCount   = columnCount;
				myColumnGap     = columnGap;
				myRowGap        = rowGap;
			}

			/// <summary>
			/// The row is repositioned every time, but its views are refilled and re-activated only
			/// when the id really changed. This avoids calling the provider again for data the row
			/// already shows.
			/// </summary>
			public void setId(int rowId)
			{
				int oldRowId = myRowId;
				myRowId = rowId;

				setPositions(!(oldRowId == rowId));
			}

			/// <summary>
			/// Scans only as many views as the row holds, up to the column count. For example, id 2
			/// with 3 columns answers for data indices 6, 7 and 8, and returns null for any other
			/// index.
			/// </summary>
			public IWindowControl getVisibleItemView(int index)
			{
				for (uint i = 0; i < myColumnCount && i < myItems.Count; ++i)
				{
					int itemIndex = (int)(myRowId * myColumnCount + i);
					if (index == itemIndex)
						return myItems[(int)i];
				}
				return null;
			}

			public void addItem(IWindowControl item)
			{
				myItems.Add(item);
			}

			/// <summary>
			/// Places view i at x = i * (width + columnGap) and y = id * (height + rowGap). For
			/// example, id 2 with height 40 and gap 5 gives y = 90. Each view's own size is used,
			/// so views are assumed to share the template's size.
			/// </summary>
			public void setPositions(bool callUpdateDelegates)
			{
				for (uint i = 0; i < myColumnCount && i < myItems.Count; ++i)
				{
					IWindowControl item = myItems[(int) i];
					item.setWindowX((float)i * (item.getWindowWidth()  + myColumnGap));
					item.setWindowY(myRowId        * (item.getWindowHeight() + myRowGap));

					if (callUpdateDelegates)
					{
						// The int times uint product is computed as long, so an id of -1 with 3
						// columns gives -3 here, not a wrapped unsigned value. That negative
						// result falls into the else branch.
						int dataId = (int)(myRowId * myColumnCount + i);
						// Views whose index lies before the data or past myItemsCount are
						// deactivated instead of filled. This covers the empty tail of the last
						// partial row and the initial buffer row.
						if (dataId > -1 && dataId < myGridLayout.myItemsCount)
						{
							myOnProvideView(dataId, item);
							item.getBaseObject().setActive(true);
						}
						else
						{
							item.getBaseObject().setActive(false);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Must be nonzero before setup, which divides the item count by it.
		/// </summary>
		private uint                           myColumnCount = 1;
		private uint                           myRowCount = 1;
		private float                          myColumnGap;
		private float                          myRowGap;
		/// <summary>
		/// Total number of data entries. Every data index handed to the provider is below this.
		/// </summary>
		private uint                           myItemsCount = 0;

		/// <summary>
		/// Dictionary where key is a id of a row, a value is instance of GridRow.
		/// </summary>
		private Dictionary<int, GridRow>       myRows = new Dictionary<int, GridRow>();
		/// <summary>
		/// List of windows which hold references to visible data.
		/// </summary>
		private List<IWindowControl>           myItems = new List<IWindowControl>();
		/// <summary>
		/// Index of the first visible element.
		/// </summary>
		private int                            myTopIndex = -1;
		/// <summary>
		/// The row which is not visible and which is used as alternate views for visible data.
		/// </summary>
		private GridRow                        myBufferRow;
		/// <summary>
		/// Template path that addItem loads for every view. Set it through setGridItemTemplate
		/// before setup.
		/// </summary>
		private string                         GRID_ITEM = string.Empty;
		
		/// <summary>
		/// Row pitch (view height plus row gap), measured in setup from the first view and used by
		/// changePosition to turn a scroll offset into a row id.
		/// </summary>
		private float                          myItemHeight = 0.0f;
		private float                          myBoundsWidth = 0.0f;
		private float                          myBoundsHeight = 0.0f;
		private uint                           myVisibleColumns = 0;
		private uint                           myVisibleRows = 0;

		private OnProvideViewDelegate myOnProvideView;
		
		private NIScroll                       myScrollControl;

		public GridLayout() { }
		
		override protected void onCreated()
		{
			base.onCreated();
			registerForUpdates();
		}

		public uint getVisibleRows()
		{
			return myVisibleRows;
		}

		public uint getRowCount()
		{
			return myRowCount;
		}

		public void setBounds(float width, float height)
		{
			myBoundsWidth = width;
			myBoundsHeight = height;
		}

		/// <summary>
		/// Clears all row and view bookkeeping and destroys every child transform, walking from the
		/// last child index down to zero.
		/// </summary>
		public void resetContent()
		{
			myRows = new Dictionary<int, GridRow>();
			myItems = new List<IWindowControl>();

			myBufferRow = null;
			myTopIndex = -1;
			myItemsCount = 0;

			for (int i = transform.childCount-1; i >= 0; i--) {
				var tr = transform.GetChild(i);
				
				destroy(tr.gameObject);
			}
		}

		/// <summary>
		/// The new total is the current count plus count, taken before resetContent zeroes
		/// myItemsCount, so calling setup again adds to the earlier total. One view is created
		/// first so its size can be measured before any other geometry is computed.
		/// </summary>
		public void setup(uint count, OnProvideViewDelegate onProvideView)
		{
			myOnProvideView = onProvideView;
			uint totalCount = myItemsCount + count;
			if (myRows.Count > 0)
				resetContent();
			myItemsCount = totalCount;

			IWindowControl item = addItem();

			// Ceiling division. For example, 10 items in 3 columns give 3 full rows plus one
			// partial row, so 4 rows.
			myRowCount = myItemsCount / myColumnCount;
			if (myItemsCount % myColumnCount != 0)
				++myRowCount;
			
			myRows.Add(0, new GridRow(0, myColumnCount, myColumnGap, myRowGap, myOnProvideView, this));
			myRows[0].addItem(item);
			
			myItemHeight = item.getWindowHeight()
			               +myRowGap;
			
			// Total height is rows times pitch, minus the gap after the last row. With height 40
			// and gap 5, 4 rows give 4 * 45 - 5 = 175.
			float curHeight = myRowCount * myItemHeight;
			if (myRowCount > 0)
				curHeight -= myRowGap;
			setWindowHeight(curHeight);
			
			myVisibleColumns = (uint)(myBoundsWidth / (item.getWindowWidth() + myColumnGap));
			// One extra row is added because a partly scrolled view can show part of one more row.
			// Bounds of 100 with a pitch of 45 give 2 + 1 = 3 rows.
			myVisibleRows = (uint)(myBoundsHeight / myItemHeight) + 1;
			
			
			// generate rows
			for (uint i = 1; i < myVisibleRows; ++i)
				myRows.Add((int) i, new GridRow((int) i, myColumnCount, myColumnGap, myRowGap, myOnProvideView, this));
			
			// Whatever fits in the bounds width, every row is filled to the full column count.
			if (myVisibleColumns != myColumnCount)
				myVisibleColumns = myColumnCount;

			// generate visible elements
			uint visibleItems = myVisibleColumns * myVisibleRows;
			// A buffer row is created only when the visible slots do not exceed the data. For
			// example, 3 rows of 3 slots against 10 items gives 9 slots, so a buffer is needed.
			// With 12 items or fewer than 9, the visible count is cut to the item count and no
			// buffer is made.
			if (visibleItems > myItemsCount)
			{
				// no buffer is needed, because we have all items visible
				visibleItems = myItemsCount;
			}
			else
			{
				// create buffer row which will be used for another data
				myBufferRow = new GridRow(-1, myColumnCount, myColumnGap, myRowGap, myOnProvideView, this);
			}
			
			// Starts at 1 because view 0 was already created and placed in row 0. Integer division
			// assigns views to rows in reading order.
			for (uint i = 1; i < visibleItems; ++i)
			{
				item = addItem();
				uint rowNumber = i / myColumnCount;
				
				myRows[(int) rowNumber].addItem(item);
			}
			
			// generate buffer row
			if (myBufferRow != null)
			{
				for (uint i = 0; i < myColumnCount; ++i)
				{
					item = addItem();
					myBufferRow.addItem(item);
				}
				myBufferRow.setPositions(true);
			}
			
			// Reads keys 0 through Count - 1, which right after setup are exactly the keys of the
			// rows just created.
			for (int i = 0; i < myRows.Count; ++i)
			{
				GridRow row = myRows[i];
				row.setPositions(true);
			}
			
			if (myScrollControl != null)
			{
				// When every row already fits, the wheel is turned off. Dragging stays enabled
				// only if the content is still taller than the bounds.
				if (getRowCount() <= getVisibleRows())
				{
					myScrollControl.IsWheelEnabled = false;
					myScrollControl.setEnabled(getWindowHeight() > myBoundsHeight);
				}
				else
				{
					myScrollControl.IsWheelEnabled = true;
				}
			}
		}
		
		public void setWheelEnabled(bool isWheelEnabled)
		{
			// Both wheel accessors expect setScrollControl to have been called first.
			myScrollControl.IsWheelEnabled = isWheelEnabled;
		}

		public bool getWheelEnabled()
		{
			return myScrollControl.IsWheelEnabled;
		}

		/// <summary>
		/// Every view is created here. It is loaded from the template, recorded in myItems, moved
		/// with all its children onto the SlideArea layer, and attached as a window child of the
		/// grid.
		/// </summary>
		private BaseObject addItem()
		{
			BaseObject bobj = Core.windowManager.loadWindowControl<BaseObject>(getGridItemTemplate());
			myItems.Add(bobj);
			bobj.transform.setLayerDeep(LayerMask.NameToLayer("SlideArea"));
			addWindowChild(bobj);
			return bobj;
		}

		/// <summary>
		/// Gets data by granted index. Because only visible elements in depths of grid, 
		/// method returns null if the index belongs to non-visible element.
		/// </summary>
		/// <returns>The data.</returns>
		/// <param name="index">Index of element. Mustn't be negative or be greater or equal that count of all data.</param>
		public IWindowControl getVisibleItemView(int index)
		{
			if (index < 0 || index >= myItemsCount)
				throw new ArgumentOutOfRangeException("index");

			// The buffer row is searched first, then the visible rows. The result is null when no
			// current view shows the index.
			IWindowControl result = null;
			if (myBufferRow != null)
			{
				result = myBufferRow.getVisibleItemView(index);
			}

			if (result == null)
			{
				foreach (GridRow row in myRows.Values)
				{
					result = row.getVisibleItemView(index);
					if (result != null)
						break;
				}
			}
			
			return result;
		}

		public string getGridItemTemplate()
		{
			return GRID_ITEM;
		}
		
		public void setGridItemTemplate(string templatePath)
		{
			GRID_ITEM = templatePath;
		}

		/// <summary>
		/// Call before setup. The rows value is later replaced by the count setup computes.
		/// </summary>
		public void setParameters(uint columns, uint rows, float columnGap, float rowGap)
		{
			myColumnCount = columns;
			myRowCount = rows;
			myColumnGap = columnGap;
			myRowGap = rowGap;
		}

		/// <summary>
		/// Recycles rows only when a buffer exists. The scroll offset -windowY is turned into the
		/// new top row, with -1 when the grid has not scrolled past its start. For example, windowY
		/// -100 with a pitch of 45 gives row 2.
		/// </summary>
		public void changePosition()
		{
			if (myBufferRow != null)
			{
				float yPos = -getWindowY();
				int newTopIndex = -1;
				if (yPos > 0)
					newTopIndex = (int)(yPos / myItemHeight);

				int offset = myTopIndex - newTopIndex;
				if (offset == 0)
					return;
				
				// Scrolled one row down. The row that left the top (key newTopIndex) becomes the
				// buffer with id newTopIndex. The old buffer moves to the new bottom key
				// newTopIndex + Count and loads that row's data through setId.
				if (offset == -1)
				{
					GridRow oldBuffer = myBufferRow;
					int bufferOldId = myTopIndex + myRows.Count + 1;

					myBufferRow = myRows[newTopIndex];
					myRows.Remove(newTopIndex);
					myRows.Add(bufferOldId, oldBuffer);
					oldBuffer.setId(bufferOldId);
				}
				else if (offset == 1)
				{
					GridRow oldBuffer = myBufferRow;
					int bufferOldId = myTopIndex - 1;

					myBufferRow = myRows[myTopIndex + myRows.Count];
					myBufferRow.setId(bufferOldId);

					myRows.Remove(myTopIndex + myRows.Count);
					myRows.Add(myTopIndex, oldBuffer);
				}
				else
				{
					// Jumps of more than one row renumber every visible row consecutively from
					// newTopIndex + 1, in the dictionary's enumeration order, and refill them. The
					// buffer is then set to newTopIndex.
					Dictionary<int, GridRow> newRows = new Dictionary<int, GridRow>();
					myTopIndex = newTopIndex;
					int currentRowId = newTopIndex + 1;
					foreach (GridRow row in myRows.Values)
					{
						newRows.Add(currentRowId, row);
						row.setId(currentRowId);
						++currentRowId;
					}

					myBufferRow.setId(myTopIndex);

					myRows = newRows;
				}

				myTopIndex = newTopIndex;
			}
		}

		/// <summary>
		/// Only defers to the base class, adding nothing of its own.
		/// </summary>
		override protected void onApplyModifications()
		{
			base.onApplyModifications();
		}
		
		/// <summary>
		/// Kept empty. The updates registered in onCreated do no work here.
		/// </summary>
		protected override void onUpdateEvent()
		{
		}

		/// <summary>
		/// Stored for setup, which sets wheel and drag state from it, and for the wheel accessors.
		/// </summary>
		public void setScrollControl(NIScroll scrollControl)
		{
			myScrollControl = scrollControl;
		}
	}
}
