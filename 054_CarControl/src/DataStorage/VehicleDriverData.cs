/*
 * Immutable driver record: database id, full name, document and phone numbers, and status. The
 * three strings are checked only for null, so empty strings are accepted.
 */
using Dalledor;

namespace CarControl.DataStorage
{
    public class VehicleDriverData
    {
        public long DatabaseId { get; }
        public string FullName { get; }
        public string DocumentNumber { get; }
        public string PhoneNumber { get; }
        public VehicleDriverStatus Status { get; }

        public VehicleDriverData(long databaseId, string fullName, string documentNumber, string phoneNumber, VehicleDriverStatus status)
        {
            Verify.Argument.IsNotNull(fullName, nameof(FullName));
            Verify.Argument.IsNotNull(documentNumber, nameof(documentNumber));
            Verify.Argument.IsNotNull(phoneNumber, nameof(phoneNumber));

            DatabaseId = databaseId;
            FullName = fullName;
            DocumentNumber = documentNumber;
            PhoneNumber = phoneNumber;
            Status = status;
        }
    }
}
