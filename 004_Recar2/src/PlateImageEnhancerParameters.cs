/*
 * Wraps the linear contrast parameters used to enhance plate images. It also supplies defaults and
 * a serializer that keeps those parameters in a child storage node named PlateLinearContrast.
 */
using Dalledor;
using Dalledor.IPL;
using Dalledor.Storage;
using Dalledor.Verify;
using Dalledor.AppServices;

namespace Recar2
{
	public sealed class PlateImageEnhancerParameters
	{
		public LinearContrastTransformParameters LinearContrast
		{
			get;
			private set;
		}

		public static PlateImageEnhancerParameters Defaults
		{
			get
			{
				// Takes K1, K2, X0 and Xn from the library defaults and passes true as the first
				// argument. Load below uses LinearContrastTransformParameters.Defaults unchanged
				// when the child node is missing.
				return new PlateImageEnhancerParameters(new LinearContrastTransformParameters(true, LinearContrastTransformParameters.Defaults.K1, LinearContrastTransformParameters.Defaults.K2, LinearContrastTransformParameters.Defaults.X0, LinearContrastTransformParameters.Defaults.Xn));
			}
		}

		private sealed class PlateImageEnhancerSerializer : IParametersSerializer<PlateImageEnhancerParameters>
		{
			public PlateImageEnhancerParameters Load(IObjectStorageReader reader)
			{
				Argument.IsNotNull(reader, "reader");

				// A missing child node is not an error; it yields the library defaults.
				IObjectStorageReader child = reader.TryGetChildStorage("PlateLinearContrast");
				if (child != null)
				{
					return new PlateImageEnhancerParameters(LinearContrastTransformParameters.Serializer.Load(child));
				}
				return new PlateImageEnhancerParameters(LinearContrastTransformParameters.Defaults);
			}

			public void Save(PlateImageEnhancerParameters parameters, IObjectStorageWriter writer)
			{
				Argument.IsNotNull(parameters, "parameters");
				Argument.IsNotNull(writer, "writer");

				// The nested save writes inside the child object, which is then closed against the
				// parent writer; the same node name has to be used in Load.
				IObjectStorageWriter child = writer.BeginChildObject("PlateLinearContrast");
				LinearContrastTransformParameters.Serializer.Save(parameters.LinearContrast, child);
				child.EndChildObject(writer);
			}
		}

		public static IParametersSerializer<PlateImageEnhancerParameters> Serializer
		{
			get
			{
				// A new stateless serializer is built on each access.
				return new PlateImageEnhancerSerializer();
			}
		}


		public PlateImageEnhancerParameters(LinearContrastTransformParameters linearContrast)
		{
			Argument.IsNotNull(linearContrast, "linearContrast");
			this.LinearContrast = linearContrast;
		}
	}
}
