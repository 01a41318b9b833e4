/*
 * A user action log entry: timestamp, message, acting user and optional log id.
 */
using System;

namespace CarControl.DataStorage
{
	public interface IUserActionLogRecord : IIdentifiable<long>
{
System.DateTime TimeStamp{ get; }
System.String Message{ get; }
IUser User{ get; }
System.Nullable<System.Int64> LogId{ get; }

}
}
