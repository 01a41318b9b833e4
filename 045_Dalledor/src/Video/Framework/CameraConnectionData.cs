namespace Dalledor.Video.Framework
{
    /// <summary>
    /// Параметры подключения к веб-камере по IP.
    /// </summary>
    public sealed class CameraConnectionData
    {
        #region Свойства

        /// <summary>
        /// IP-адрес камеры.
        /// </summary>
        public string Host { get; set; }

        /// <summary>
        /// Логин.
        /// </summary>
        public string Login { get; set; }

        /// <summary>
        /// Пароль.
        /// </summary>
        public string Password { get; set; }

        #endregion

        #region Конструкторы

        /// <summary>
        /// <see cref="CameraConnectionData"/>
        /// </summary>
        /// <param name="host">IP-адрес камеры.</param>
        /// <param name="login">Логин.</param>
        /// <param name="password">Пароль.</param>
        public CameraConnectionData(string host, string login, string password)
        {
            Host = host;
            Login = login;
            Password = password;
        }

        #endregion
    }
}
