/*
 * Pairs a FlatObject with an integer class index, both fixed when it is constructed.
 */
namespace Recar2.IXRINO
{
    public struct ClassifiedFlatObject
    {
        public readonly FlatObject FlatObject;
        public readonly int Class;

        public ClassifiedFlatObject(FlatObject flatObject, int @class)
        {
            FlatObject = flatObject;
            Class = @class;
        }
    }
}
