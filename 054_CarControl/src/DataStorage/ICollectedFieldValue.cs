/*
 * A value for one field id, computed as a string from a registration log fields writer context.
 */
namespace CarControl.DataStorage
{
    public interface ICollectedFieldValue
    {
        long FieldId { get; }

        string GetValue(IVehicleRegistrationLogFieldsWriterContext context);
    }
}
