/*
 * Turns a stored factor into an absolute value for the current image. GetValue multiplies or
 * divides Value by a size measure chosen by RelativeTo, taken either from the original input size
 * or from the context's current bounds.
 */
using Dalledor.Primitives;

namespace Dalledor.IPL
{
  public class RelativeTransformValueSpecification : ITransformValueSpecification<float>
  {
    #region Construction

    public RelativeTransformValueSpecification(float value, RelativeTo relativeTo)
    {
      Value      = value;
      RelativeTo = relativeTo;
    }

    #endregion

    #region Properties

    public float      Value      { get; }
    public RelativeTo RelativeTo { get; }

    #endregion

    #region Private

    #region Methods

    private static int GetDiagonalSquare(Size size)
    {
      // Squared diagonal in int: for 4000x3000 it is 16,000,000 + 9,000,000 = 25,000,000, and it
      // stays exact only while the sum fits in int.
      return size.Width * size.Width + size.Height * size.Height;
    }

    private static int GetHalfDiagonalSquare(Size size)
    {
      // Each term is quartered with integer division before adding: 4000x3000 gives 4,000,000 +
      // 2,250,000 = 6,250,000 (half diagonal 2500), but 3x3 gives 2 + 2 = 4 instead of 4.5.
      return size.Width * size.Width / 4 + size.Height * size.Height / 4;
    }

    #endregion

    #endregion

    #region ITransformValueSpecification<float> Members

    public float GetValue(BoundsTransformContext context)
    {
      Verify.Argument.IsNotNull(context, nameof(context));

      switch (RelativeTo)
      {
        case RelativeTo.SourceWidth:            return Value * context.OriginalInputSize.Width;
        case RelativeTo.SourceHeight:           return Value * context.OriginalInputSize.Height;
        case RelativeTo.SourceSquare:           return Value * (context.OriginalInputSize.Width * context.OriginalInputSize.Height);
        case RelativeTo.SourceDiagonal2:        return Value * GetDiagonalSquare(context.OriginalInputSize);
        // The int results are promoted to float, so the product of the two squares is formed in
        // float rather than int.
        case RelativeTo.SourceDiagonal4:        return Value * GetDiagonalSquare(context.OriginalInputSize) * GetDiagonalSquare(context.OriginalInputSize);
        case RelativeTo.InvSourceDiagonal2:     return Value / GetDiagonalSquare(context.OriginalInputSize);
        case RelativeTo.InvSourceDiagonal4:     return Value / GetDiagonalSquare(context.OriginalInputSize) / GetDiagonalSquare(context.OriginalInputSize);
        // Float division: a 1x1 image gives a half-diagonal square of 0 and an infinite result, or
        // NaN when Value is 0.
        case RelativeTo.InvSourceHalfDiagonal2: return Value / GetHalfDiagonalSquare(context.OriginalInputSize);
        case RelativeTo.InvSourceHalfDiagonal4: return Value / GetHalfDiagonalSquare(context.OriginalInputSize) / GetHalfDiagonalSquare(context.OriginalInputSize);
        case RelativeTo.TargetWidth:            return Value * context.CurrentBounds.Width;
        case RelativeTo.TargetHeight:           return Value * context.CurrentBounds.Height;
        case RelativeTo.TargetSquare:           return Value * (context.CurrentBounds.Width * context.CurrentBounds.Height);

        // Any other RelativeTo value returns Value unchanged, as an absolute amount.
        default:                                return Value;
      }
    }

    #endregion
  }
}
