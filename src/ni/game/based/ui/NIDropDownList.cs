/// <summary>
/// NIDropDownList class.
/// @~russian Класс NIDropDownList.

using ni.ui;
using UnityEngine;

namespace ni.game.based.ui
{
	/// <summary>
	/// Drop-down selector that shows a sliding window of myAllItems on a fixed set of numbered list
	/// buttons. The selection is kept as both an index and a text, and a callback runs on each
	/// pick.
	/// </summary>
	public class NIDropDownList : DisplayObject
	{
		// Delegates.
		public delegate void OnSelectItemDelegate();
		
		/// <summary>
		/// Layout file loaded into the list window in onCreated. It is also written and read by the
		/// serializer.
		/// </summary>
		[SerializeField]
		private string                      myWindowPath;
		private UIWindowBaseObject          myDropdownList = null;
		private text.TextObject             myDropdownText = null;
		private NIScroll                    myDropdownScroll = null;
		private System.Collections.Generic.List<string> myAllItems = null; 
		private int                         mySelectedItemIndex = 0;
		/// <summary>
		/// Index in myAllItems of the item shown on list button 0.
		/// </summary>
		private int                         myFirstVisibleItemIndex;
		private NIButton                    myDropdownButtonUp = null;
		private NIButton                    myDropdownButtonDown = null;
		private NIButton                    myDropdownButton = null;
		private SpriteObject                myDropdownBack1 = null;
		System.Collections.Generic.List<NIButton> myDropdownListButtons = new System.Collections.Generic.List<NIButton>();
		
		private string                      myText = string.Empty;
		private OnSelectItemDelegate        mySelectItemDelegate;
		override protected void onCreated()
		{
			base.onCreated ();
			
			// The list window is created, loaded and attached as a child before the name lookups
			// below.
			myDropdownList = Core.windowManager.createAsControl<UIWindowBaseObject>("dropdownList");
			myDropdownList.loadFromFile(myWindowPath);
			addChild(myDropdownList);
			
			myDropdownText = getChildByName<text.TextObject>("DropdownText");
			
			myDropdownScroll = getChildByName<NIScroll>("DropdownScroll");
			if (myDropdownScroll != null)
			{
				myDropdownScroll.setChangeScrollDelegate ( 
				                                          delegate()
				                                          {
					// Vertical scroll percentage 1 maps to the first page and 0 to the last page.
					// For example, 20 items and 5 buttons at 0.5 give (0.5 * 15) = 7. The result
					// is clamped to the item range and rebuilds the list only when it changes.
					int newScrollPos = (int)((1.0f - myDropdownScroll.getPercentage()) * (myAllItems.Count - myDropdownListButtons.Count));
					if (newScrollPos >= myAllItems.Count)
						newScrollPos = myAllItems.Count - 1;
					if (newScrollPos < 0)
						newScrollPos = 0;
					
					if (myFirstVisibleItemIndex != newScrollPos)
					{
						myFirstVisibleItemIndex = newScrollPos;
						setupDropdownList();
					}
				}
				);
			}
			
			myDropdownButton = getChildByName<NIButton>("DropdownButton");
			if (myDropdownButton != null)
			{
				myDropdownButton.addListener( 
				                             (NIButtonBase btn) =>
				{
					// Acts as a toggle, using whether the list background is active as the open
					// state.
					showList ( !myDropdownBack1.isActiveDeeply());
				}
				);
			}
			
			// Collects buttons DropdownListButton0, 1, 2 and so on until a name is missing. So the
			// button count equals the number of consecutively numbered buttons in the layout.
			while (true)
			{
				NIButton button = getChildByName<NIButton>("DropdownListButton" + myDropdownListButtons.Count);
				if (button == null)
					break;
				
				// A fresh local per loop pass, so each listener keeps its own slot number.
				// Clicking slot i selects item myFirstVisibleItemIndex + i.
				var i = myDropdownListButtons.Count;
				button.addListener( 
				                   (NIButtonBase btn) =>
				{
					mySelectedItemIndex =  myFirstVisibleItemIndex + i;
					myText = myAllItems[mySelectedItemIndex];
					myDropdownText.setTextAsIs(myText); 
					showList(false);
					myDropdownButton.setEnabled(true);
					
					if (mySelectItemDelegate != null)
						mySelectItemDelegate();
				}
				);
				
				myDropdownListButtons.Add(button);
			}
			
			myDropdownButtonDown = getChildByName<NIButton>("DropdownButtonDown");
			if (myDropdownButtonDown != null)
			{
				myDropdownButtonDown.addListener( 
				                                 (NIButtonBase btn) =>
				{
					// Stops at Count - buttons, so the last page always fills every button when
					// there are enough items.
					if (myFirstVisibleItemIndex < myAllItems.Count - myDropdownListButtons.Count)
					{
						++ myFirstVisibleItemIndex;
						setupDropdownList();
					}
				}
				);				
			}
			
			myDropdownButtonUp = getChildByName<NIButton>("DropdownButtonUp");
			if (myDropdownButtonUp != null)
			{
				myDropdownButtonUp.addListener( 
				                               (NIButtonBase btn) =>
				{
					if (myFirstVisibleItemIndex > 0)
					{
						-- myFirstVisibleItemIndex;
						setupDropdownList();
					}
				}
				);
				
			}
			
			myDropdownBack1 = getChildByName<SpriteObject>("DropdownBack1");
			// showList needs myDropdownBack1, so the background is looked up before the list is
			// hidden.
			showList( false );
		}
		
