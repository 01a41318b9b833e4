/*
 * Maps one data directory field to one vehicle registration log field within a reference, each
 * side given both as an id and as the resolved object.
 */
namespace CarControl.DataStorage
{
    public interface IDataDirectoryFieldReference : IIdentifiable<long>
    {
        long DataDirectoryReferenceId { get; }
        IDataDirectoryReference DataDirectoryReference { get; }

        long DataDirectoryFieldId { get; }
        IDataDirectoryField DataDirectoryField { get; }

        long VehicleRegistrationLogFieldId { get; }
        IVehicleRegistrationLogField VehicleRegistrationLogField { get; }
    }
}
