using System;
using System.Collections;

namespace ni.algo.collection
{
    /// <summary>
    /// IntHashTable class which resizes automatically in a given range
    /// </summary>
    public class IntHashTable :  ICollection
    {
        protected internal Entry[] m_HashTable;
        /// <summary>
        /// Must equal the number of linked entries, because the enumerator stops after that many.
        /// </summary>
        protected internal int m_iCount;
        protected internal int m_iMaxCountBeforeResize;
        public IntHashTable()
        {  // Constructs a new, empty hashtable with the smallest table size
            // Leaves an empty table of 5 buckets.
            Clear();
        }
        public IntHashTable(int InitialSize)
        {
            m_iCount = 0;
            // Picks the first table size not below InitialSize, e.g. 30 gives 47.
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

        /// <summary>
        /// Returns the stored object as is. The weak subclass uses this to reach its WeakReference.
        /// </summary>
        protected object getByKey(int Key)
        {
            int arrayIndex;
            Entry entry = SearchCollisionList(Key, out arrayIndex);
            return (entry == null ? null : entry.Value);
        }
        
        public virtual object this[int Key]
        {
            get
            {
                int arrayIndex;
                Entry entry = SearchCollisionList(Key, out arrayIndex);
                // A missing key and a stored null both read as null. Use Contains to tell them
                // apart.
                return (entry==null?null:entry.Value);
            }
            set   // it's Add(), previous element would be overriden
            { Add(Key, value); }
        }

        public virtual void Add(int Key, object Value)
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
                // With 5 buckets the threshold is 18, so the 19th key moves the table to 11
                // buckets.
                if (++m_iCount > m_iMaxCountBeforeResize)
                { // resize if too large
                    Resize(m_HashTable.Length + 1);
                }
            }
        }
        public void Remove(int Key)
        {
            // IntHF takes object, so Key is boxed. Negative keys share a bucket with their
            // positive value.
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
            // Example: a request of 24 stops at 47, giving a threshold of 102.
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
                // If fewer than m_iCount entries were copied, rehashing stops at the first empty
                // slot and Count becomes the number rehashed.
                if (e == null) break;
                int index = HashFunctions.IntHF(e.Key, iSmallestTableSizeLargerThanDesiredSize);            
                e.Next = m_HashTable[index];
                m_HashTable[index] = e;
            }
            m_iCount = i;
        }

        protected internal Entry SearchCollisionList(int Key, out int arrayIndex)
        {   // only check head entry and collision list      
            // Same bucket function as Remove and Resize. arrayIndex is returned even for a missing
            // key, for Add.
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
            public object Value;
            public Entry Next;

            /// <summary>
            /// Only used for the enumerator's starting dummy.
            /// </summary>
            public Entry(Entry Next)
            { this.Next = Next; }

            public Entry(Int32 Key, object Value)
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
