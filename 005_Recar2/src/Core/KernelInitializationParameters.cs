using System;
using System.Reflection;
using Dalledor;
using Dalledor.Framework;
using Dalledor.Imaging;
using Recar2.Algorithms;
using Recar2.Models;
using Recar2.Protection;

namespace Recar2.Core
{
    using IKnownPlatesListProvider = Recar2.Algorithms.IKnownPlatesListProvider;

    /// <summary>
    /// Параметры инициализации ядра НСРАС (Recar2).
    /// </summary>
    internal sealed class KernelInitializationParameters
    {
        /// <summary>
        /// Значение максимального количества доступных каналов в лицензии.
        /// </summary>
        private const int ChannelMaxCount = 16;
        
        /// <summary>
        /// Значение количества каналов обработки изображений без видео по умолчанию.
        /// </summary>
        private int _imageProcessChannelCount;

        /// <summary>
        /// Значение количества каналов обработки потокового видео по умолчанию.
        /// </summary>
        private int _videoProcessChannelCount;

        /// <summary>
        /// Значение количества каналов только для просмотра потокового видео по умолчанию.
        /// </summary>
        private int _videoOnlyViewChannelCount;

        /// <summary>
        /// Значение количества каналов для мониторинга состояния мест парковки.
        /// </summary>
        private int _parkingMonitoringChannelCount;
        
        /// <summary>
        /// Stored value may lie outside the permitted window, so the getter clamps it again on
        /// every read and writes the clamped value back.
        /// </summary>
        private TimeSpan _licenseValidityCheckPeriod;
        
        /// <summary>
        /// Минимально допустимое значение периода проверки актуальности лицензии.
        /// </summary>
        private static readonly TimeSpan _minLicenseValidityCheckPeriod = TimeSpan.FromMinutes(10);

        /// <summary>
        /// Максимально допустимое значение периода проверки актуальности лицензии.
        /// </summary>
        private static readonly TimeSpan _maxLicenseValidityCheckPeriod = TimeSpan.FromHours(3);

        /// <summary>
        /// Создает новый экземпляр класса <see cref="KernelInitializationParameters"/> со значениями параметров по умолчанию.
        /// </summary>
        public KernelInitializationParameters()
        {
            // Every channel count starts at the licence maximum of 16; the setters can only lower
            // it within 0..16.
            _imageProcessChannelCount = ChannelMaxCount;
            _videoProcessChannelCount = ChannelMaxCount;
            _videoOnlyViewChannelCount = ChannelMaxCount;
            _parkingMonitoringChannelCount = ChannelMaxCount;
            UseIntegratedLogSubsystem = true;
            LogSystemInfo = true;
            // Goes through the setter, so the default of 10 minutes is subject to the same
            // clamping as any later value.
            LicenseValidityCheckPeriod = _minLicenseValidityCheckPeriod;
        }
        
        /// <summary>
        /// Возвращает или задает вид запускаемой программы.
        /// </summary>
        public ProgramKind ProgramKind { get; set; }

        /// <summary>
        /// Возвращает или задает полный путь до каталога журналов.
        /// </summary>
        public string LogDirectory { get; set; }

        /// <summary>
        /// Возвращает или задает признак планшетного режима работы.
        /// </summary>
        public bool IsTablet { get; set; }

        /// <summary>
        /// Возвращает или задает интерфейс обслуживания активации сервиса защиты.
        /// </summary>
        public IProtectionActivateController ProtectionActivateController { get; set; }
        
        /// <summary>
        /// Возвращает или задает интерфейс сервиса защиты.
        /// </summary>
        public IProtectionService ProtectionService { get; set; }
        
        /// <summary>
        /// Возвращает или задает поставщик списков. 
        /// </summary>
        [CanBeNull]
        public IKnownPlatesListProvider KnownPlatesListProvider { get; set; }
        
        /// <summary>
        /// Возвращает или задает ссылку на распределитель памяти для данных изображений.
        /// </summary>
        [CanBeNull]
        public IReadOnlyReference<IImageDataAllocator> ImageDataAllocatorReference { get; set; }
        
