/*
 * Optional criteria for selecting passengers by id, full name, document number or phone number;
 * each is null unless passed to the constructor.
 */
using Dalledor;

namespace CarControl.DataStorage
{
    public class VehiclePassangersFilter : IFilter
    {
        [CanBeNull]
        public long? Id { get; }
        [CanBeNull]
        public string FullName { get; }
        [CanBeNull]
        public string DocumentNumber { get; }
        [CanBeNull]
        public string PhoneNumber { get; }

        public VehiclePassangersFilter(long? id = null, string fullName = null, string documentNumber = null, string phoneNumber = null)
        {
            Id = id;
            FullName = fullName;
            DocumentNumber = documentNumber;
            PhoneNumber = phoneNumber;
        }
    }
}
