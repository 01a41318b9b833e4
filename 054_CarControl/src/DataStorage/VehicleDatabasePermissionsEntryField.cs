namespace CarControl.DataStorage
{
    /// <summary>
    /// Links a vehicle database to a user group, identified by its SID.
    /// </summary>
    public enum VehicleDatabasePermissionsEntryField
    {
        Id,

        /// <summary>
        /// Идентификатор базы ТС
        /// </summary>
        VehicleDatabaseId,

        /// <summary>
        /// Идентификатор группы пользователей
        /// </summary>
        SID
    }
}
