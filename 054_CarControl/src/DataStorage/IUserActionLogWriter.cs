using System.Threading.Tasks;

namespace CarControl.DataStorage
{
	/// <summary>
/// Формирователь истории действий пользователя.
/// </summary>
public interface IUserActionLogWriter
{
/// <summary>
/// Записать данные в историю действий пользователей.
/// </summary>
/// <param name="context">Контекст истории действий пользователей.</param>
void Store(UserActionLogWriterContext context);

/// <summary>
/// Асинхронно записать данные в историю действий пользователей.
/// </summary>
/// <param name="context">Контекст истории действий пользователей.</param>
Task StoreAsync(UserActionLogWriterContext context);
}
}
