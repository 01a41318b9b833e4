namespace Recar2.Onvif
{
    /// <summary>
    /// Состояние DeviceNode.
    /// </summary>
    public enum DeviceNodeState
    {
        /// <summary>
        /// Статус не известен.
        /// </summary>
        Unknown,

        /// <summary>
        /// Выполняется получение данных.
        /// </summary>
        Updating,

        /// <summary>
        /// Ошибка при получении данных.
        /// </summary>
        Error,

        /// <summary>
        /// Необходима авторизация на устройстве.
        /// </summary>
        AuthorizationRequired,

        /// <summary>
        /// Готов к работе.
        /// </summary>
        Ready
    }
}
