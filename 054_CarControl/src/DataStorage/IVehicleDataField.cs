/*
 * Describes a vehicle database field: type string, order, names, database and target field ids,
 * permissions.
 */
namespace CarControl.DataStorage
{
	public interface IVehicleDataField : IIdentifiable<long>
{
System.String Type{ get; }
System.Int32 Order{ get; }
System.String Name{ get; }
System.String DisplayName{ get; }
long DatabaseId{ get; }
long TargetFieldId{ get; }
Permissions Permissions{ get; }
IVehicleDatabase Database{ get; }
}
}
