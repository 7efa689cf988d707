/*
 * Defines the two byte color values that red-black tree nodes store.
 */
namespace ni.algo.tree
{
    class RBColor
    {
        public const byte Black = 0;
        public const byte Red = 1;
    }
}
