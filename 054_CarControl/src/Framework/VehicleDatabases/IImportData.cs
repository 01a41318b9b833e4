/*
 * Progress report for an import. Besides imported plates, it counts plates that were empty, too
 * long or duplicated.
 */
namespace CarControl.Framework.VehicleDatabases
{
    public interface IImportData : IProgressReport
    {
        int ImportedPlatesCount { get; }
    
        int EmptyPlatesCount { get; }
    
        int LongPlatesCount { get; }
    
        int DuplicatePlatesCount { get; }
    }
}
