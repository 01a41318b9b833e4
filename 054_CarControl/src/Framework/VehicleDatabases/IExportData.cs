/*
 * Progress report that also gives the count of exported plates.
 */
namespace CarControl.Framework.VehicleDatabases
{
    public interface IExportData : IProgressReport
    {
        int ExportedPlatesCount { get; }
    }
}
