namespace CarControl.Framework
{
    /// <summary>
    /// Hint telling the trigger engine whether a step should preferably run synchronously or
    /// asynchronously.
    /// </summary>
    public enum ExecuteMode
    {
        PreferSync, // предпочитаю просинхронить
        PreferAsync // предпочитаю асинхронно
    }
}
