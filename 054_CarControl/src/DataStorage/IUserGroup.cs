using System;
using System.Collections.Generic;

namespace CarControl.DataStorage
{
	/// <summary>
/// Группа пользователей.
/// </summary>
public interface IUserGroup : IIdentifiable<long>
{
/// <summary>
/// <ru>
/// Имя.
/// </ru>
/// </summary>
String Name{ get; }

/// <summary>
/// <ru>
/// Имя камуфляжа.
/// </ru>
/// </summary>
String DisplayName{ get; }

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
/// Пользователи системы безопасности.
/// </summary>
IReadOnlyList<ISecurityIdetificator> SecuritySystemUsers{ get; }

/// <summary>
/// SID группы в системе безопасности.
/// </summary>
Guid SID { get; }
}
}
