/*
 * Corrects radial lens distortion by scaling each point's offset from a centre by m = 1 + k1·r² +
 * k2·r⁴, where r² is the squared distance to that centre. Prepare resolves both coefficients from
 * the context. Unless both are zero, it pushes two objects: a coordinate transformer for single
 * points, and a map modifier that rewrites every entry of a TransformedImageMap with the same
 * formula. The formula maps transformed coordinates to original ones; the opposite direction has
 * no closed form and is found by iteration. The parameters class keeps user-facing decimal
 * coefficients, serializes them, and scales them into the floats the transform uses.
 */
using Dalledor.AppServices;
using Dalledor.Primitives;
using Dalledor.Storage;

namespace Dalledor.IPL
{
	public class CorrectDistortionImageTransform : ISpatialImageTransform
	{
		/// <summary>
		/// Maps single points between original and corrected coordinates around the centre of the
		/// bounds given at construction.
		/// </summary>
		private sealed class CoordTransformerImpl : ICoordTransformer
		{
			/// <summary>
			/// Centre of the prepared bounds, fixed at construction; X = 0 with Width = 101 gives
			/// _cx = 50.5.
			/// </summary>
			private readonly float _cx;
			private readonly float _cy;
			private readonly float _k1;
			private readonly float _k2;

			public CoordTransformerImpl(TransformedImageBounds bounds, float k1, float k2)
			{
				_cx = bounds.X + bounds.Width / 2f;
				_cy = bounds.Y + bounds.Height / 2f;
				_k1 = k1;
				_k2 = k2;
			}

			public PointF OriginalToTransformed(PointF point)
			{
				PointF r = point;
				// Inverts the polynomial by damped iteration. It starts from the point itself,
				// maps the candidate forward, and moves it by a tenth of the remaining error
				// scaled by the local m. After 1000 passes the last candidate is returned whether
				// or not it has converged.
				for (int iterations = 0; iterations < 1000; ++iterations)
				{
					PointF rq = TransformedToOriginal(r, out float m);
					float dx = rq.X - point.X;
					float dy = rq.Y - point.Y;
					// The tolerance is squared, so the loop stops once the forward image lies
					// within 0.1 units of the target. With k1 = k2 = 0, m is 1, rq equals point on
					// the first pass and point comes back unchanged.
					const float sEps = 0.1f * 0.1f;
					if (dx * dx + dy * dy <= sEps)
						break;
					r = new PointF(r.X + m * 0.1f * (point.X - rq.X), r.Y + m * 0.1f * (point.Y - rq.Y));
				}

				return r;
			}

			/// <summary>
			/// Forward polynomial; m is also handed back so OriginalToTransformed can scale its
			/// step. Example: centre (0,0), k1 = 0.01, k2 = 0 and point (10,0) give r2 = 100, m = 2
			/// and result (20,0).
			/// </summary>
			private PointF TransformedToOriginal(PointF point, out float m)
			{
				float dx = point.X - _cx;
				float dy = point.Y - _cy;
				float r2 = dx * dx + dy * dy;
				m = 1 + _k1 * r2 + _k2 * r2 * r2;
				return new PointF(dx * m + _cx, dy * m + _cy);
			}

			public PointF TransformedToOriginal(PointF point)
			{
				return TransformedToOriginal(point, out float _);
			}
		}

		/// <summary>
		/// Applies the forward polynomial in place to a whole map, moving every stored coordinate
		/// the way TransformedToOriginal moves a single point. The centre comes from context.Bounds
		/// at construction.
		/// </summary>
		private sealed class TransformedImageMapModifierImpl : TransformedImageMapModifier
		{
			private readonly float _cx;
			private readonly float _cy;

			public TransformedImageMapModifierImpl(SpatialTransformContext context, float k1, float k2)
				: base(context)
			{
				K1 = k1;
				K2 = k2;
				TransformedImageBounds srcBounds = context.Bounds;
				_cx = srcBounds.X + srcBounds.Width / 2f;
				_cy = srcBounds.Y + srcBounds.Height / 2f;
			}

			private float K1 { get; }

			private float K2 { get; }

			protected override unsafe void Modify(TransformedImageMap map)
			{
				fixed (PointF* fixedData = map.Data)
				{
					PointF* p = fixedData;
					// Entries are walked row-major for Width·Height items. The inner loop covers
					// one row, and the outer loop lands exactly on pEnd because each row advances
					// p by Width.
					PointF* pEnd = fixedData + map.Bounds.Width * map.Bounds.Height;
					int boundsWidth = map.Bounds.Width;
					// Coefficients and centre are copied into locals so the per-entry loop reads
					// no properties.
					float k1 = K1;
					float k2 = K2;
					float cx = _cx;
					float cy = _cy;
					while (p != pEnd)
					{
						for (PointF* rp = p + boundsWidth; p != rp; ++p)
						{
							float dx = p->X - cx;
							float dy = p->Y - cy;
							float r2 = dx * dx + dy * dy;
							float k = 1 + k1 * r2 + k2 * r2 * r2;
							*p = new PointF(dx * k + cx, dy * k + cy);
						}
					}
				}
			}
		}

