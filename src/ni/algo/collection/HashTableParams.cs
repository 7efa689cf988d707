/*
 * Sizing constants for the hash tables: a resize takes the first size in TableSizes that is not
 * below the wanted size and allows twice that many entries plus eight.
 */
namespace ni.algo.collection
{
    internal class HashTableParams
    {
        public static readonly int MaxMeanValuesPerIndex = 2;
        public static readonly int[] TableSizes =
            // some prime_numbers_should be enough for 2GB of data
			{   5, 11, 23, 47, 101, 199, 397, 797, 1597, 3191, 
                6397, 12799, 25589, 51199, 102397, 204793, 
                409579, 819157, 2295859, 4591721, 9183457,
                18366923, 36733847, 73467739, 146935499, 293871013,
                587742049, 1175484103
			};
    }

}
