/*
 * Applies a perspective transform controlled by one factor hp, where 1 means no change. Prepare
 * builds a forward and an inverse PerspectiveTransformDefinition for the current bounds and makes
 * the bounds taller when hp exceeds 1. It then pushes a PerspectiveCoordTransformer together with
 * a map modifier built on the inverse definition. The parameters class keeps hp as a percentage,
 * serializes it and turns it into a constant factor.
 */
using Dalledor.AppServices;
using Dalledor.Storage;

namespace Dalledor.IPL
{
	public class HorizontalPerspectiveTransform : ISpatialImageTransform
	{
		public HorizontalPerspectiveTransform(ITransformValueSpecification<float> hp)
		{
			Verify.Argument.IsNotNull(hp, nameof(hp));

			Hp = hp;
		}

		public ITransformValueSpecification<float> Hp { get; }

		public void Prepare(SpatialTransformContext context)
		{
			Verify.Argument.IsNotNull(context, nameof(context));

			float hp = Hp.GetValue(context.BoundsTransformContext);

			// A factor of exactly 1 is the identity, so nothing is pushed.
			if (hp == 1)
				return;

			TransformedImageBounds bounds = context.Bounds;

			// The definitions take the last pixel index rather than the size: a 640×480 bounds
			// passes 639 and 479.
			PerspectiveTransformDefinition t = PerspectiveTransformDefinition.Horizontal(
				bounds.Width - 1,
				bounds.Height - 1,
				hp);

			PerspectiveTransformDefinition tInv = PerspectiveTransformDefinition.HorizontalInverse(
				bounds.Width - 1,
				bounds.Height - 1,
				hp);

			// Only a factor above 1 enlarges the output. Height is scaled and rounded to nearest,
			// so Height 1000 with hp 1.25 becomes 1250, while X, Y and Width stay as they were.
			if (hp > 1)
			{
				bounds = new TransformedImageBounds(
					bounds.X, bounds.Y, bounds.Width, (int)(bounds.Height * hp + 0.5f));
			}

			// The modifier gets the inverse definition, the same one the coordinate transformer
			// uses for TransformedToOriginal.
			context.PushTransform(
				bounds,
				new PerspectiveCoordTransformer(t, tInv),
				new PerpectiveTransformedImageMapModifier(context, tInv));
		}
	}

	public class HorizontalPerspectiveTransformParameters : IImageTransformParameters<HorizontalPerspectiveTransform>
	{
		private sealed class SerializerImpl : IParametersSerializer<HorizontalPerspectiveTransformParameters>
		{
			public HorizontalPerspectiveTransformParameters Load(IObjectStorageReader reader)
			{
				Verify.Argument.IsNotNull(reader, nameof(reader));

				return new HorizontalPerspectiveTransformParameters(
					reader.TryReadAttribute("IsEnabled", Defaults.IsEnabled),
					reader.TryReadParameter("Hp", Defaults.Hp));
			}

			public void Save(HorizontalPerspectiveTransformParameters parameters, IObjectStorageWriter writer)
			{
				Verify.Argument.IsNotNull(parameters, nameof(parameters));
				Verify.Argument.IsNotNull(writer, nameof(writer));

				writer.WriteAttribute("IsEnabled", parameters.IsEnabled);
				writer.WriteParameter("Hp", parameters.Hp);
			}
		}

		public static IParametersSerializer<HorizontalPerspectiveTransformParameters> Serializer { get; } = new SerializerImpl();

		public static HorizontalPerspectiveTransformParameters Defaults { get; } = new HorizontalPerspectiveTransformParameters(
			isEnabled: false,
			hp: 100);

		public HorizontalPerspectiveTransformParameters(bool isEnabled, decimal hp)
		{
			IsEnabled = isEnabled;
			Hp = hp;
		}

		public bool IsEnabled { get; }

		public decimal Hp { get; }

		public string TransformName => "HorizontalPerspective";

		public HorizontalPerspectiveTransform? GetTransform()
		{
			// Hp is stored in percent, so 100 is the identity and yields no transform; Hp = 125
			// becomes a constant factor of 1.25.
			if (!IsEnabled || Hp == 100)
				return null;

			return new HorizontalPerspectiveTransform(
				new ConstantTransformValueSpecification<float>((float)Hp / 100));
		}
	}
}
