using System;
using System.Threading;
using Dalledor.Verify;

namespace Recar2.Protection
{
    /// <summary>
    /// Сервис автоматического отключения ключа при истечении времени действия лицензии.
    /// </summary>
    internal sealed class LicenseValidityWatcher : IDisposable
    {
        private readonly IProtectionService _protectionService;

        private readonly TimeSpan _period;

        private readonly Timer _timer;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="protectionService">Сервис защиты.</param>
        /// <param name="period">Период проверки состояния лицензии.</param>
        /// <param name="autoStart">Признак необходимости автоматического запуска работы сервиса.</param>
        /// <exception cref="ArgumentOutOfRangeException">Параметр <paramref name="period"/> имеет недопустимое значение.</exception>
        public LicenseValidityWatcher(IProtectionService protectionService, TimeSpan period, bool autoStart = true)
        {
            Argument.IsNotNull(protectionService, "protectionService");
            Argument.IsTrue(period > TimeSpan.Zero, "period", "Period must be greater than zero.");

            _protectionService = protectionService;

            _period = period;

            _timer = new Timer(OnTimerTick, null, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);

            if (autoStart)
            {
                Start();
            }
        }

        /// <summary>
        /// Запускает наблюдение.
        /// </summary>
        public void Start()
        {
            _timer.Change(TimeSpan.Zero, _period);
        }

        /// <summary>
        /// Останавливает наблюдение.
        /// </summary>
        public void Stop()
        {
            _timer?.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
        }

        private void OnTimerTick(object state)
        {
            _protectionService.ValidAllowDate();
        }

        #region IDisposable Members

        /// <summary>
        /// Признак того, что объект уже был освобожден.
        /// </summary>
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Освобождает все ресурсы, используемые объектом.
        /// </summary>
        public void Dispose()
        {
            if (!IsDisposed)
            {
                IsDisposed = true;

                Stop();

                _timer?.Dispose();
            }
        }

        #endregion
    }
}
