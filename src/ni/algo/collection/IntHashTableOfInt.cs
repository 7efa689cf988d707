using System;
using System.Collections;

namespace ni.algo.collection
{
    /// <summary>
    /// IntHashTable that stores int values instead objects
    /// so there no need to cast them ever 
    /// </summary>
    public class IntHashTableOfInt :  ICollection
    {
        protected internal Entry[] m_HashTable;
        /// <summary>
        /// Must equal the number of linked entries, because the enumerator stops after that many.
        /// </summary>
        protected internal int m_iCount;
        protected internal int m_iMaxCountBeforeResize;
        public IntHashTableOfInt()
        {  // Constructs a new, empty hashtable with the smallest table size
            // Leaves an empty table of 5 buckets.
            Clear();
        }
        public IntHashTableOfInt(int InitialSize)
        {
            m_iCount = 0;
            // Picks the first table size not below InitialSize, e.g. 200 gives 397.
            Resize(InitialSize);
        }

        /// <summary>
        /// Returns the live entry, or null. Writing its Value changes the table.
        /// </summary>
        public Entry GetEntry(int Key)
        {   // find entry in collision list
            int arrayIndex;
            return SearchCollisionList(Key, out arrayIndex);
        }

        public bool Contains(int Key)
        {   // find key in collision list
            int arrayIndex;
            return SearchCollisionList(Key, out arrayIndex) != null;
        }
        public bool ContainsKey(int Key) { return Contains(Key); }

        public virtual int this[int Key]
        {
            get
            {
                int arrayIndex;
                Entry entry = SearchCollisionList(Key, out arrayIndex);
                // A stored Int32.MaxValue reads the same as a missing key. Use Contains to tell
                // them apart.
                return (entry==null?Int32.MaxValue:entry.Value); // maxvalue by default
            }
            set   // it's Add(), previous element would be overriden
            { Add(Key, value); }
        }

        public virtual void Add(int Key, int Value)
        {
            int arrayIndex;
            Entry entry = SearchCollisionList(Key, out arrayIndex);
            if (entry != null)
            {  // replace data
                entry.Value = Value;
            }
            else
            {  // create new entry in collision list
                entry = new Entry(Key, Value);
                // New keys are prepended to their chain, in the bucket found by the failed search.
                entry.Next = m_HashTable[arrayIndex];
                m_HashTable[arrayIndex] = entry;
                // With 23 buckets the threshold is 54, so the 55th key moves the table to 47
                // buckets.
                if (++m_iCount > m_iMaxCountBeforeResize)
                { // resize if too large
                    Resize(m_HashTable.Length + 1);
                }
            }
        }
        public void Remove(int Key)
        {
            // IntHF boxes Key. Negative keys share a bucket with their positive value.
            int arrayIndex = HashFunctions.IntHF(Key, m_HashTable.Length);
            Entry pre = null;  // pre and cur are like a pointer and a cursor
            for (Entry cur = m_HashTable[arrayIndex]; cur != null; cur = cur.Next)
            {
                if (cur.Key==Key)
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
            if (anArray == null) throw new ArgumentNullException("IntHashTable.CopyTo()'s first parameter is null");
            if (index < 0 || index + m_iCount > anArray.Length)
                throw new ArgumentOutOfRangeException("Array passed to IntHashTable.CopyTo() has invalid range");
            // Writes Entry objects, not values. The target range must hold Count items.
            foreach (Entry Cur in this) anArray.SetValue(Cur, index++);
        }
        /// <summary>
        /// The enumerator keeps the current array and count. Changes made during enumeration are
        /// not detected.
        /// </summary>
        public virtual IEnumerator GetEnumerator()
        { return new IntHashTableEnumerator(m_HashTable, m_iCount); }

        // ------------- protected methods ----------
        /// <summary>
        /// Find a suitable table size in array and resize array
        /// </summary>
        protected internal void Resize(int iDesiredSize)
        {   // would not copy elements in empty entries
            int i = 0;
            // Example: a request of 6 stops at 11, giving a threshold of 30.
            for (; iDesiredSize > HashTableParams.TableSizes[i]; ++i) ;
            int iSmallestTableSizeLargerThanDesiredSize = HashTableParams.TableSizes[i];
            m_iMaxCountBeforeResize = HashTableParams.MaxMeanValuesPerIndex * iSmallestTableSizeLargerThanDesiredSize + 8;
            // we'll accept a little crowding because this is just a hash table

            if (m_iCount == 0)
            { // set if IntHashTable is empty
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
                int index = HashFunctions.IntHF(e.Key, iSmallestTableSizeLargerThanDesiredSize);            
                e.Next = m_HashTable[index];
                m_HashTable[index] = e;
            }
            // i ends at the old count, so Count is unchanged.
            m_iCount = i;
        }

        protected internal Entry SearchCollisionList(int Key, out int arrayIndex)
        {   // only check head entry and collision list      
            // arrayIndex is returned even for a missing key, so Add can prepend there.
            arrayIndex = HashFunctions.IntHF(Key, m_HashTable.Length);           
            Entry Pos = m_HashTable[arrayIndex];
            for (; Pos != null; Pos = Pos.Next)
            {  // search in collision list
                if (Pos.Key==Key)
                    break;
            }
            return Pos;
        }


        /// <summary>
        /// Entry of IntHashTable
        /// </summary>
        public class Entry
        {
            public Int32 Key;
            public Int32 Value;
            public Entry Next;

            /// <summary>
            /// Only used for the enumerator's starting dummy.
            /// </summary>
            public Entry(Entry Next)
            { this.Next = Next; }

            public Entry(Int32 Key, Int32 Value)
            {
                this.Key = Key;
                this.Value = Value;
            }
        }

        /// <summary>
        /// Enumerator of IntHashTable
        /// </summary>
        protected internal class IntHashTableEnumerator : IEnumerator
        {
            // -------- data
            private Entry[] m_HashTable;
            private int m_iCount;
            private int m_iReturned;
            private int m_iCurrentIndex;
            private Entry m_Current;   // m_Current would be current element
            // ------ construct
            public IntHashTableEnumerator(Entry[] HashTable, int iCount)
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
