/*
 * Lists the vehicle databases and history groups the current user's groups may access. Each list
 * has a synchronous form and a cancellable asynchronous form.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CarControl.DataStorage;

namespace CarControl.Services
{
    public interface IUserGroupsVehicleDatabasesAccessService
    {
        /// <summary>
        /// Returns user lists as IVehicleDatabase entries.
        /// </summary>
        IReadOnlyList<IVehicleDatabase> GetAllowedUserLists();
        Task<IReadOnlyList<IVehicleDatabase>> GetAllowedUserListsAsync(CancellationToken cancellationToken);

        IReadOnlyList<VehicleDatabaseHistoryGroup> GetAllowedVehicleDatabaseHistoryGroups();

        Task<IReadOnlyList<VehicleDatabaseHistoryGroup>> GetAllowedVehicleDatabaseHistoryGroupsAsync(CancellationToken cancellationToken);
    }
}