		/// @~russian Возвращает значение myText.
		/// @~english Returns value of myText.
		public string getText()
		{
			return myText; 
		}
		
		/// @~russian Возвращает индекс выбранного элемента.
		/// @~english Returns selected item's index.
		public int getSelectedItemIndex()
		{
			return mySelectedItemIndex; 
		}
		
		/// @~russian Инициализирует объект.
		/// @~english Initializes object.
		public void initialize(string[] allItems)
		{
			// The array is copied into a new list. The list overload below keeps the caller's list
			// itself.
			initialize(new System.Collections.Generic.List<string>(allItems));
		}
		
		/// @~russian Инициализирует объект.
		/// @~english Initializes object.
		public void initialize(System.Collections.Generic.List<string> allItems)
		{
			// At least one item is required because item 0 is read right after. The scroll
			// position and the selection both restart at the top.
			myAllItems = allItems;
			myFirstVisibleItemIndex = 0;
			mySelectedItemIndex = 0;
			
			setupDropdownList();
			
			myText = myAllItems[mySelectedItemIndex];
			myDropdownText.setTextAsIs(myText);
		}

		/// @~russian Устанавливает объект для работы с выбранными элементами списка.
		/// @~english Sets object for work with selected items of list.
		public void setOnSelectItemDelegate(OnSelectItemDelegate selectItemDelegate)
		{
			mySelectItemDelegate = selectItemDelegate;
		}
		
		/// @~russian Управляет видимостью списка. Вызывается из кода и из нажатия на кнопку.
		/// @~english Controls the visibility of the list . Called from the code and pressing the button .
		public void showList(bool isVisible)
		{
			if (myDropdownBack1 != null)
			{
				if (isVisible)
				{
					myDropdownBack1.setActive(true);
					myFirstVisibleItemIndex = 0;
					setupDropdownList();
				}
				else
				{
					myDropdownBack1.setActive(false);
				}
			}
		}
		
		public override void serialize(serialization.JsonSerializer serializer)
		{
			base.serialize(serializer);
			serializer.add("windowPath", myWindowPath);
		}
		
		protected override void _unSerializeImpl(serialization.JsonSerializer serializer, bool callOnCreate)
		{
			// The base is called with false so that onCreated runs only after myWindowPath is
			// read, because onCreated loads from that path.
			base._unSerializeImpl(serializer, false);
			
			myWindowPath = serializer.getString("windowPath", string.Empty);
			if (callOnCreate)
				onCreated();
		}
		
	    /// <summary>
	    /// Slot i shows item myFirstVisibleItemIndex + i, and slots past the end are hidden. The
	    /// slot holding the current selection is disabled. For example, 7 items, first index 3 and
	    /// selection 5 hide slots 4 and up and disable slot 2.
	    /// </summary>
	    private void setupDropdownList()
	    {
			for (var i=0; i<myDropdownListButtons.Count; ++i)
			{
				if (i == mySelectedItemIndex - myFirstVisibleItemIndex)
					myDropdownListButtons[i].setEnabled(false);
				else
					myDropdownListButtons[i].setEnabled(true);
				
				if (myFirstVisibleItemIndex + i >= myAllItems.Count)
				{
					myDropdownListButtons[i].setActive(false);
				}
				else
				{
					myDropdownListButtons[i].setTextAsIs("DropdownListText" + i, myAllItems[myFirstVisibleItemIndex + i]);
					myDropdownListButtons[i].setActive(true);
				}
			}
		}
	}
}
