using Dalledor;
using Dalledor.AppServices;
using Dalledor.Storage;

namespace CarControl.Framework.VehicleDatabases
{
  /// <summary>
  /// An immutable parameter set with one flag, together with a serializer that reads and writes
  /// that flag through the storage reader and writer abstractions. Defaults and Serializer are
  /// shared static instances.
  /// </summary>
  public sealed class VehicleDatabasesParameters
  {
    public VehicleDatabasesParameters(bool disregardPlateRegion)
    {
      DisregardPlateRegion = disregardPlateRegion; 
    }

    public bool DisregardPlateRegion { get; }


    /// <summary>
    /// The default leaves DisregardPlateRegion off, and Load uses this value when nothing is read.
    /// </summary>
    public static VehicleDatabasesParameters Defaults { get; } =
      new VehicleDatabasesParameters(false);

    public static IParametersSerializer<VehicleDatabasesParameters> Serializer { get; } = new VehicleDatabasesParametersSerializer();

    private class VehicleDatabasesParametersSerializer : IParametersSerializer<VehicleDatabasesParameters>
    {
      #region AttributeNames
      private const string ValueAttributeName = "Value";
      #endregion

      /// <summary>
      /// Reads the "DisregardPlateRegion" entry's "Value" attribute, and passes
      /// Defaults.DisregardPlateRegion as the fallback for TryReadParameter.
      /// </summary>
      public VehicleDatabasesParameters Load(IObjectStorageReader reader)
      {
        Verify.Argument.IsNotNull(reader, nameof(reader));
        return new VehicleDatabasesParameters(reader.TryReadParameter("DisregardPlateRegion", ValueAttributeName, Defaults.DisregardPlateRegion));
      }

      public void Save(VehicleDatabasesParameters parameters, IObjectStorageWriter writer)
      {
        Verify.Argument.IsNotNull(parameters, nameof(parameters));
        Verify.Argument.IsNotNull(writer, nameof(writer));
        // This must use the same entry and attribute names as Load, or saved values will not be
        // read back.
        writer.WriteParameter("DisregardPlateRegion", ValueAttributeName, parameters.DisregardPlateRegion);
      }
    }
  }
}
