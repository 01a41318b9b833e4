/*
 * Holds a rectangle and, separately for the normal and the inverted case, the symbol rectangles
 * found in it. Each setter stores its array and raises the matching recognized flag, so even a
 * null or empty array marks that case as recognized, and the flag stays false until the setter
 * runs.
 */
using System.Drawing;

namespace Recar2.IXRINO
{
    public sealed class LocalizationZone
    {
        public LocalizationZone(Rectangle zone)
        {
            Zone = zone;
        }

        public Rectangle Zone { get;}

        public bool RecognizedZone { get; private set; }

        public bool RecognizedInvertZone { get; private set; }

        public Rectangle[] CoordSymbols { get; private set; }

        public Rectangle[] CoordInvertSymbols { get; private set; }

        public void SetCoordSymbols(Rectangle[] coordSymbols)
        {
            CoordSymbols = coordSymbols;
            RecognizedZone = true;
        }

        public void SetCoordInvertSymbols(Rectangle[] coordInvertSymbols)
        {
            CoordInvertSymbols = coordInvertSymbols;
            RecognizedInvertZone = true;
        }

        public override string ToString()
        {
            return string.Format("{0}", Zone);
        }
    }
}
