/*
 * Holds a flag for image warping and a list of enabled model identifiers, with a shared Defaults
 * instance and a serializer. Load reads the flag from a "Value" attribute of its parameter. It
 * reads the identifiers from the child storages of an IdModelsEnabled node, taking one "Value"
 * attribute per child in the order the children are returned. Save writes the flag the same way
 * and hands the list to WriteCollection under the same name.
 */
using System.Collections.Generic;
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Storage;

namespace Recar2.Algorithms;

public class PlateRecognizerParameters
{
    public PlateRecognizerParameters(bool useImageWarp, IReadOnlyList<string> idModels)
    {
        UseImageWarp = useImageWarp;
        // Stores the reference it is given, not a copy; a caller still holding a mutable list can
        // change what this instance reports.
        IdModelsEnabled = idModels;
    }

    public bool UseImageWarp { get; }

    public IReadOnlyList<string> IdModelsEnabled { get; }

    [NotNull]
    public static IParametersSerializer<PlateRecognizerParameters> Serializer { get; } = new SerializerImpl();

    [NotNull]
    public static PlateRecognizerParameters Defaults { get; } = new(true, new List<string> {"LPR_KZRU"});

    private sealed class SerializerImpl : IParametersSerializer<PlateRecognizerParameters>
    {
        public PlateRecognizerParameters Load(IObjectStorageReader reader)
        {
            var useImageWarp = reader.TryReadParameter(nameof(UseImageWarp), "Value", PlateRecognizerParameters.Defaults.UseImageWarp);
            var idModelsEnabled = reader.TryGetChildStorage(nameof(IdModelsEnabled));
            List<string> idModelsEnabledList =  new List<string>();
            // When the IdModelsEnabled node is absent, or has no children, the result holds an
            // empty list rather than the single identifier in Defaults.
            if (idModelsEnabled != null)
            {
                foreach (var item in idModelsEnabled.GetChildStorages())
                {
                    idModelsEnabledList.Add(item.ReadAttribute<string>("Value"));
                }
            }
            return new PlateRecognizerParameters(useImageWarp, idModelsEnabledList);
        }

        public void Save(PlateRecognizerParameters parameters, IObjectStorageWriter writer)
        {
            Dalledor.Verify.Argument.IsNotNull(parameters, nameof(parameters));
            Dalledor.Verify.Argument.IsNotNull(writer, nameof(writer));

            writer.WriteParameter(nameof(PlateRecognizerParameters.UseImageWarp), "Value",
                parameters.UseImageWarp);
            writer.WriteCollection(nameof(IdModelsEnabled), parameters.IdModelsEnabled); 
        }
    }
}