        /// <summary>
        /// Возвращает или задает сборку, содержащую номер версии.
        /// </summary>
        public Assembly VersionAssembly { get; set; }

        /// <summary>
        /// Возвращает или задает количество каналов обработки изображений без видео.
        /// </summary>
        public int ImageProcessChannelCount
        {
            get => _imageProcessChannelCount;
            set
            {
                // Both bounds are inclusive here: 0 turns the channel kind off and 16 is the
                // largest accepted count.
                Verify.Argument.IsInRange(0, value, ChannelMaxCount, nameof(value));
                _imageProcessChannelCount = value;
            }
        }

        /// <summary>
        /// Возвращает или задает количество каналов обработки потокового видео.
        /// </summary>
        public int VideoProcessChannelCount
        {
            get => _videoProcessChannelCount;
            set
            {
                Verify.Argument.IsInRange(0, value, ChannelMaxCount, nameof(value));
                _videoProcessChannelCount = value;
            }
        }

        /// <summary>
        /// Возвращает или задает количество каналов только для просмотра потокового видео.
        /// </summary>
        public int VideoOnlyViewChannelCount
        {
            get => _videoOnlyViewChannelCount;
            set
            {
                Verify.Argument.IsInRange(0, value, ChannelMaxCount, nameof(value));
                _videoOnlyViewChannelCount = value;
            }
        }

        /// <summary>
        /// Возвращает или задает количество каналов для мониторинга состояния мест парковки.
        /// </summary>
        public int ParkingMonitoringChannelCount 
        {
            get => _parkingMonitoringChannelCount;
            set
            {
                Verify.Argument.IsInRange(0, value, ChannelMaxCount, nameof(value));
                _parkingMonitoringChannelCount = value;                
            }
        }

        /// <summary>
        /// Возвращает или задает признак, используется ли интегрированная подсистема журналирования.
        /// </summary>
        public bool UseIntegratedLogSubsystem { get; set; }

        /// <summary>
        /// Возвращает или задает признак, записывается ли информация о системе в журнал при запуске.
        /// </summary>
        public bool LogSystemInfo { get; set; }

        /// <summary>
        /// Возвращает или задает признак, разрешено ли работать с удаленными ключами.
        /// </summary>
        public bool AllowRemoteKeys { get; set; }

        /// <summary>
        /// Возвращает или задает признак, следует ли приводить комбинации неразличимых символов к цириллице.
        /// </summary>
        public bool DenormalizeToCyrillic { get; set; }

        /// <summary>
        /// Возвращает или задает полный путь к файлу лицензии устройства.
        /// </summary>
        [CanBeNull]
        public string LicenseFileLocation { get; set; }

        /// <summary>
        /// Возвращает или задает период проверки актуальности лицензии.
        /// </summary>
        public TimeSpan LicenseValidityCheckPeriod
        {
            get
            {
                // Values below 10 minutes are raised to 10 minutes, for example 5 minutes reads
                // back as 10.
                if (_licenseValidityCheckPeriod < _minLicenseValidityCheckPeriod)
                {
                    _licenseValidityCheckPeriod = _minLicenseValidityCheckPeriod;
                    return _minLicenseValidityCheckPeriod;
                }

                // Values above 3 hours are cut to 3 hours, for example 5 hours reads back as 3
                // hours.
                if (_licenseValidityCheckPeriod > _maxLicenseValidityCheckPeriod)
                {
                    _licenseValidityCheckPeriod = _maxLicenseValidityCheckPeriod;
                    return _maxLicenseValidityCheckPeriod;
                }

                return _licenseValidityCheckPeriod;
            }
            set
            {
                // The setter clamps rather than throws, so an out-of-range period is silently
                // replaced by the nearest bound.
                if (value < _minLicenseValidityCheckPeriod)
                {
                    _licenseValidityCheckPeriod = _minLicenseValidityCheckPeriod;
                    return;
                }

                if (value > _maxLicenseValidityCheckPeriod)
                {
                    _licenseValidityCheckPeriod = _maxLicenseValidityCheckPeriod;
                    return;
                }

                _licenseValidityCheckPeriod = value;
            }
        }
    }
}
