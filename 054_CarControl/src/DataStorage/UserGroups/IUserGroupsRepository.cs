/*
 * Manages user groups on top of the generic repository, which filters by UserGroupFilter and sorts
 * by Order<UserGroupField>. Groups can be added with or without security identifiers, modified
 * through a UserGroupModification, or removed. Every operation has a Task-returning twin.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CarControl.DataStorage.UserGroups
{
    public interface IUserGroupsRepository : IRepository<IUserGroup, UserGroupFilter, Order<UserGroupField>>
    {
        IUserGroup AddGroup(string name, string displayName);

        Task<IUserGroup> AddGroupAsync(string name, string displayName);

        IUserGroup AddGroup(string name, string displayName, IEnumerable<ISecurityIdetificator> securityIdetificators);

        Task<IUserGroup> AddGroupAsync(string name, string displayName, IEnumerable<ISecurityIdetificator> securityIdetificators);


        /// <summary>
        /// Modify returns an IUserGroup, so callers should use the returned group rather than the
        /// one they passed in.
        /// </summary>
        IUserGroup ModifyGroup(IUserGroup group, UserGroupModification modification);

        Task<IUserGroup> ModifyGroupAsync(IUserGroup group, UserGroupModification modification);


        void RemoveGroup(IUserGroup group);

        Task RemoveGroupAsync(IUserGroup group);
    }
}
