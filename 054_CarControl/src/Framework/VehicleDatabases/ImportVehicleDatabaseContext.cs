/*
 * An immutable bundle of everything an import of a vehicle database needs: the source path, what
 * to import and how, and optional presentation, template, prototype and progress settings. Only
 * the path and the record type are required. The constructor does no validation, so a null path is
 * stored as given.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using CarControl.DataStorage;

namespace CarControl.Framework.VehicleDatabases
{
  public sealed class ImportVehicleDatabaseContext
  {
    public string Path { get; }
    public ImportRecordsUserListType ImportRecordsType { get; }
    public ImportUserListType ImportType { get; }
    public int? Color { get; }

    public string DatabaseDisplayName { get; }

    public IVehicleType DefaultVehicleType { get; }
    public IPassTemplate PassTemplate { get; }

    public IReadOnlyList<VehicleRegistrationLogFieldData> Prototypes { get; }

    public IProgress<IImportData> Progress { get; }

    /// <summary>
    /// Each optional argument is stored as is; databaseName becomes DatabaseDisplayName and
    /// vehicleType becomes DefaultVehicleType.
    /// </summary>
    public ImportVehicleDatabaseContext(string path, ImportRecordsUserListType importRecordsType, ImportUserListType importType = ImportUserListType.None,
      int? color = null, string databaseName = null,
      IVehicleType vehicleType = null, IPassTemplate passTemplate = null, IReadOnlyList<VehicleRegistrationLogFieldData> prototypes = null,
      IProgress<IImportData> progress = null)
    {
      Path = path;
      ImportRecordsType = importRecordsType;
      ImportType = importType;
      Color = color;

      DatabaseDisplayName = databaseName;

      DefaultVehicleType = vehicleType;
      PassTemplate = passTemplate;
      Progress = progress;
      Prototypes = prototypes;
    }
  }
}
