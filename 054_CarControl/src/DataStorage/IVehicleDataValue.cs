/*
 * One string value linking a vehicle record to a field.
 */
namespace CarControl.DataStorage
{
	public interface IVehicleDataValue : IIdentifiable<long>
{
long FieldId{ get; }
System.String Value{ get; }
IVehicleDataRecord DataRecord{ get; }
IVehicleDataField DataField{ get; }

}
}
