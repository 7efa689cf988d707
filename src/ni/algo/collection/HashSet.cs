using System;
using System.Collections;
using System.Collections.Generic;

namespace ni.algo.collection
{
    /// <summary>
    /// HashSet - does not allow duplicate values
    /// if try to add duplicate flags, second is ignored
    /// </summary>
    public class HashSet : ICollection
    {
        // -------- protected data
        protected internal HashSet.Entry[] m_HashTable;
        /// <summary>
        /// Must equal the number of linked entries, because the enumerator stops after that many.
        /// </summary>
        protected internal int m_iCount;
        protected internal int m_iMaxCountBeforeResize;


        public HashSet()
        {  // Constructs a new, empty hashtable with the smallest table size
            // Leaves an empty table of 5 buckets.
            Clear();
        }
        public HashSet(int InitialSize)
        {
            m_iCount = 0;
            // Picks the first table size not below InitialSize, e.g. 100 gives 101.
            Resize(InitialSize);
        }



        /// <summary>
        /// Key must be non-null, since GetHashCode is called on it.
        /// </summary>
        public bool Contains(Object Key)
        {   // find key in collision list
            int arrayIndex;
            return SearchCollisionList(Key, out arrayIndex) != null;
        }
        public virtual void Add(Object Key)
        {
            int arrayIndex;
            Entry entry = SearchCollisionList(Key, out arrayIndex);
            if (entry == null)
            {  // there is no duplicates
                entry = new Entry(Key);
                // New keys are prepended to their chain, in the bucket found by the failed search.
                entry.Next = m_HashTable[arrayIndex];
                m_HashTable[arrayIndex] = entry;
                // With 11 buckets the threshold is 30, so the 31st key moves the table to 23
                // buckets.
                if (++m_iCount > m_iMaxCountBeforeResize)
                { // resize if too large
                    Resize(m_HashTable.Length + 1);
                }
            }
        }   // it does nothing if element exists
        public void Remove(Object Key)
        {
            // Must match the bucket formula in SearchCollisionList and Resize, or keys would not
            // be found.
            int arrayIndex = Key.GetHashCode() % m_HashTable.Length;
            if (arrayIndex < 0) arrayIndex = -arrayIndex;
            Entry pre = null;  // pre and cur are like a pointer and a cursor
            for (Entry cur = m_HashTable[arrayIndex]; cur != null; cur = cur.Next)
            {
                if (Key.Equals(cur.Key))
                {
                    if (pre != null) pre.Next = cur.Next;  // remove other entrys
                    else m_HashTable[arrayIndex] = cur.Next; // remove the first entry

                    // Removing the last key shrinks the table back to 5 buckets.
                    if (--m_iCount == 0) Resize(0);  // this hash table is no longer used
                    break;
                }
                pre = cur;
            }
        }
        public void Clear()
        { // clear all entries in HashTable
            m_iCount = 0;
            // Dropping the old array forces a new 5-bucket array, so no old chains remain.
            m_HashTable = null;
            Resize(0);  // initialize m_HashTable
        }

        // ------------- ICollection holders -------------
        public int Count
        { get { return m_iCount; } }
        public bool IsSynchronized
        { get { return false; } }
        public object SyncRoot
        { get { return this; } }
        public void CopyTo(Array anArray, int index)
        {
            if (anArray == null) throw new ArgumentNullException("HashMap.CopyTo()'s first parameter is null");
            if (index < 0 || index + m_iCount > anArray.Length)
                throw new ArgumentOutOfRangeException("Array passed to HashMap.CopyTo() has invalid range");
            // Writes Entry objects, not keys. The target range must hold Count items.
            foreach (Entry Cur in this) anArray.SetValue(Cur, index++);
        }
        /// <summary>
        /// The enumerator keeps the current array and count. Changes made during enumeration are
        /// not detected.
        /// </summary>
        public virtual IEnumerator GetEnumerator()
        { return new HashSetEnumerator(m_HashTable, m_iCount); }

