namespace Recar2.Core
{
    /// <summary>
    /// Выделение формата исключений, которые необходимо репортить пользователю.
    /// По факту - IErrorInfoException
    /// </summary>
    public interface IDisplayedException
    {
        /// <summary>
        /// Text shown to the user; IsSilent marks exceptions that are not displayed.
        /// </summary>
        string DisplayMessage { get; }
        bool IsSilent { get; }
    }
}
