/*
 * Pairs symbol rectangles with rectangles from xeimCoords whose four edges lie within a tolerance
 * proportional to the xeim rectangle's size. Process seeds two known pairs, then walks the xeim
 * rectangles in order and gives each one to the first still unpaired symbol it fits.
 * AdvanceToFirstUnmatchedChar keeps position on the first unpaired symbol, so searches skip the
 * paired prefix and stop once every symbol is paired.
 */
using Dalledor.Primitives;
using System.Runtime.CompilerServices;

namespace Recar2.Algorithms;

/// <summary>
/// Класс поиска пропущеных символов
/// </summary>
internal static class FindNearChars
{
    /// <summary>
    /// Moves position to the next zero entry after it, or to nearChars.Length when none remains;
    /// starting from -1 it finds the first zero entry.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static void AdvanceToFirstUnmatchedChar(int[] nearChars, ref int position)
    {
        for (int i = position + 1; i < nearChars.Length; i++)
        {
            if (nearChars[i] == 0)
            {
                position = i;
                return;
            }
        }

        position = nearChars.Length;
    }

    // ищем пропущенные координаты символов по ранее определенным двум символам
    public static int[] Process(RectangleD[] xeimCoords, IReadOnlyList<Rectangle> symbolCoords, TwoPos idxFnd, TwoPos idxNbr, double kdx, double kdy)
    {
        int[] nearChars = new int[symbolCoords.Count];
        nearChars[idxFnd.Begin] = idxNbr.Begin + 1;
        nearChars[idxFnd.End] = idxNbr.End + 1;
        int position = -1;

        AdvanceToFirstUnmatchedChar(nearChars, ref position);

        int countxeim = xeimCoords.Length;

        for (int i = 0; i < countxeim; i++)
        {
            // The two xeim rectangles already used by the seeded pairs are not offered again.
            if (i != idxNbr.Begin && i != idxNbr.End)
            {
                RectangleD xeimLine = xeimCoords[i];
                double xs1 = xeimLine.X, xs2 = xeimLine.Right, ys1 = xeimLine.Y, ys2 = xeimLine.Bottom;

                double xw = xs2 - xs1 + 1;
                double xh = ys2 - ys1 + 1;

                // Tolerances scale with the inclusive size of the xeim rectangle: X 10 and Right
                // 29 give xw 20, so kdx 0.1 lets each horizontal edge differ by up to 2.
                double dx0 = kdx * xw;
                double dy0 = kdy * xh;

                for (int p = position; p < nearChars.Length; p++)
                {
                    if (nearChars[p] == 0)
                    {
                        Rectangle symbolRect = symbolCoords[p];
                        if (Math.Abs(xs1 - symbolRect.X) <= dx0 && Math.Abs(xs2 - symbolRect.Right) <= dx0 &&
                            Math.Abs(ys1 - symbolRect.Y) <= dy0 && Math.Abs(ys2 - symbolRect.Bottom) <= dy0)
                        {
                            nearChars[p] = i + 1;
                            if (p == position)
                            {
                                AdvanceToFirstUnmatchedChar(nearChars, ref position);
                            }

                            // Each xeim rectangle is paired with at most one symbol, the first one
                            // that fits.
                            break;
                        }
                    }
                }

                if (position >= nearChars.Length)
                {
                    break;
                }
            }
        }

        return nearChars;
    }
}
