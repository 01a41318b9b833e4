using System.Threading.Tasks;

namespace CarControl.Microservices
{
    /// <summary>
    /// These enums are passed to StartupAsync and InstallationAsync to pick the direction of the
    /// operation.
    /// </summary>
    public enum StartupType
    {
        Enable,
        Disable
    }

    public enum InstallType
    {
        Install,
        UnInstall
    }

    /// <summary>
    /// A stopped service may still be installed. Running and Stopped describe the state of an
    /// installed service.
    /// </summary>
    public enum MicroserviceStatus
    {
        Installed,
        UnInstalled,
        Running,
        Stopped
    }

    /// <summary>
    /// Интерфейс управления микросервисом
    /// </summary>
    public interface IMicroserviceManager
    {
        /// <summary>
        /// Returns a single status, so only one of the four states is reported at a time.
        /// </summary>
        MicroserviceStatus GetStatus();

        /// <summary>
        /// Запуск/остановка микросервиса
        /// </summary>
        Task StartupAsync(StartupType type);

        /// <summary>
        /// Установка/удаление микросервиса в систему
        /// </summary>
        Task InstallationAsync(InstallType type);
    }
}