        // ------------- protected methods ----------
        /// <summary>
        /// Find a suitable table size in array and resize array
        /// </summary>
        protected internal void Resize(int iDesiredSize)
        {   // would not copy elements in empty entries
            int i = 0;
            // Example: a request of 48 stops at 101, giving a threshold of 210.
            for (; iDesiredSize > HashTableParams.TableSizes[i]; ++i) ;
            int iSmallestTableSizeLargerThanDesiredSize = HashTableParams.TableSizes[i];
            m_iMaxCountBeforeResize = HashTableParams.MaxMeanValuesPerIndex * iSmallestTableSizeLargerThanDesiredSize + 8;
            // we'll accept a little crowding because _this is just a hash table

            if (m_iCount == 0)
            { // set if HashSet is empty
                // Already empty and already the right size, so the array is kept.
                if (m_HashTable != null && m_HashTable.Length == iSmallestTableSizeLargerThanDesiredSize)
                    return;  // not necessary to assign a new array
                m_HashTable = new Entry[iSmallestTableSizeLargerThanDesiredSize];
                return;
            }

            // Entries are copied out first because relinking Next would break the enumerator's
            // chain walk.
            Entry[] OldData = new Entry[m_iCount];
            CopyTo(OldData, 0);    // simply copy all elements
            // hash the old data
            m_HashTable = new Entry[iSmallestTableSizeLargerThanDesiredSize];
            for (i = 0; i < m_iCount; ++i)
            {
                Entry e = OldData[i];
                int index = e.Key.GetHashCode() % iSmallestTableSizeLargerThanDesiredSize;
                if (index < 0) index = -index;
                e.Next = m_HashTable[index];
                m_HashTable[index] = e;
            }
            // i ends at the old count, so Count is unchanged.
            m_iCount = i;
        }

        protected internal HashSet.Entry SearchCollisionList(object Key, out int arrayIndex)
        {   // only check head entry and collision list      
            // arrayIndex is returned even for a missing key, so Add can prepend there.
            arrayIndex = Key.GetHashCode() % m_HashTable.Length;
            if (arrayIndex < 0) arrayIndex = -arrayIndex;

            Entry pos = m_HashTable[arrayIndex];
            for (; pos != null; pos = pos.Next)
            {  // search in collision list
                if (Key.Equals(pos.Key))
                    break;
            }
            return pos;
        }


        // ------------- public class Entry -------------
        public class Entry
        {
            public Object Key;
            public Entry Next;

            /// <summary>
            /// Only used for the enumerator's starting dummy.
            /// </summary>
            public Entry(Entry Next)
            { this.Next = Next; }

            public Entry(Object Key)
            {
                this.Key = Key;
            }
        }

        protected internal class HashSetEnumerator : IEnumerator
        {
            // -------- data
            private Entry[] m_HashTable;
            private int m_iCount;
            private int m_iReturned;
            private int m_iCurrentIndex;
            private Entry m_Current;   // m_Current would be current element
            // ------ construct
            public HashSetEnumerator(Entry[] HashTable, int iCount)
            {
                m_HashTable = HashTable;
                m_iCount = iCount;
                Reset();
            }
            // --------- IEnumerator
            public object Current
            { get { return m_Current; } }
            public virtual bool MoveNext()
            {  // this implementation initializes m_Current to a dummy entry, so fetch forward first, then return current value
                // Stops after Count entries. While Count matches the linked entries, the scan ends
                // at the last filled bucket.
                if (m_iReturned == m_iCount) return false;
                m_Current = m_Current.Next;
                while (m_Current == null)
                    m_Current = m_HashTable[++m_iCurrentIndex];
                m_iReturned++;
                return true;
            }
            public void Reset()
            {
                m_iReturned = 0;
                m_iCurrentIndex = 0;
                m_Current = new Entry(m_HashTable[0]);  // to make current differ from first fetched element
            }
        }
    }





}
