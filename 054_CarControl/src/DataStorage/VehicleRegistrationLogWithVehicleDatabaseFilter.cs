using System.Collections.Generic;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Filters registration logs by vehicle database instance or name.
    /// </summary>
    public sealed class VehicleRegistrationLogWithVehicleDatabaseFilter
    {
        public VehicleRegistrationLogWithVehicleDatabaseFilter(bool includeUnmatchedVehicles,
            IReadOnlyList<long> vehicleDatabaseInstanceIds = null, IReadOnlyList<string> vehicleDatabaseNames = null)
        {
            IncludeUnmatchedVehicles = includeUnmatchedVehicles;
            VehicleDatabaseInstanceIds = vehicleDatabaseInstanceIds;
            VehicleDatabaseNames = vehicleDatabaseNames;
        }

        /// <summary>
        /// Whether passages that matched no vehicle database record are also returned.
        /// </summary>
        public bool IncludeUnmatchedVehicles { get; }

        /// <summary>
        /// Идентификаторы БД ТС по версиям в которых совершался проход в <see cref="Automarshal.Framework.StorageFacades.ICarOrientedDataStorage.VehicleRegistrationLogs"/>;<br/>
        /// а также идентификаторы БД ТС по версиям на которые был найден зарегистрированным проход не зависимо от версии БД на которой была совершена регистрация проходов.<br/>
        /// </summary>
        /// <remarks>Если задан null или пустой список, берутся совершенные и распознанные проходы независимо от версии БД ТС</remarks>
        [Dalledor.CanBeNull]
        public IReadOnlyList<long> VehicleDatabaseInstanceIds { get; }

        /// <summary>
        /// Наименования БД ТС проходов в <see cref="Automarshal.Framework.StorageFacades.ICarOrientedDataStorage.VehicleRegistrationLogs"/>;
        /// </summary>
        public IReadOnlyList<string> VehicleDatabaseNames { get; }
    }
}
