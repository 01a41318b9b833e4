using CarControl.Users;
using System;
using System.Collections.Generic;
using System.Security;
using System.Threading.Tasks;

namespace CarControl.DataStorage
{
	/// <summary>
/// <ru>
/// Репозиторий пользователей.
/// </ru>
/// </summary>
public interface IUserRepository : IRepository<IUser, UserFilter, Order<UserField>>
{
/// <summary>
/// Системный пользователь.
/// </summary>
IUser System { get; }

/// <summary>
/// В базе нет ни одного пользователя.
/// </summary>
bool IsNoUsers { get; }

/// <summary>
/// Получить пользователя Guest.
/// </summary>
/// <returns></returns>
Task<IUser> TryFetchGuestAsync();

/// <summary>
/// Изменить активность гостя.
/// </summary>
/// <param name="isActive">Гость активен.</param>
/// <returns>Гость.</returns>
Task<IUser> ChangeGuestStatusAsync(bool isActive);

/// <summary>
/// Авторизоваться как гость.
/// </summary>
IUser TryLoginAsGuest();

/// <summary>
/// Авторизоваться как гость.
/// </summary>
Task<IUser> TryLoginAsGuestAsync();

/// <summary>
/// Авторизоваться пользователем.
/// </summary>
/// <param name="username">Имя пользователя.</param>
/// <param name="unsecurePassword">Пароль пользователя.</param>
IUser TryLogin(string username, string unsecurePassword);

/// <summary>
/// Авторизоваться пользователем асинхронно.
/// </summary>
/// <param name="username">Имя пользователя.</param>
/// <param name="unsecurePassword">Пароль пользователя.</param>
Task<IUser> TryLoginAsync(string username, string unsecurePassword);

/// <summary>
/// Авторизоваться пользователем.
/// </summary>
/// <param name="username">Имя пользователя.</param>
/// <param name="password">Пароль пользователя.</param>
IUser TryLogin(string username, SecureString password);

/// <summary>
/// Авторизоваться пользователем асинхронно.
/// </summary>
/// <param name="username">Имя пользователя.</param>
/// <param name="password">Пароль пользователя.</param>
Task<IUser> TryLoginAsync(string username, SecureString password);

/// <summary>
/// Получить роли пользователя.
/// </summary>
/// <param name="user">Пользователь</param>
IReadOnlyList<string> FetchRoles(IUser user);

/// <summary>
/// Получить роли пользователя асинхронно.
/// </summary>
/// <param name="user">Пользователь</param>
Task<IReadOnlyList<string>> FetchRolesAsync(IUser user);

/// <summary>
/// Добавить пользователя.
/// </summary>
/// <param name="username">Имя пользователя.</param>
/// <param name="passwordHash">Хеш пароля.</param>
/// <param name="displayName">Камуфляж.</param>
/// <param name="userRoles">Роли пользователей.</param>
IUser AddUser(string username, string passwordHash, string displayName, IEnumerable<string> userRoles);

/// <summary>
/// Добавить пользователя асинхронно.
/// </summary>
/// <param name="username">Имя пользователя.</param>
/// <param name="passwordHash">Хеш пароля.</param>
/// <param name="displayName">Камуфляж.</param>
/// <param name="userRoles">Роли пользователей.</param>
Task<IUser> AddUserAsync(string username, string passwordHash, string displayName, IEnumerable<string> userRoles);

/// <summary>
/// Изменить пользователя.
/// </summary>
/// <param name="user">Пользователь.</param>
/// <param name="modification">Параметры для изменения.</param>
IUser ModifyUser(IUser user, UserModification modification);

/// <summary>
/// Изменить пользователя.
/// </summary>
/// <param name="id">Идентификатор пользователя.</param>
/// <param name="modification">Параметры для изменения.</param>
IUser ModifyUser(long id, UserModification modification);

/// <summary>
/// Изменить пользователя асинхронно.
/// </summary>
/// <param name="user">Пользователь.</param>
/// <param name="modification">Параметры для изменения.</param>
Task<IUser> ModifyUserAsync(IUser user, UserModification modification);

/// <summary>
/// Удалить пользователя.
/// </summary>
/// <param name="user">Пользователь.</param>
void DeleteUser(IUser user);

/// <summary>
/// Удалить пользователя.
/// </summary>
/// <param name="id">Идентификатор пользователя.</param>
void DeleteUser(long id);

/// <summary>
/// Удалить пользователя.
/// </summary>
/// <param name="user">Пользователь.</param>
Task DeleteUserAsync(IUser user);

/// <summary>
/// Добавить роль пользователя.
/// </summary>
/// <param name="data">Данные роли пользователя.</param>
Role AddRole(UserRoleData data);

/// <summary>
/// Добавить роль пользователя.
/// </summary>
/// <param name="data">Данные роли пользователя.</param>
Task<Role> AddRoleAsync(UserRoleData data);

/// <summary>
/// Изменить роль пользователя.
/// </summary>
/// <param name="modification">Параметры изменения.</param>
Role ModifyRole(UserRoleModification modification);

/// <summary>
/// Изменить роль пользователя.
/// </summary>
/// <param name="modification">Параметры изменения.</param>
Task<Role> ModifyRoleAsync(UserRoleModification modification);

/// <summary>
/// Получить роли пользователей.
/// </summary>
IReadOnlyList<Role> FetchUserRoles();

/// <summary>
/// Получить роль пользователей по ключу.
/// </summary>
/// <param name="role">Роль.</param>
Role FetchRole(string role);

/// <summary>
/// Получить роль пользователей по ключу.
/// </summary>
/// <param name="role">Роль.</param>
Task<Role> FetchRoleAsync(string role);

/// <summary>
/// Получить роли пользователей.
/// </summary>
Task<IReadOnlyList<Role>> FetchUserRolesAsync();

/// <summary>
/// Получить роли пользователей только из базы данных.
/// </summary>
IReadOnlyList<Role> FetchUserRolesOnlyFromDB();

/// <summary>
/// Получить роли пользователей только из базы данных.
/// </summary>
Task<IReadOnlyList<Role>> FetchUserRolesOnlyFromDBAsync();

/// <summary>
/// Получить дофолтные роли пользователей.
/// </summary>
IReadOnlyList<Role> FetchDefaultUserRoles();

/// <summary>
/// Получить только пользовательские роли.
/// </summary>
Task<IReadOnlyList<Role>> FetchCustomUserRolesAsync();

/// <summary>
/// Получить только пользовательские роли.
/// </summary>
IReadOnlyList<Role> FetchCustomUserRoles();

/// <summary>
/// Получить роли пользователя.
/// </summary>
IReadOnlyList<Role> FetchUserRoles(IUser user);

/// <summary>
/// Получить роли пользователя.
/// </summary>
Task<IReadOnlyList<Role>> FetchUserRolesAsync(IUser user);

	/// <summary>
/// Получить роль пользователей по ключу.
/// </summary>
/// <param name="sid">Роль.</param>
Role FetchRole(Guid sid);

/// <summary>
/// Получить роль пользователей по ключу.
/// </summary>
/// <param name="sid">Роль.</param>
Task<Role> FetchRoleAsync(Guid sid);

/// <summary>
/// Удаление роли пользователей.
/// </summary>
/// <param name="role">Роль.</param>
void DeleteRole(string role);

/// <summary>
/// Удаление роли пользователей.
/// </summary>
/// <param name="role">Роль.</param>
Task DeleteRoleAsync(string role);

/// <summary>
/// Роли пользователей изменились.
/// </summary>
event EventHandler RolesChanged;
}
}
