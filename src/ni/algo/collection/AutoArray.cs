/*
 * Keeps items in a backing array whose length is the capacity, while a separate count marks how
 * many leading slots are in use. Appending grows the array by about half when it is full, and set
 * past the capacity grows it to twice the index. Removals move the last item into the freed slot,
 * so order is not kept, and insert likewise moves the displaced item to the end. Lookups call the
 * given item's Equals over the used slots only.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ni.algo.collection
{
    public class AutoArray<ItemType>
    {
        ItemType[] myData;
        /// <summary>
        /// Counts the leading slots in use; slots from here up to the capacity hold default values.
        /// </summary>
        int mySize;

        public AutoArray(int capacity = 8)
        {
            myData = new ItemType[capacity];
        }

        public void sort(IComparer<ItemType> comparer)
        {
            // Sorts only the used slots, so the default values in the unused tail take no part.
            Array.Sort(myData, 0, mySize, comparer);
        }
		
		public ItemType[ ] getData ()
		{
			// Returns the backing array itself, whose length is the capacity rather than the size.
			return myData;
		}
		protected void setData ( ItemType [ ] newData )
		{
			myData = newData;
			// Size becomes the full length of the given array, so every slot counts as in use.
			mySize = newData.Length;
		}

        public virtual ItemType removeByIndex(int index)
        {
            ItemType old = myData[index];
            // Moves the last item into the hole: removing index 1 from [a,b,c] leaves [a,c].
            myData[index] = myData[--mySize];
            // Resets the vacated last slot to the default value.
            myData[mySize] = default(ItemType);
            return old;
        }
        public virtual bool removeByValue(ItemType item)
        {
            for (int i = 0; i < mySize; i++)
            {
                ItemType curr = myData[i];
                if (item.Equals(curr))
                {
                    myData[i] = myData[--mySize];
                    myData[mySize] = default(ItemType);
                    return true;
                }
            }
            return false;
        }

        public bool contains(ItemType item)
        {
            for (int i = 0; i < mySize; i++)
            {
                if (item.Equals(myData[i])) return true;
            }
            return false;
        }
        public int indexOf(ItemType item)
        {
            for (int i = 0; i < mySize; i++)
            {
                if (item.Equals(myData[i])) return i;
            }
            return -1;
        }

        public ItemType get(int index)
        {
            return myData[index];
        }
        public int size()
        {
            return mySize;
        }

        /// <summary>
        /// Capacity might differ from size.  Capacity is the length of the underlying array
        /// </summary>
        public int getCapacity()
        {
            return myData.Length;
        }

        public bool isIndexWithinBounds(int index)
        {
            // Compares against capacity, not size, and does not check for negative indexes.
            return index < getCapacity();
        }

        public bool isEmpty()
        {
            return mySize == 0;
        }
        public ItemType this[int i]
        {
            get { return myData[i]; }
            set { set(i, value); }
        }

        public virtual void insert(int index, ItemType item)
        {
            if (mySize == myData.Length)
            {
                grow();
            }
            // Moves the item at index to the end and puts the new one in its place: inserting x at
            // 1 into [a,b,c] gives [a,x,c,b].
            myData[mySize++] = myData[index];
            myData[index] = item;
        }
        public void add(ItemType item)
        {
            if (mySize == myData.Length)
            {
                grow();
            }
            myData[mySize++] = item;
        }
        public virtual void set(int index, ItemType item)
        {
            if (index >= myData.Length)
            {
                // Grows to twice the index, so set(10, v) on capacity 8 gives capacity 20.
                grow(index << 1);
            }
            // Size grows to index + 1 when index is past the end; a smaller index leaves size
            // as it is.
            mySize = Math.Max(mySize, index + 1);
            myData[index] = item;
        }

        public virtual void clear()
        {
            for (int i = 0; i < mySize; i++)
                myData[i] = default(ItemType);
            mySize = 0;
        }

        void grow()
        {
            // Capacity 8 becomes 13, then 20; the +1 lets a capacity of 0 or 1 still grow.
            int newCapacity = myData.Length * 3 / 2 + 1;
            grow(newCapacity);
        }

        void grow(int newCapacity)
        {
            ItemType[] temp = myData;
            myData = new ItemType[newCapacity];
            // Copies every old slot, used or not, to the start of the new array.
            Array.Copy(temp, 0, myData, 0, temp.Length);
        }

    }
}
