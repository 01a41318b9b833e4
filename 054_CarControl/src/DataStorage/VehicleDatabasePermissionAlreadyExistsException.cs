/*
 * Exception type for a vehicle database permission that already exists. It has the three usual
 * constructors and adds no data of its own.
 */
using System;

namespace CarControl.DataStorage
{
    [Serializable]
    public class VehicleDatabasePermissionAlreadyExistsException : Exception
    {
        public VehicleDatabasePermissionAlreadyExistsException()
        {
        }

        public VehicleDatabasePermissionAlreadyExistsException(string message) : base(message)
        {
        }

        public VehicleDatabasePermissionAlreadyExistsException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
