/*
 * User service with login and logout. It raises CurrentUserChanged and shows whether a user is
 * logged in.
 */
using System;
using System.Collections.Generic;
using CarControl.DataStorage;

namespace CarControl.Users
{
    public interface ILoginService : IUserService
    {
        event EventHandler CurrentUserChanged;

        bool IsUserLoggedIn { get; }

        /// <summary>
        /// Takes the user together with that user's access permissions.
        /// </summary>
        void Login(IUser user, IReadOnlyList<AccessPermission> accessPermissions);

        void Logout();
    }
}
