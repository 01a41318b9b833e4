/*
 * Turns a rotation setting into a rotation matrix about a centre point.
 * RotateImageTransformParameters keeps the angle in degrees, and GetTransform converts it into a
 * RotateImageTransform with a constant angle in radians and a centre taken from the current
 * bounds. GetMatrix then evaluates the angle and centre against a BoundsTransformContext to build
 * the matrix. The nested serializer reads and writes both settings, taking values from Defaults
 * for any that are missing.
 */
using System;
using Dalledor.Primitives;
using Dalledor.Storage;

namespace Dalledor.IPL
{
	using Math = System.Math;
	#region CS.

	/// <summary>
	///     Описывает поворот изображения и обеспечивает отображение координат.
	/// </summary>
	/// <remarks>
	///		::m(0, 0) = m11 = cos(r);
	///		::m(0, 1) = m12 = sin(r);
	///		::m(1, 0) = m21 = -m12;
	///		::m(1, 1) = m22 = m11;
	///		::m(0, 2) = m13 = cx(1 - m11) - m12 * cy;
	///		::m(1, 2) = m23 = cy(1 - m11) + m12 * cx;
	/// </remarks>
	public class RotateImageTransform : CenteredAffineTransform, IAffineImageTransform
    {
		public RotateImageTransform(ITransformValueSpecification<double> angle, ITransformValueSpecification<float> cx, ITransformValueSpecification<float> cy) : base(cx, cy)
	    {
		    Verify.Argument.IsNotNull(angle, nameof(angle));

		    Angle = angle;
		}

	    #region Properties

	    /// <summary>
	    ///		Предоставляет угол поворота в радианах.
	    /// </summary>
	    public ITransformValueSpecification<double> Angle { get; }

	    #endregion
	    
	    #region IAffineImageTransform implementation.

        public Matrix3x3? GetMatrix(BoundsTransformContext context)
        {
            Verify.Argument.IsNotNull(context, nameof(context));

            // The angle and centre are evaluated against the given context on every call, so the
            // same instance yields different matrices as the bounds change.
            double angle = Angle.GetValue(context);
            if (angle == 0)
            {
                // A zero angle returns null rather than an identity matrix.
                return null;
            }

            return Matrix3x3.Rotate(angle, CenterX.GetValue(context), CenterY.GetValue(context));
        }
	    #endregion
    }

	#endregion // CS.

    public class RotateImageTransformParameters : IImageTransformParameters<RotateImageTransform>
    {
        public RotateImageTransformParameters(bool isEnabled, decimal angle)
        {
            IsEnabled = isEnabled;
            Angle = angle;
        }

        public string TransformName => "Rotate";

        public bool IsEnabled { get; }

        public decimal Angle { get; }

        public RotateImageTransform? GetTransform()
        {
            // Disabled settings or a zero angle produce no transform object at all.
            if (!IsEnabled || Angle == 0)
            {
                return null;
            }

            // Degrees become radians with the sign flipped: Angle 90 gives PI * 90 / -180 = -PI/2,
            // about -1.5708. The centre uses the shared CenterX and CenterY specifications, which
            // give the midpoint of the current bounds.
            return new RotateImageTransform(TransformValueSpecification.Create<double>(Math.PI * (double) Angle / -180), TransformValueSpecification.CenterX, TransformValueSpecification.CenterY);
        }

        #region	Serializer implementation.

        private sealed class SerializerImpl : Dalledor.AppServices.IParametersSerializer<RotateImageTransformParameters>
        {
            public RotateImageTransformParameters Load(Storage.IObjectStorageReader reader)
            {
                Verify.Argument.IsNotNull(reader, nameof(reader));

                // IsEnabled is read as an attribute and Angle as a parameter, each falling back to
                // its value in Defaults. Save writes them under the same names.
                return new RotateImageTransformParameters(reader.TryReadAttribute("IsEnabled", Defaults.IsEnabled), reader.TryReadParameter("Angle", Defaults.Angle));
            }

            public void Save(RotateImageTransformParameters parameters, Storage.IObjectStorageWriter writer)
            {
                Verify.Argument.IsNotNull(parameters, nameof(parameters));
                Verify.Argument.IsNotNull(writer, nameof(writer));

                writer.WriteAttribute("IsEnabled", parameters.IsEnabled);
                writer.WriteParameter("Angle", parameters.Angle);
            }
        }

        public static Dalledor.AppServices.IParametersSerializer<RotateImageTransformParameters> Serializer { get; } = new SerializerImpl();

        /// <summary>
        /// Defaults are disabled with angle 0, so a loaded default produces no transform.
        /// </summary>
        public static RotateImageTransformParameters Defaults { get; } = new RotateImageTransformParameters(false, 0);

        #endregion
    }
}
