using System;

namespace CarControl.DataStorage
{
	/// <summary>
/// <ru>
/// Пользователь.
/// </ru>
/// </summary>
public interface IUser : IIdentifiable<long>
{
/// <summary>
/// <ru>
/// Имя пользователя.
/// </ru>
/// </summary>
String Username{ get; }

/// <summary>
/// <ru>
/// Имя камуфляжа.
/// </ru>
/// </summary>
String DisplayName{ get; }

/// <summary>
/// <ru>
/// Состояние (Активен/Не активен).
/// </ru>
/// </summary>
Boolean IsActive{ get; }

/// <summary>
/// <ru>
/// Удален.
/// </ru>
/// </summary>
Boolean IsDeleted{ get; }

/// <summary>
/// <ru>
/// Дата создания.
/// </ru>
/// </summary>
DateTime CreatedOn{ get; }

/// <summary>
/// <ru>
/// Дата обновления.
/// </ru>
/// </summary>
DateTime? UpdatedOn{ get; }

/// <summary>
/// <ru>
/// Дата удаления.
/// </ru>
/// </summary>
DateTime? DeletedOn{ get; }

/// <summary>
/// <ru>
/// SID пользователя в системе безопасности
/// </ru>
/// </summary>
Guid SID{ get; }
}
}
