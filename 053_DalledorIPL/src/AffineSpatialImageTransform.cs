/*
 * Composes a list of affine transforms into one matrix and, when a spatial transform pass is
 * prepared, registers that matrix with the context as a new stage. GetMatrix folds each
 * transform's matrix for the current bounds context into a single product. Prepare skips tiny
 * images and absent or identity matrices and rejects near-singular ones. Otherwise it pushes the
 * transformed bounds, a point mapper and an image map modifier, all built from the same matrix.
 * FromMatrix wraps a fixed matrix so that it follows the same list-based path.
 */
using System;
using System.Collections.Generic;

namespace Dalledor.IPL
{
  using Math = System.Math;
  public class AffineSpatialImageTransform : ISpatialImageTransform
  {
    #region Factory Methods

    public static AffineSpatialImageTransform FromMatrix(Matrix3x3 matrix)
    {
      return new AffineSpatialImageTransform(new[] { new AffineImageTransformImpl(matrix) });
    }

    #endregion

    #region Construction

    public AffineSpatialImageTransform(IReadOnlyList<IAffineImageTransform> transforms)
    {
      Verify.Argument.IsNotNull(transforms, nameof(transforms));

      this.Transforms = transforms;
    }

    #endregion

    #region Properties

    public IReadOnlyList<IAffineImageTransform> Transforms { get; }

    #endregion

    #region ISpatialImageTransform Members

    public void Prepare(SpatialTransformContext context)
    {
      Verify.Argument.IsNotNull(context, nameof(context));

      // Skips only when both sides are under 2 pixels; an image 1 wide and 100 tall is still
      // transformed.
      if (context.Bounds.Width < 2 && context.Bounds.Height < 2)
      {
        return;
      }

      BoundsTransformContext sourceContext = context.BoundsTransformContext;

      Matrix3x3 matrix = GetMatrix(sourceContext);

      // GetMatrix returns null when the list is empty or no entry yields a matrix, so there is
      // nothing to push.
      if (matrix == null || Matrix3x3.IsIdentity(matrix))
      {
        return;
      }

      float determinant = matrix.GetDeterminant();

      // Checked here because AffineCoordTransformer inverts the matrix in its constructor, which
      // runs during the PushTransform call below.
      if (Math.Abs(determinant) <= 1e-20f)
      {
        throw new InvalidTransformConfigurationException("Affine transform matrix determinant is zero or close to zero, unable to calculate inverse matrix.");
      }

      context.PushTransform(
        TransformedImageBounds.Calculate(context.Bounds, matrix),
        new AffineCoordTransformer(matrix),
        new AffineTransformedImageMapModifier(context, matrix)
        );
    }

    #endregion

    #region Internal Types

    private sealed class AffineImageTransformImpl : IAffineImageTransform
    {
      #region Construction

      public AffineImageTransformImpl(Matrix3x3 matrix)
      {
        this.Matrix = matrix;
      }

      #endregion

      #region IAffineImageTransform Members

      public Matrix3x3 Matrix { get; }

      /// <summary>
      /// Ignores the context: the same matrix comes back for any bounds.
      /// </summary>
      public Matrix3x3 GetMatrix(BoundsTransformContext context)
      {
        return Matrix;
      }

      #endregion
    }

    private sealed class AffineTransformedImageMapModifier : TransformedImageMapModifier
    {
      #region Construction

      public AffineTransformedImageMapModifier(SpatialTransformContext context, Matrix3x3 matrix) : base(context)
      {
        Verify.Argument.IsNotNull(matrix, nameof(matrix));

        this.Matrix = matrix;
      }

      #endregion

      #region Properties

      protected override ITransformedImageMapInitializer Initializer => new Matrix3x3TransformedImageMapInitializer(Matrix);

      private Matrix3x3 Matrix { get; }

      #endregion

      #region Protected

      protected override void Modify(TransformedImageMap map)
      {
        map.Transform(Matrix);
      }

      #endregion
    }

    #endregion

    #region Public

    #region Methods

    public Matrix3x3 GetMatrix(BoundsTransformContext context)
    {
      Verify.Argument.IsNotNull(context, nameof(context));

      Matrix3x3 result = null;

      if (Transforms.Count > 0)
      {
        foreach (IAffineImageTransform transform in Transforms)
        {
          Matrix3x3 transformMatrix = transform?.GetMatrix(context);

          if (transformMatrix != null)
          {
            // Later transforms are multiplied on the left, so the list [A, B, C] yields C * B * A;
            // null entries and null matrices are skipped.
            result = result == null ? transformMatrix : transformMatrix * result;
          }
        }
      }

      return result;
    }

    #endregion

    #endregion
  }

}