		public CorrectDistortionImageTransform(ITransformValueSpecification<float> k1, ITransformValueSpecification<float> k2)
		{
			Verify.Argument.IsNotNull(k1, nameof(k1));
			Verify.Argument.IsNotNull(k2, nameof(k2));

			K1 = k1;
			K2 = k2;
		}

		public ITransformValueSpecification<float> K1 { get; }

		public ITransformValueSpecification<float> K2 { get; }

		/// <summary>
		/// Same per-entry formula as the modifier, but centred on the middle of the map's
		/// SourceImageSize rather than on the bounds centre.
		/// </summary>
		private static unsafe void CorrectDistortion(TransformedImageMap map, float k1, float k2)
		{
			fixed (PointF* fixedData = map.Data)
			{
				PointF* p = fixedData;
				PointF* pEnd = fixedData + map.Bounds.Width * map.Bounds.Height;
				int boundsWidth = map.Bounds.Width;
				float cx = map.SourceImageSize.Width / 2.0f;
				float cy = map.SourceImageSize.Height / 2.0f;
				while (p != pEnd)
				{
					for (PointF* rp = p + boundsWidth; p != rp; ++p)
					{
						float dx = p->X - cx;
						float dy = p->Y - cy;
						float r2 = dx * dx + dy * dy;
						float k = 1 + k1 * r2 + k2 * r2 * r2;
						*p = new PointF(dx * k + cx, dy * k + cy);
					}
				}
			}
		}

		public void Prepare(SpatialTransformContext context)
		{
			Verify.Argument.IsNotNull(context, nameof(context));

			float k1 = K1.GetValue(context.BoundsTransformContext);
			float k2 = K2.GetValue(context.BoundsTransformContext);

			// Both zero means m is 1 everywhere, so nothing is pushed and the pipeline stays as it
			// was.
			if (k1 != 0 || k2 != 0)
			{
				context.PushTransform(
					new CoordTransformerImpl(context.Bounds, k1, k2),
					new TransformedImageMapModifierImpl(context, k1, k2));
			}
		}
	}

	/// <summary>
	/// Holds the user-facing settings as decimals and builds a transform from them on demand.
	/// </summary>
	public class CorrectDistortionImageTransformParameters : IImageTransformParameters<CorrectDistortionImageTransform>
	{
		private sealed class SerializerImpl : IParametersSerializer<CorrectDistortionImageTransformParameters>
		{
			public CorrectDistortionImageTransformParameters Load(IObjectStorageReader reader)
			{
				Verify.Argument.IsNotNull(reader, nameof(reader));

				// Any entry not found in storage falls back to Defaults, which is disabled with
				// zero coefficients.
				return new CorrectDistortionImageTransformParameters(
					reader.TryReadAttribute("IsEnabled", Defaults.IsEnabled),
					reader.TryReadParameter("K1", Defaults.K1),
					reader.TryReadParameter("K2", Defaults.K2));
			}

			public void Save(CorrectDistortionImageTransformParameters parameters, IObjectStorageWriter writer)
			{
				Verify.Argument.IsNotNull(parameters, nameof(parameters));
				Verify.Argument.IsNotNull(writer, nameof(writer));

				writer.WriteAttribute("IsEnabled", parameters.IsEnabled);
				writer.WriteParameter("K1", parameters.K1);
				writer.WriteParameter("K2", parameters.K2);
			}
		}

		public static IParametersSerializer<CorrectDistortionImageTransformParameters> Serializer { get; } = new SerializerImpl();

		public static CorrectDistortionImageTransformParameters Defaults { get; }
			= new CorrectDistortionImageTransformParameters(
				isEnabled: false,
				k1: 0,
				k2: 0);

		public CorrectDistortionImageTransformParameters(bool isEnabled, decimal k1, decimal k2)
		{
			IsEnabled = isEnabled;
			K1 = k1;
			K2 = k2;
		}

		public string TransformName => "CorrectDistortion";

		public bool IsEnabled { get; }

		public decimal K1 { get; }

		public decimal K2 { get; }

		/// <summary>
		/// Null means the step is disabled or would change nothing.
		/// </summary>
		public CorrectDistortionImageTransform? GetTransform()
		{
			if (!IsEnabled ||
				(K1 == 0 && K2 == 0))
			{
				return null;
			}

			// The stored numbers are divided by 100 and by 10^13 before use, so K1 = 5 becomes
			// 0.05 and K2 = 2 becomes 2e-13. Each value is paired with the RelativeTo mode written
			// next to it.
			return new CorrectDistortionImageTransform(
				new RelativeTransformValueSpecification((float)K1 / 100.0f, RelativeTo.InvSourceHalfDiagonal2),
				new RelativeTransformValueSpecification((float)K2 / 10000000000000.0f, RelativeTo.InvSourceHalfDiagonal4));
		}
	}
}
