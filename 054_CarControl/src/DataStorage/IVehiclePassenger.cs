/*
 * Declares a passenger with a long id and a read-only full name, document number and phone number.
 */
namespace CarControl.DataStorage
{
    public interface IVehiclePassenger : IIdentifiable<long>
    {
        string FullName { get; }
        string DocumentNumber { get;  }
        string PhoneNumber { get;  }
    }
}
