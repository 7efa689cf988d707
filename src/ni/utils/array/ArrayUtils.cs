/*
 * Static helpers that parse space-separated numbers into byte or int arrays and copy ranges
 * between long, int or byte arrays with plain index loops.
 */
namespace ni.utils.array
{
    public static class ArrayUtils
    {
        private const char NUMBER_DELIMITER = ' ';
        private const char STRING_DELIMITER = ':';

        public static byte[] parseByteArray(string source)
        {
            // The size is the number of spaces, so every value, the last included, must end with
            // one space: "1 2 3 " gives {1, 2, 3}, and an empty string gives an empty array.
            // Without a trailing space the last IndexOf returns -1, the length goes negative and
            // Substring throws.
            var size = calculateArraySize(source, NUMBER_DELIMITER);
            var result = new byte[size];
            var counter = 0;
            var index_start = 0;
            while (index_start < source.Length)
            {
                var index_stop = source.IndexOf(NUMBER_DELIMITER, index_start);
                var length = index_stop - index_start;
                result[counter++] = byte.Parse(source.Substring(index_start, length));
                index_start = index_stop + 1;
            }
            return result;
        }

        public static int[] parseIntArray(string source)
        {
            // Same format and rules as parseByteArray, with int.Parse for each value.
            var size = calculateArraySize(source, NUMBER_DELIMITER);
            var result = new int[size];
            var counter = 0;
            var index_start = 0;
            while (index_start < source.Length)
            {
                var index_stop = source.IndexOf(NUMBER_DELIMITER, index_start);
                var length = index_stop - index_start;
                result[counter++] = int.Parse(source.Substring(index_start, length));
                index_start = index_stop + 1;
            }
            return result;
        }


        /// <summary>
        /// Copies length elements forward, one index at a time; an index past the end of either
        /// array throws IndexOutOfRangeException.
        /// </summary>
        public static void copy(long[] src, int srcPos, long[] dest, int destPos, long length)
        {
            for (var i = 0; i < length; ++i)
            {
                dest[i + destPos] = src[i + srcPos];
            }
        }

        public static void copy(int[] src, int srcPos, int[] dest, int destPos, int length)
        {
            for (var i = 0; i < length; ++i)
            {
                dest[i + destPos] = src[i + srcPos];
            }
        }

        public static void copy(byte[] src, int srcPos, byte[] dest, int destPos, int length)
        {
            for (var i = 0; i < length; ++i)
            {
                dest[i + destPos] = src[i + srcPos];
            }
        }

        private static int calculateArraySize(string source, char delimiter)
        {
            var size = 0;
            for (var i = 0; i < source.Length; i++)
            {
                if (source[i] == delimiter)
                {
                    size++;
                }
            }
            return size;
        }
    }
}
