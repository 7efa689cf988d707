/*
 * Maps a key to a bucket index for a table of the given size by negating a negative value and then
 * taking the remainder by that size.
 */
namespace ni.algo.collection
{
    public class HashFunctions
    {
        public static int IntHF(object Key, int iHashTableSize)
        { int i = (int)Key; if (i < 0) i = -i; return i % iHashTableSize; }
        public static int LongHF(object Key, int iHashTableSize)
        { long i = (long)Key; if (i < 0) i = -i; return (int)(i % iHashTableSize); }
        public static int ObjectHF(object Key, int iHashTableSize)
        { int i = Key.GetHashCode(); if (i < 0) i = -i; return i % iHashTableSize; }
    }
}
