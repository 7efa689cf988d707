using System;
using System.Collections;
using System.Collections.Generic;

namespace ni.algo.collection
{
    /// <summary>
    /// IntHashTable that wraps every value in a WeakReference, and every entry
    /// that is not alive is skipped during iteration through it
    /// So the objects in that table are not refered by strong references
    /// </summary>
    public class IntSelfCleanedHashTable : IntHashTable
    {
        public IntSelfCleanedHashTable() : base() { }
        public IntSelfCleanedHashTable(int InitialSize) : base(InitialSize) { }

        public override void Add(int Key, object Value)
        {
            // Only a WeakReference is stored, so the table does not keep Value alive. GetEntry and
            // the enumerator see the WeakReference, not the value.
            base.Add(Key, new WeakReference(Value));
        }

        public override object this[int Key]
        {
            get
            {
                object theWeakReference = getByKey(Key);
                // Null when the key is missing or its value has been collected.
                return (theWeakReference == null ? null : ((WeakReference)theWeakReference).Target);
            }
            set
            {
                Add(Key, value);
            }
        }


        public override IEnumerator GetEnumerator()
        {
            return new IntSelfCleanedHashTableEnumerator(m_HashTable, m_iCount);
        }

        protected internal class IntSelfCleanedHashTableEnumerator : IntHashTable.IntHashTableEnumerator
        {
            public IntSelfCleanedHashTableEnumerator(Entry[] HashTable, int iCount)
                : base(HashTable, iCount) { }
            public override bool MoveNext()
            {
                // Dead entries are skipped, not removed, so Count still includes them.
                while (base.MoveNext())
                {
                    WeakReference w = (WeakReference)((Entry)Current).Value;
                    // Target can still become null after this check.
                    if (w.IsAlive)
                        return true;
                }
                return false;
            }
        }


    }
}
