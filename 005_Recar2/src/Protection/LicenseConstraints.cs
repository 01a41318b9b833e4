/*
 * Holds the limits of a software license, seeds them from one of two built-in default sets, and
 * moves them to and from object storage in one of two versioned formats. The constructor picks the
 * release set or the development set, and both are applied through the validating property
 * setters. Load reads the Version attribute first and Save writes it first. Each then hands the
 * object to the serializer in KnownSerializers whose Version matches, so loading a version 1 file
 * and saving it again writes version 1. Both serializers put every value except Version, AppKind
 * and IsDemoVersion under a DemoPermissions child when the license is a demo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

using Dalledor;
using Dalledor.Storage;


namespace Recar2.Protection
{
    /// <summary>
    /// Ограничения лицензии.
    /// </summary>
    internal sealed class LicenseConstraints
    {
        /// <summary>
        /// Устанавливает или возвращает тип ПО.
        /// </summary>
        [Description("Тип ПО.")]
        [DefaultValue(ProgramKind.Client)]
        public ProgramKind AppKind { get; set; }

        /// <summary>
        /// Устанавливает или возвращает максимальное количество видеоканалов.
        /// </summary>
        [Description("Количество видеоканалов.")]
        [DefaultValue(0)]
        public int VideoProcessChannelMaxCount { get; set; }

        /// <summary>
        /// Устанавливает или возвращает максимальное количество каналов обработки изображений.
        /// </summary>
        [Description("Количество каналов обработки изображений.")]
        [DefaultValue(0)]
        public int ImageProcessChannelMaxCount { get; set; }

        /// <summary>
        /// Устанавливает или возвращает максимальное количество каналов видеонаблюдения.
        /// </summary>
        [Description("Количество каналов видеонаблюдения.")]
        [DefaultValue(0)]
        public int VideoViewChannelMaxCount { get; set; }

        /// <summary>
        /// Устанавливает или возвращает максимальное количество каналов мониторинга парковки.
        /// </summary>
        [Description("Количество каналов мониторинга парковки.")]
        [DefaultValue(0)]
        public int ParkingMonitoringChannelMaxCount { get; set; }

        /// <summary>
        /// Устанавливает или возвращает дату, начиная с которой до достижения даты EndAllowedDate разрешено использовать ПО.
        /// </summary>
        [Description("Начальная дата периода.")]
        public DateTime BeginAllowedDate { get; set; }

        /// <summary>
        /// Устанавливает или возвращает дату, начиная с которой ПО запрещено использовать.
        /// </summary>
        [Description("Конечная дата периода.")]
        public DateTime EndAllowedDate { get; set; }

        /// <summary>
        /// Устанавливает или возвращает минимальное время распознавания одного изображения.
        /// </summary>
        [Description("Минимальное время распознавания одного изображения, мс.")]
        [DefaultValue(0)]
        public int ImageProcessMinDuration { get; set; }

        /// <summary>
        /// Устанавливает или возвращает максимальное количество подключаемых клиентов.
        /// </summary>
        [Description("Максимальное количество подключаемых клиентов.")]
        [DefaultValue(1)]
        public int ClientLimit { get; set; }

        /// <summary>
        /// Устанавливает или возвращает признак того, что это версия для демонстрации.
        /// </summary>
        [Obsolete]
        [Description("Демо-версия.")]
        [DefaultValue(false)]
        public bool IsDemoVersion { get; set; }

        /// <summary>
        /// Устанавливает или возвращает признак того, что доступен пошаблонный анализ скорости автомобиля.
        /// </summary>
        [Description("Измерение скорости.")]
        [DefaultValue(false)]
        public bool IsEnabledSpeedMeasure { get; set; }

        /// <summary>
        /// Устанавливает или возвращает признак того, что доступен модуль спецтранспорта.
        /// </summary>
        [Description("Распознавание спецтранспорта.")]
        [DefaultValue(false)]
        public bool IsSpecialTransportAvailable { get; set; }

        /// <summary>
        /// Устанавливает или возвращает список разрешённых сигнатур.
        /// </summary>
        [Description("Список разрешенных сигнатур")]
        [CanBeNull]
        public IReadOnlyDictionary<Signature, SignaturePermission> Signatures { get; set; }

        /// <summary>
        /// Устанавливает или возвращает признак того, что ограничение FPS активно.
        /// </summary>
        [Description("Включить ограничение FPS.")]
        [DefaultValue(false)]
        public bool IsFpsLimitEnabled { get; set; }

        /// <summary>
        /// Устанавливает или возвращает ограничение FPS.
        /// </summary>
        [Description("Ограничение FPS")]
        [DefaultValue(0.0)]
        public double FpsLimit
        {
            get => _fpsLimit;
            set
            {
                // Only negative values are turned away, and zero is accepted. Zero is also what
                // Load assigns whenever the file has no FpsLimit child. The value is kept while
                // IsFpsLimitEnabled is false, but the serializers write it only when that flag is
                // set.
                Verify.Argument.IsNotNegative(value, nameof(value));

                _fpsLimit = value;
            }
        }

        /// <summary>
        /// Устанавливает или возвращает интервал времени для ограничения по количеству.
        /// </summary>
        [Description("Интервал времени для ограничения трафика изображений.")]
        public TimeSpan TimeInterval
        {
            get => _timeInterval;
            set
            {
                // TimeInterval must be strictly positive, so TimeSpan.Zero is refused along with
                // negative spans. Every default set uses one day, and Load falls back to
                // Backwards.TimeInterval when the value or the whole ImageTrafficLimit child is
                // absent. Only an explicit zero or negative value in a file reaches this check,
                // and the resulting failure is not converted into the FormatException used for
                // signatures.
                Verify.Argument.IsTrue(value > TimeSpan.Zero, nameof(value), "Интервал времени должен быть больше нуля.");

                _timeInterval = value;
            }
        }

        /// <summary>
        /// Устанавливает или возвращает количество изображений для ограничения по количеству.
        /// </summary>
        [Description("Количество изображений для ограничения трафика изображений.")]
        [DefaultValue(0)]
        public int ImageCountLimit
        {
            get => _imageCountLimit;
            set
            {
                // Zero passes the check. It is the value in every default set and the value Load
                // assigns when the ImageTrafficLimit child is absent.
                Verify.Argument.IsNotNegative(value, nameof(value));

                _imageCountLimit = value;
            }
        }

        /// <summary>
        /// Устанавливает или возвращает максимальное количество подключаемых устройств ввода/вывода
        /// </summary>
        [Description("Максимальное количество подключаемых устройств ввода/вывода.")]
        [DefaultValue(0)]
        public int IODeviceCountLimit
        {
            get => _ioDeviceCountLimit;
            set
            {
                // All the device count limits below share this non-negative check. A new object
                // starts at 0 from Defaults, but Load reads a missing entry as 1, so a file
                // without IODeviceCountLimit yields 1, not 0.
                Verify.Argument.IsNotNegative(value, nameof(value));

                _ioDeviceCountLimit = value;
            }
        }

        /// <summary>
        /// Устанавливает или возвращает максимальное количество подключаемых LED-панелей
        /// </summary>
        [Description("Максимальное количество подключаемых LED-панелей.")]
        [DefaultValue(0)]
        public int LedPanelsCountLimit
        {
            get => _ledPanelsCountLimit;
            set
            {
                Verify.Argument.IsNotNegative(value, nameof(value));

                _ledPanelsCountLimit = value;
            }
        }

        /// <summary>
        /// Устанавливает или возвращает максимальное количество подключаемых считывателей карт
        /// </summary>
        [Description("Максимальное количество подключаемых считывателей карт.")]
        [DefaultValue(0)]
        public int CardReaderCountLimit
        {
            get => _cardReaderCountLimit;
            set
            {
                Verify.Argument.IsNotNegative(value, nameof(value));

                _cardReaderCountLimit = value;
            }
        }

        /// <summary>
        /// Устанавливает или возвращает максимальное количество подключаемых RFID-считывателей
        /// </summary>
        [Description("Максимальное количество подключаемых RFID считывателей.")]
        [DefaultValue(0)]
        public int RfidReaderCountLimit
        {
            get => _rfidReaderCountLimit;
            set
            {
                Verify.Argument.IsNotNegative(value, nameof(value));

                _rfidReaderCountLimit = value;
            }
        }

        /// <summary>
        /// Устанавливает или возвращает максимальное количество КПП модуля передний задний номер
        /// </summary>
        [Description("Максимальное количество КПП модуля передний задний номер.")]
        [DefaultValue(0)]
        public int CheckpointCountLimit
        {
            get => _checkpointCountLimit;
            set
            {
                Verify.Argument.IsNotNegative(value, nameof(value));

                _checkpointCountLimit = value;
            }
        }

        /// <summary>
        /// Устанавливает и возвращает количество подключенных камер в модуле Смарт-камера
        /// </summary>
        [Description("Максимальное количество подключенных камер в модуле Смарт-камера.")]
        [DefaultValue(0)]
        public int SmartCameraCountLimit
        {
            get => _smartCameraCountLimit;
            set
            {
                Verify.Argument.IsNotNegative(value, nameof(value));

                _smartCameraCountLimit = value;
            }
        }
        /// <summary>
        /// Устанавливает или возвращает ограничения техподдержки
        /// </summary>
        [Description("Ограничения техподдержки.")]
        [NotNull]
        public TechSupportConstraints TechSupportConstraints
        {
            get => _techSupportConstraints;
            set
            {
                // Null is refused here. V2 Load replaces the value only when the
                // TechSupportConstraints child exists. V1 Load does not assign it at all, so after
                // reading a version 1 file it keeps the value set by the constructor.
                Verify.Argument.IsNotNull(value, nameof(value));

                _techSupportConstraints = value;
            }
        }

        /// <summary>
        /// Устанавливает или возвращает ограничения периода обновления
        /// </summary>
        [Description("Ограничения периода обновления.")]
        [NotNull]
        public UpdatePeriodConstraints UpdatePeriodConstraints
        {
            get => _updatePeriodConstraints;
            set
            {
                // V2 Load builds a new value from the UpdatePeriodConstraints child when that
                // child is present and otherwise keeps the current one. V1 Load always replaces it
                // with a value derived from BeginAllowedDate.
                Verify.Argument.IsNotNull(value, nameof(value));

                _updatePeriodConstraints = value;
            }
        }

        
        /// <summary>
        /// Устанавливает или возвращает версию формата файла лицензии.
        /// </summary>
        public int Version { get; set; } = CurrentVersion;

        
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="devel"> Если истина, то используются константы отладочно-демонстрационной лицензии. </param>
        public LicenseConstraints(bool devel = false)
        {
            // The flag only decides which constant set seeds the properties. Signatures is
            // assigned by neither set and stays null, and Version keeps its initializer value of
            // CurrentVersion.
            if (devel)
                SetDevelDefaults();
            else
                SetDefaults();
        }

        /// <summary>
        /// Загружает ограничение лицензии из хранилища.
        /// </summary>
        /// <param name="reader"> Объект, считывающий данные из хранилища. </param>
        public void Load(IObjectStorageReader reader)
        {
            Verify.Argument.IsNotNull(reader, nameof(reader));

            // Version is assigned from the file before the serializer is looked up, and a file
            // without the attribute is treated as the current format, 2. If the number is unknown,
            // the exception below leaves Version holding that number, so a later Save on the same
            // object fails as well.
            Version = reader.TryReadAttribute(nameof(Version), CurrentVersion);

            // KnownSerializers holds versions 1 and 2 once each, so at most one entry can match.
            var serializer = KnownSerializers.FirstOrDefault(x => x.Version == Version);
            if (serializer == null)
                throw new FormatException("Ошибка чтения файла лицензии: неизвестная версия формата. Обновите ПО.");

            // The serializer overwrites the properties it reads. Properties it does not read keep
            // the values already on this object, which for a fresh object are the constructor
            // defaults.
            serializer.Load(this, reader);
        }

        /// <summary>
        /// Сохраняет ограничение лицензии в хранилище.
        /// </summary>
        /// <param name="writer"> Объект, записывающий данные в хранилище. </param>
        public void Save(IObjectStorageWriter writer)
        {
            Verify.Argument.IsNotNull(writer, nameof(writer));

            // The lookup comes before any write, so an unknown Version throws while the writer is
            // still untouched.
            var serializer = KnownSerializers.FirstOrDefault(x => x.Version == Version);
            if (serializer == null)
                throw new FormatException("Ошибка записи файла лицензии: неизвестная версия формата.");

            // The Version attribute goes on the outer writer, outside any DemoPermissions child,
            // which is where Load looks for it.
            writer.WriteAttribute(nameof(Version), Version);

            serializer.Save(this, writer);
        }

        /// <summary>
        /// Builds a one-line summary that starts with AppKind and adds only non-zero limits and set
        /// flags. ClientLimit, BeginAllowedDate, the update and tech support periods, the image
        /// traffic values and the signatures are never shown. With the development defaults the
        /// result is Client, VideoChannels: 4, ImageChannels: 2, ViewChannels: 1,
        /// ParkingMonitoringChannels: 1, Speed Measure, Special Transport, followed by the six
        /// device limits of 5.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();

            // AppKind always comes first with no separator, which is why each later part begins
            // with a comma and a space.
            sb.AppendFormat(
                System.Globalization.CultureInfo.InvariantCulture,
                "{0}", AppKind);
            if (VideoProcessChannelMaxCount != 0)
                sb.AppendFormat(
                    System.Globalization.CultureInfo.InvariantCulture,
                    ", VideoChannels: {0}", VideoProcessChannelMaxCount);
            if (ImageProcessChannelMaxCount != 0)
                sb.AppendFormat(
                    System.Globalization.CultureInfo.InvariantCulture,
                    ", ImageChannels: {0}", ImageProcessChannelMaxCount);
            if (VideoViewChannelMaxCount != 0)
                sb.AppendFormat(
                    System.Globalization.CultureInfo.InvariantCulture,
                    ", ViewChannels: {0}", VideoViewChannelMaxCount);
            if (ParkingMonitoringChannelMaxCount != 0)
                sb.AppendFormat(
                    System.Globalization.CultureInfo.InvariantCulture,
                    ", ParkingMonitoringChannels: {0}", ParkingMonitoringChannelMaxCount);
            // DateTime.MinValue is treated as no end date and left out. This date alone is
            // formatted with the current culture, so its text can differ between machines, while
            // the counts use the invariant culture.
            if (EndAllowedDate != DateTime.MinValue)
                sb.AppendFormat(
                    System.Globalization.CultureInfo.CurrentCulture,
                    ", Expired: {0}", EndAllowedDate);
            // The FPS value appears only when the limit is enabled and is rounded to one decimal
            // place, so 12.34 is shown as FpsLimit: 12.3.
            if (IsFpsLimitEnabled)
                sb.AppendFormat(
                    System.Globalization.CultureInfo.InvariantCulture,
                    ", FpsLimit: {0:0.0}", FpsLimit);
            if (IsDemoVersion)
                sb.Append(", Demo Version");
            if (IsEnabledSpeedMeasure)
                sb.Append(", Speed Measure");
            if (IsSpecialTransportAvailable)
                sb.Append(", Special Transport");
            // These parts use interpolated strings, which format with the current culture. For the
            // non-negative integers the setters allow, the digits match the invariant output
            // above.
            if (IODeviceCountLimit != 0)
                sb.Append($", IODeviceCountLimit: {IODeviceCountLimit}");
            if (LedPanelsCountLimit != 0)
                sb.Append($", LEDPanelsCountLimit: {LedPanelsCountLimit}");
            if (CardReaderCountLimit != 0)
                sb.Append($", CardReaderCountLimit: {CardReaderCountLimit}");
            if (RfidReaderCountLimit != 0)
                sb.Append($", RfidReaderCountLimit: {RfidReaderCountLimit}");
            if (CheckpointCountLimit != 0)
                sb.Append($", CheckpointCountLimit: {CheckpointCountLimit}");
            if (SmartCameraCountLimit != 0)
                sb.Append($", SmartCameraCountLimit: {SmartCameraCountLimit}");
            return sb.ToString();
        }

        /// <summary>
        /// Assigns every release default through the public setters, so the same checks apply as
        /// for values read from a file. TimeInterval has to be assigned here because its backing
        /// field starts as TimeSpan.Zero, which the setter would never accept.
        /// </summary>
        private void SetDefaults()
        {
            AppKind = Defaults.AppKind;
            ClientLimit = Defaults.ClientLimit;
            IsDemoVersion = Defaults.IsDemoVersion;
            IsEnabledSpeedMeasure = Defaults.IsEnabledSpeedMeasure;
            IsSpecialTransportAvailable = Defaults.IsSpecialTransportAvailable;
            VideoProcessChannelMaxCount = Defaults.VideoProcessChannelMaxCount;
            ImageProcessChannelMaxCount = Defaults.ImageProcessChannelMaxCount;
            VideoViewChannelMaxCount = Defaults.VideoViewChannelMaxCount;
            ParkingMonitoringChannelMaxCount = Defaults.ParkingMonitoringChannelMaxCount;
            BeginAllowedDate = Defaults.BeginAllowedDate;
            EndAllowedDate = Defaults.EndAllowedDate;
            IsFpsLimitEnabled = Defaults.IsFpsLimitEnabled;
            FpsLimit = Defaults.FpsLimit;
            ImageProcessMinDuration = Defaults.ImageProcessMinDuration;
            TimeInterval = Defaults.TimeInterval;
            ImageCountLimit = Defaults.ImageCountLimit;
            UpdatePeriodConstraints = Defaults.UpdatePeriodConstraints;
            TechSupportConstraints = Defaults.TechSupportConstraints;
            IODeviceCountLimit = Defaults.IODeviceCountLimit;
            LedPanelsCountLimit = Defaults.LedPanelsCountLimit;
            CardReaderCountLimit = Defaults.CardReaderCountLimit;
            RfidReaderCountLimit = Defaults.RfidReaderCountLimit;
            CheckpointCountLimit = Defaults.CheckpointCountLimit;
            SmartCameraCountLimit = Defaults.SmartCameraCountLimit;
        }

        /// <summary>
        /// Covers the same list as SetDefaults, fed from DevelDefaults. The two methods must stay
        /// in step when a property is added, because a property left out keeps its field default,
        /// such as null for the two constraint objects.
        /// </summary>
        private void SetDevelDefaults()
        {
            AppKind = DevelDefaults.AppKind;
            ClientLimit = DevelDefaults.ClientLimit;
            IsDemoVersion = DevelDefaults.IsDemoVersion;
            IsEnabledSpeedMeasure = DevelDefaults.IsEnabledSpeedMeasure;
            IsSpecialTransportAvailable = DevelDefaults.IsSpecialTransportAvailable;
            VideoProcessChannelMaxCount = DevelDefaults.VideoProcessChannelMaxCount;
            ImageProcessChannelMaxCount = DevelDefaults.ImageProcessChannelMaxCount;
            VideoViewChannelMaxCount = DevelDefaults.VideoViewChannelMaxCount;
            ParkingMonitoringChannelMaxCount = DevelDefaults.ParkingMonitoringChannelMaxCount;
            BeginAllowedDate = DevelDefaults.BeginAllowedDate;
            EndAllowedDate = DevelDefaults.EndAllowedDate;
            IsFpsLimitEnabled = DevelDefaults.IsFpsLimitEnabled;
            FpsLimit = DevelDefaults.FpsLimit;
            ImageProcessMinDuration = DevelDefaults.ImageProcessMinDuration;
            TimeInterval = DevelDefaults.TimeInterval;
            ImageCountLimit = DevelDefaults.ImageCountLimit;
            TechSupportConstraints = DevelDefaults.TechSupportConstraints;
            UpdatePeriodConstraints = DevelDefaults.UpdatePeriodConstraints;
            IODeviceCountLimit = DevelDefaults.IODeviceCountLimit;
            LedPanelsCountLimit = DevelDefaults.LedPanelsCountLimit;
            CardReaderCountLimit = DevelDefaults.CardReaderCountLimit;
            RfidReaderCountLimit = DevelDefaults.RfidReaderCountLimit;
            CheckpointCountLimit = DevelDefaults.CheckpointCountLimit;
            SmartCameraCountLimit = DevelDefaults.SmartCameraCountLimit;
        }

        #region Вложенные типы

        /// <summary>
        /// Release starting values. The DefaultValue attributes on the properties match these, but
        /// it is these constants, through SetDefaults, that actually set the properties. Dates of
        /// DateTime.MinValue are treated as unset by ToString and by V1 Load.
        /// </summary>
        private static class Defaults
        {
            public const ProgramKind AppKind = ProgramKind.Client;

            public const int ClientLimit = 1;

            public const bool IsDemoVersion = false;

            public const bool IsEnabledSpeedMeasure = false;

            public const bool IsSpecialTransportAvailable = false;

            public const int VideoProcessChannelMaxCount = 0;

            public const int ImageProcessChannelMaxCount = 0;

            public const int VideoViewChannelMaxCount = 0;

            public const int ParkingMonitoringChannelMaxCount = 0;

            public const bool IsFpsLimitEnabled = false;

            public const double FpsLimit = 0.0;

            public const int ImageProcessMinDuration = 0;

            public const int ImageCountLimit = 0;

            public const int IODeviceCountLimit = 0;

            public const int LedPanelsCountLimit = 0;

            public const int CardReaderCountLimit = 0;

            public const int RfidReaderCountLimit = 0;

            public const int CheckpointCountLimit = 0;

            public const int SmartCameraCountLimit = 0;

            public static readonly DateTime BeginAllowedDate = DateTime.MinValue;

            public static readonly DateTime EndAllowedDate = DateTime.MinValue;

            /// <summary>
            /// One day, which is positive as the TimeInterval setter requires.
            /// </summary>
            public static readonly TimeSpan TimeInterval = TimeSpan.FromDays(1);

            public static readonly TechSupportConstraints TechSupportConstraints = TechSupportConstraints.NoTechSupport;

            public static readonly UpdatePeriodConstraints UpdatePeriodConstraints = UpdatePeriodConstraints.Unlimited;
        }

        /// <summary>
        /// Development values: a client limit of 3, every channel kind enabled, both optional
        /// modules switched on and a limit of 5 for each device kind. The dates, interval and
        /// support terms are the same as in the release set.
        /// </summary>
        private static class DevelDefaults
        {
            public const ProgramKind AppKind = ProgramKind.Client;

            public const int ClientLimit = 3;

            public const bool IsDemoVersion = false;

            public const bool IsEnabledSpeedMeasure = true;

            public const bool IsSpecialTransportAvailable = true;

            public const int VideoProcessChannelMaxCount = 4;

            public const int ImageProcessChannelMaxCount = 2;

            public const int VideoViewChannelMaxCount = 1;

            public const int ParkingMonitoringChannelMaxCount = 1;

            public const bool IsFpsLimitEnabled = false;

            public const double FpsLimit = 0.0;

            public const int ImageProcessMinDuration = 0;

            public const int ImageCountLimit = 0;

            public const int IODeviceCountLimit = 5;

            public const int LedPanelsCountLimit = 5;

            public const int CardReaderCountLimit = 5;

            public const int RfidReaderCountLimit = 5;

            public const int CheckpointCountLimit = 5;

            public const int SmartCameraCountLimit = 5;


            public static readonly DateTime BeginAllowedDate = DateTime.MinValue;

            public static readonly DateTime EndAllowedDate = DateTime.MinValue;

            public static readonly TimeSpan TimeInterval = TimeSpan.FromDays(1);

            public static readonly TechSupportConstraints TechSupportConstraints = TechSupportConstraints.NoTechSupport;

            public static readonly UpdatePeriodConstraints UpdatePeriodConstraints = UpdatePeriodConstraints.Unlimited;
        }

        /// <summary>
        /// Public fallback values for reading license files. The serializers take dates,
        /// TimeInterval and the update period and tech support fields from here when a file lacks
        /// them. The device limits of 1 equal the literals the Load methods pass for missing
        /// counts, unlike the 0 in Defaults.
        /// </summary>
        public static class Backwards
        {
            public const ProgramKind AppKind = ProgramKind.Client;

            public const int ClientLimit = 1;

            public const bool IsDemoVersion = false;

            public const bool IsEnabledSpeedMeasure = false;

            public const bool IsSpecialTransportAvailable = false;

            public const int VideoProcessChannelMaxCount = 0;

            public const int ImageProcessChannelMaxCount = 0;

            public const int VideoViewChannelMaxCount = 0;

            public const int ParkingMonitoringChannelMaxCount = 0;

            public const bool IsFpsLimitEnabled = false;

            public const double FpsLimit = 0.0;

            public const int ImageProcessMinDuration = 0;

            public const int ImageCountLimit = 0;

            public const int IODeviceCountLimit = 1;

            public const int LedPanelsCountLimit = 1;

            public const int CardReaderCountLimit = 1;

            public const int RfidReaderCountLimit = 1;

            public const int CheckpointCountLimit = 1;

            public const int SmartCameraCountLimit = 1;

            public static readonly DateTime BeginAllowedDate = DateTime.MinValue;

            public static readonly DateTime EndAllowedDate = DateTime.MinValue;

            public static readonly TimeSpan TimeInterval = TimeSpan.FromDays(1);

            public static readonly TechSupportConstraints TechSupportConstraints = TechSupportConstraints.NoTechSupport;

            public static readonly UpdatePeriodConstraints UpdatePeriodConstraints = UpdatePeriodConstraints.Unlimited;
        }

        /// <summary>
        /// Describes one file format. Version is the number stored in the file's Version attribute
        /// and is the key that LicenseConstraints.Load and Save use to pick an implementation. Load
        /// receives an already constructed object and assigns into it instead of creating a new
        /// one.
        /// </summary>
        private interface ILicenseConstraintsSerializer
        {
            int Version { get; }

            void Save(LicenseConstraints constraints, IObjectStorageWriter writer);

            void Load(LicenseConstraints constraints, IObjectStorageReader reader);
        }

        /// <summary>
        /// The current format. Compared with version 1, it also stores the speed measure and
        /// special transport flags, plus explicit update period and tech support children, each
        /// carrying BeginDate and EndDate attributes.
        /// </summary>
        private sealed class LicenseConstraintsSerializerV2 : ILicenseConstraintsSerializer
        {
            public int Version => 2;

            public void Save(LicenseConstraints constraints, IObjectStorageWriter writer)
            {
                Verify.Argument.IsNotNull(constraints, nameof(constraints));
                Verify.Argument.IsNotNull(writer, nameof(writer));
                
                // AppKind and IsDemoVersion always go on the outer writer, so Load can read the
                // demo flag before deciding where to read everything else.
                writer.WriteParameter("AppKind", constraints.AppKind);
                writer.WriteParameter("IsDemoVersion", constraints.IsDemoVersion);
                // For a demo license, everything after IsDemoVersion goes into a DemoPermissions
                // child. Otherwise w is the outer writer itself and no child is opened. The
                // EndChildObject at the end of the method closes the child only in the demo case,
                // so every write in between must go through w and not writer.
                IObjectStorageWriter w = constraints.IsDemoVersion
                    ? writer.BeginChildObject("DemoPermissions")
                    : writer;
                w.WriteParameter("IsEnabledSpeedMeasure", constraints.IsEnabledSpeedMeasure);
                w.WriteParameter("IsSpecialTransportAvailable", constraints.IsSpecialTransportAvailable);
                w.WriteParameter("VideoProcessChannelMaxCount", constraints.VideoProcessChannelMaxCount);
                w.WriteParameter("ImageProcessChannelMaxCount", constraints.ImageProcessChannelMaxCount);
                w.WriteParameter("VideoViewChannelMaxCount", constraints.VideoViewChannelMaxCount);
                w.WriteParameter("ParkingMonitoringChannelMaxCount", constraints.ParkingMonitoringChannelMaxCount);
                w.WriteParameter("BeginAllowedDate", constraints.BeginAllowedDate);
                w.WriteParameter("EndAllowedDate", constraints.EndAllowedDate);
                
                w.WriteParameter("ClientLimit", constraints.ClientLimit);
                // The period is stored as attributes of a child object. Load reads it back only if
                // the child exists, so a file without this child leaves the loaded object with its
                // previous UpdatePeriodConstraints.
                var updatePeriodConstraintsWriter = w.BeginChildObject("UpdatePeriodConstraints");
                updatePeriodConstraintsWriter.WriteAttribute(
                    "BeginDate", constraints.UpdatePeriodConstraints.BeginDate);
                updatePeriodConstraintsWriter.WriteAttribute(
                    "EndDate", constraints.UpdatePeriodConstraints.EndDate);
                w.EndChildObject(updatePeriodConstraintsWriter);
                var techSupportConstraintsWriter = w.BeginChildObject("TechSupportConstraints");
                // The key comes from nameof and is therefore the text TechSupportKind. Renaming
                // that property changes the key, and existing files would then fall back to the
                // Backwards value on load.
                techSupportConstraintsWriter.WriteAttribute(nameof(constraints.TechSupportConstraints.TechSupportKind),
                    constraints.TechSupportConstraints.TechSupportKind);
                techSupportConstraintsWriter.WriteAttribute("BeginDate", 
                    constraints.TechSupportConstraints.BeginDate);
                techSupportConstraintsWriter.WriteAttribute("EndDate", 
                    constraints.TechSupportConstraints.EndDate);
                w.EndChildObject(techSupportConstraintsWriter);
                w.WriteParameter("IODeviceCountLimit", constraints.IODeviceCountLimit);
                // The key is spelled LEDPanelsCountLimit, unlike the property name, and both Load
                // methods read the same spelling.
                w.WriteParameter("LEDPanelsCountLimit", constraints.LedPanelsCountLimit);
                w.WriteParameter("CardReaderCountLimit", constraints.CardReaderCountLimit);
                w.WriteParameter("RfidReaderCountLimit", constraints.RfidReaderCountLimit);
                w.WriteParameter("CheckpointCountLimit", constraints.CheckpointCountLimit);
                w.WriteParameter("SmartCameraCountLimit", constraints.SmartCameraCountLimit);
                // The FpsLimit child is written only while the limit is enabled, so the IsEnabled
                // attribute inside it is always true. A disabled limit with a value of 15 is not
                // stored at all, and Load turns the missing child into a disabled limit with a
                // value of 0.
                if (constraints.IsFpsLimitEnabled)
                {
                    var childStorage = w.BeginChildObject("FpsLimit");
                    childStorage.WriteAttribute("IsEnabled", constraints.IsFpsLimitEnabled);
                    childStorage.WriteAttribute("Value", constraints.FpsLimit);
                    w.EndChildObject(childStorage);
                }

                // The image traffic child is written unconditionally, so every file saved here
                // carries MinDuration, TimeInterval and ImageCountLimit.
                var imageTrafficLimitWriter = w.BeginChildObject("ImageTrafficLimit");
                imageTrafficLimitWriter.WriteAttribute("MinDuration", constraints.ImageProcessMinDuration);
                imageTrafficLimitWriter.WriteAttribute("TimeInterval", constraints.TimeInterval);
                imageTrafficLimitWriter.WriteAttribute("ImageCountLimit", constraints.ImageCountLimit);
                w.EndChildObject(imageTrafficLimitWriter);

                // A null dictionary writes no Signatures collection at all. Load then leaves
                // Signatures unassigned, which is null on a fresh object.
                if (constraints.Signatures != null)
                    w.WriteCollection("Signatures", "Signature", constraints.Signatures,
                        (storage, current) =>
                        {
                            var sgnPermissions = current.Value;
                            // Deny entries are left out of the file. After a round
                            // trip the loaded dictionary therefore holds only the other
                            // permissions, so a missing signature has to mean the same as a
                            // forbidden one.
                            if (sgnPermissions == SignaturePermission.Deny)
                                return;

                            // Type and Id are stored as attributes and the permission as a
                            // parameter. Load reads all three without fallback values, inside the
                            // block that rethrows read errors as a FormatException.
                            var sgn = current.Key;
                            storage.WriteAttribute("Type", sgn.Type);

                            storage.WriteAttribute("Id", sgn.Id);
                            storage.WriteParameter("Permission", sgnPermissions);
                        });

                // Closes the DemoPermissions child on the outer writer after the signatures, which
                // were written inside it.
                if (constraints.IsDemoVersion)
                    writer.EndChildObject(w);
            }

            /// <summary>
            /// Reads each value with a fallback, so a partial file still loads. A missing scalar
            /// gets the literal or Backwards default passed here. A missing child object either
            /// keeps the current value (update period, tech support, signatures) or resets related
            /// values (FPS, image traffic).
            /// </summary>
            public void Load(LicenseConstraints constraints, IObjectStorageReader reader)
            {
                Verify.Argument.IsNotNull(constraints, nameof(constraints));
                Verify.Argument.IsNotNull(reader, nameof(reader));

                // A missing AppKind is read as Undefined rather than as the Client value from
                // Defaults.
                constraints.AppKind = reader.TryReadParameter("AppKind", ProgramKind.Undefined);
                constraints.IsDemoVersion = reader.TryReadParameter("IsDemoVersion", false);
                // From here on, reader points at the DemoPermissions child, so every later read,
                // including the nested children, is looked up inside it, matching how Save nests
                // them. A demo flag without that child makes the file unreadable.
                if (constraints.IsDemoVersion)
                {
                    reader = reader.TryGetChildStorage("DemoPermissions");
                    if (reader == null)
                        throw new FormatException(
                            "Ошибка чтения файла лицензии демо-версии. Некорректный файл лицензии.");
                }

                constraints.VideoProcessChannelMaxCount = reader.TryReadParameter("VideoProcessChannelMaxCount", 0);
                constraints.ImageProcessChannelMaxCount = reader.TryReadParameter("ImageProcessChannelMaxCount", 0);
                constraints.VideoViewChannelMaxCount = reader.TryReadParameter("VideoViewChannelMaxCount", 0);
                constraints.ParkingMonitoringChannelMaxCount = reader.TryReadParameter("ParkingMonitoringChannelMaxCount", 0);
                // Missing dates fall back to DateTime.MinValue from Backwards, which ToString and
                // V1 Load treat as unset.
                constraints.BeginAllowedDate = reader.TryReadParameter("BeginAllowedDate", Backwards.BeginAllowedDate);
                constraints.EndAllowedDate = reader.TryReadParameter("EndAllowedDate", Backwards.EndAllowedDate);

                // ClientLimit falls back to 1, the same value as in Defaults.
                constraints.ClientLimit = reader.TryReadParameter("ClientLimit", 1);
                // These two flags are read only by the version 2 format. V1 Load leaves them as
                // the object had them.
                constraints.IsEnabledSpeedMeasure = reader.TryReadParameter("IsEnabledSpeedMeasure", false);
                constraints.IsSpecialTransportAvailable = reader.TryReadParameter("IsSpecialTransportAvailable", false);

                var updatePeriodConstraintsStorage = reader.TryGetChildStorage("UpdatePeriodConstraints");
                if (updatePeriodConstraintsStorage != null)
                {
                    var beginDate = updatePeriodConstraintsStorage.TryReadAttribute("BeginDate", Backwards.UpdatePeriodConstraints.BeginDate);
                    var endDate = updatePeriodConstraintsStorage.TryReadAttribute("EndDate", Backwards.UpdatePeriodConstraints.EndDate);
                    constraints.UpdatePeriodConstraints = new UpdatePeriodConstraints(beginDate, endDate);
                }
                var techSupportConstraintsStorage = reader.TryGetChildStorage("TechSupportConstraints");
                if (techSupportConstraintsStorage != null)
                {
                    var techSupportKind = techSupportConstraintsStorage.TryReadAttribute(nameof(constraints.TechSupportConstraints.TechSupportKind),
                        Backwards.TechSupportConstraints.TechSupportKind);
                    var beginDate = techSupportConstraintsStorage.TryReadAttribute("BeginDate",
                        Backwards.TechSupportConstraints.BeginDate);
                    var endDate = techSupportConstraintsStorage.TryReadAttribute("EndDate",
                        Backwards.TechSupportConstraints.EndDate);
                    constraints.TechSupportConstraints = new TechSupportConstraints(techSupportKind, beginDate, endDate);
                }

                // Missing device limits become 1 here, while a new object starts with 0. For
                // example, a file without SmartCameraCountLimit loads with one smart camera
                // allowed.
                constraints.IODeviceCountLimit = reader.TryReadParameter("IODeviceCountLimit", 1);
                constraints.LedPanelsCountLimit = reader.TryReadParameter("LEDPanelsCountLimit", 1);
                constraints.CardReaderCountLimit = reader.TryReadParameter("CardReaderCountLimit", 1);
                constraints.RfidReaderCountLimit = reader.TryReadParameter("RfidReaderCountLimit", 1);
                constraints.CheckpointCountLimit = reader.TryReadParameter("CheckpointCountLimit", 1);
                constraints.SmartCameraCountLimit = reader.TryReadParameter("SmartCameraCountLimit", 1);

                // The presence of the child, not just its IsEnabled attribute, decides the result.
                // No child gives a disabled limit with value 0, and a child without IsEnabled also
                // gives disabled but keeps its stored Value.
                var subStorageForFps = reader.TryGetChildStorage("FpsLimit");
                if (subStorageForFps != null)
                {
                    constraints.IsFpsLimitEnabled = subStorageForFps.TryReadAttribute("IsEnabled", false);
                    constraints.FpsLimit = subStorageForFps.TryReadAttribute("Value", 0.0);
                }
                else
                {
                    constraints.IsFpsLimitEnabled = false;
                    constraints.FpsLimit = 0.0;
                }

                // When this child is absent, TimeInterval and ImageCountLimit are reset, but
                // ImageProcessMinDuration is not assigned and keeps the value the object already
                // had, which is 0 on a fresh object.
                var subStorageRoot = reader.TryGetChildStorage("ImageTrafficLimit");
                if (subStorageRoot != null)
                {
                    constraints.ImageProcessMinDuration = subStorageRoot.TryReadAttribute("MinDuration", 0);

                    constraints.TimeInterval = subStorageRoot.TryReadAttribute("TimeInterval",
                        Backwards.TimeInterval);

                    constraints.ImageCountLimit = subStorageRoot.TryReadAttribute("ImageCountLimit", 0);
                }
                else
                {
                    constraints.TimeInterval = Backwards.TimeInterval;
                    constraints.ImageCountLimit =0;
                }

                // Only the signature block is wrapped. Failures while reading an entry are
                // rethrown as a FormatException with the original as the inner exception, except
                // those for which IsCritical returns true. Failures from the setters above are not
                // wrapped.
                try
                {
                    var storageWithSignatures = reader.TryGetChildStorage("Signatures");
                    if (storageWithSignatures != null)
                    {
                        // A fresh dictionary is filled and assigned only at the end, so a failure
                        // midway leaves Signatures as it was before the load rather than half
                        // filled.
                        var signatures = new Dictionary<Signature, SignaturePermission>();
                        var storagesWithSignatures = storageWithSignatures.GetChildStorages();
                        foreach (var store in storagesWithSignatures)
                        {
                            var sgn = new Signature(store.ReadAttribute<string>("Type"), store.ReadAttribute<string>("Id"));

                            var sgnPermissions = store.ReadParameter<SignaturePermission>("Permission");

                            // Dictionary.Add refuses a second entry with an equal key, so two
                            // entries that produce equal Signature values make the load fail
                            // through the FormatException below.
                            signatures.Add(sgn, sgnPermissions);
                        }

                        constraints.Signatures = signatures;
                    }
                }
                catch (Exception exc) when (!exc.IsCritical())
                {
                    throw new FormatException("Ошибка чтения сигнатуры из файла лицензии. Некорректный файл лицензии.",
                        exc);
                }
            }
        }

        /// <summary>
        /// The older format. It has no speed measure or special transport flags and no tech support
        /// or update period children. Saving with Version 1 therefore leaves those values out of
        /// the file, and loading derives the update period from BeginAllowedDate.
        /// </summary>
        private sealed class LicenseConstraintsSerializerV1 : ILicenseConstraintsSerializer
        {
            public int Version => 1;

            public void Save(LicenseConstraints constraints, IObjectStorageWriter writer)
            {
                Verify.Argument.IsNotNull(constraints, nameof(constraints));
                Verify.Argument.IsNotNull(writer, nameof(writer));

                writer.WriteParameter("AppKind", constraints.AppKind);
                writer.WriteParameter("IsDemoVersion", constraints.IsDemoVersion);
                // Uses the same DemoPermissions nesting as version 2. The outer writer is closed
                // over the child at the end of the method only in the demo case.
                IObjectStorageWriter w = constraints.IsDemoVersion
                    ? writer.BeginChildObject("DemoPermissions")
                    : writer;
                w.WriteParameter("VideoProcessChannelMaxCount", constraints.VideoProcessChannelMaxCount);
                w.WriteParameter("ImageProcessChannelMaxCount", constraints.ImageProcessChannelMaxCount);
                w.WriteParameter("VideoViewChannelMaxCount", constraints.VideoViewChannelMaxCount);
                w.WriteParameter("ParkingMonitoringChannelMaxCount", constraints.ParkingMonitoringChannelMaxCount);
                w.WriteParameter("BeginAllowedDate", constraints.BeginAllowedDate);
                w.WriteParameter("EndAllowedDate", constraints.EndAllowedDate);
                w.WriteParameter("ClientLimit", constraints.ClientLimit);
                w.WriteParameter("IODeviceCountLimit", constraints.IODeviceCountLimit);
                w.WriteParameter("LEDPanelsCountLimit", constraints.LedPanelsCountLimit);
                w.WriteParameter("CardReaderCountLimit", constraints.CardReaderCountLimit);
                w.WriteParameter("RfidReaderCountLimit", constraints.RfidReaderCountLimit);
                w.WriteParameter("CheckpointCountLimit", constraints.CheckpointCountLimit);
                w.WriteParameter("SmartCameraCountLimit", constraints.SmartCameraCountLimit);
                // Same rule as version 2: only an enabled limit is stored, so a disabled one reads
                // back as 0.
                if (constraints.IsFpsLimitEnabled)
                {
                    var childStorage = w.BeginChildObject("FpsLimit");
                    childStorage.WriteAttribute("IsEnabled", constraints.IsFpsLimitEnabled);
                    childStorage.WriteAttribute("Value", constraints.FpsLimit);
                    w.EndChildObject(childStorage);
                }

                var imageTrafficLimitWriter = w.BeginChildObject("ImageTrafficLimit");
                imageTrafficLimitWriter.WriteAttribute("MinDuration", constraints.ImageProcessMinDuration);
                imageTrafficLimitWriter.WriteAttribute("TimeInterval", constraints.TimeInterval);
                imageTrafficLimitWriter.WriteAttribute("ImageCountLimit", constraints.ImageCountLimit);
                w.EndChildObject(imageTrafficLimitWriter);

                if (constraints.Signatures != null)
                    w.WriteCollection("Signatures", "Signature", constraints.Signatures,
                        (storage, current) =>
                        {
                            var sgnPermissions = current.Value;
                            if (sgnPermissions == SignaturePermission.Deny)
                                return;

                            var sgn = current.Key;
                            storage.WriteAttribute("Type", sgn.Type);

                            storage.WriteAttribute("Id", sgn.Id);
                            storage.WriteParameter("Permission", sgnPermissions);
                        });

                if (constraints.IsDemoVersion)
                    writer.EndChildObject(w);
            }

            /// <summary>
            /// Mirrors V2 Load except for the values version 1 lacks. IsEnabledSpeedMeasure,
            /// IsSpecialTransportAvailable and TechSupportConstraints are not assigned and keep
            /// whatever the object held, the constructor defaults on a fresh object.
            /// </summary>
            public void Load(LicenseConstraints constraints, IObjectStorageReader reader)
            {
                Verify.Argument.IsNotNull(constraints, nameof(constraints));
                Verify.Argument.IsNotNull(reader, nameof(reader));

                constraints.AppKind = reader.TryReadParameter("AppKind", ProgramKind.Undefined);
                constraints.IsDemoVersion = reader.TryReadParameter("IsDemoVersion", false);
                if (constraints.IsDemoVersion)
                {
                    reader = reader.TryGetChildStorage("DemoPermissions");
                    if (reader == null)
                        throw new FormatException(
                            "Ошибка чтения файла лицензии демо-версии. Некорректный файл лицензии.");
                }

                constraints.VideoProcessChannelMaxCount = reader.TryReadParameter("VideoProcessChannelMaxCount", 0);
                constraints.ImageProcessChannelMaxCount = reader.TryReadParameter("ImageProcessChannelMaxCount", 0);
                constraints.VideoViewChannelMaxCount = reader.TryReadParameter("VideoViewChannelMaxCount", 0);
                constraints.ParkingMonitoringChannelMaxCount =
                    reader.TryReadParameter("ParkingMonitoringChannelMaxCount", 0);
                constraints.BeginAllowedDate = reader.TryReadParameter("BeginAllowedDate", Backwards.BeginAllowedDate);
                constraints.EndAllowedDate = reader.TryReadParameter("EndAllowedDate", Backwards.EndAllowedDate);
                constraints.ClientLimit = reader.TryReadParameter("ClientLimit", 1);
                // Version 1 has no update period of its own. An unset BeginAllowedDate gives
                // Unlimited, and any other begin date B gives the period from B to
                // B.AddYears(LegacyUpdatePeriodInYears), that is, one year. This step must stay
                // after BeginAllowedDate is read.
                constraints.UpdatePeriodConstraints = constraints.BeginAllowedDate == DateTime.MinValue
                    ? UpdatePeriodConstraints.Unlimited
                    : new UpdatePeriodConstraints(constraints.BeginAllowedDate,
                        constraints.BeginAllowedDate.AddYears(LegacyUpdatePeriodInYears));
                constraints.IODeviceCountLimit = reader.TryReadParameter("IODeviceCountLimit", 1);
                constraints.LedPanelsCountLimit = reader.TryReadParameter("LEDPanelsCountLimit", 1);
                constraints.CardReaderCountLimit = reader.TryReadParameter("CardReaderCountLimit", 1);
                constraints.RfidReaderCountLimit = reader.TryReadParameter("RfidReaderCountLimit", 1);
                constraints.CheckpointCountLimit = reader.TryReadParameter("CheckpointCountLimit", 1);
                constraints.SmartCameraCountLimit = reader.TryReadParameter("SmartCameraCountLimit", 1);

                var subStorageForFps = reader.TryGetChildStorage("FpsLimit");
                if (subStorageForFps != null)
                {
                    constraints.IsFpsLimitEnabled = subStorageForFps.TryReadAttribute("IsEnabled", false);
                    constraints.FpsLimit = subStorageForFps.TryReadAttribute("Value", 0.0);
                }
                else
                {
                    constraints.IsFpsLimitEnabled = false;
                    constraints.FpsLimit = 0.0;
                }

                var subStorageRoot = reader.TryGetChildStorage("ImageTrafficLimit");
                if (subStorageRoot != null)
                {
                    constraints.ImageProcessMinDuration = subStorageRoot.TryReadAttribute("MinDuration", 0);

                    constraints.TimeInterval = subStorageRoot.TryReadAttribute("TimeInterval",
                        Backwards.TimeInterval);

                    constraints.ImageCountLimit = subStorageRoot.TryReadAttribute("ImageCountLimit", 0);
                }
                else
                {
                    constraints.TimeInterval = Backwards.TimeInterval;
                    constraints.ImageCountLimit = 0;
                }

                // Wrapped the same way as in version 2: entry read errors and equal keys become a
                // FormatException, and the dictionary is assigned only once every entry has been
                // read.
                try
                {
                    var storgeWithSignatures = reader.TryGetChildStorage("Signatures");
                    if (storgeWithSignatures != null)
                    {
                        var signatures = new Dictionary<Signature, SignaturePermission>();
                        var storgesWithSignatures = storgeWithSignatures.GetChildStorages();
                        foreach (var store in storgesWithSignatures)
                        {
                            var sgn = new Signature(store.ReadAttribute<string>("Type"), store.ReadAttribute<string>("Id"));

                            var sgnPermissions = store.ReadParameter<SignaturePermission>("Permission");

                            signatures.Add(sgn, sgnPermissions);
                        }

                        constraints.Signatures = signatures;
                    }
                }
                catch (Exception exc) when (!exc.IsCritical())
                {
                    throw new FormatException("Ошибка чтения сигнатуры из файла лицензии. Некорректный файл лицензии.",
                        exc);
                }
            }
        }

        #endregion


        /// <summary>
        /// The lookup table for Load and Save. Versions must be unique, because only the first
        /// match is used. A new format needs an entry here and, for new objects to use it, a
        /// matching CurrentVersion.
        /// </summary>
        private static readonly IReadOnlyList<ILicenseConstraintsSerializer> KnownSerializers =
            new ILicenseConstraintsSerializer[] { new LicenseConstraintsSerializerV1(), new LicenseConstraintsSerializerV2() };

        /// <summary>
        /// Backing fields for the validating properties. They are assigned only through the
        /// setters, so the setter checks hold for every stored value once the constructor has run.
        /// </summary>
        private double _fpsLimit;

        private TimeSpan _timeInterval;

        private int _imageCountLimit;

        private int _ioDeviceCountLimit;

        private int _ledPanelsCountLimit;

        private int _cardReaderCountLimit;

        private int _rfidReaderCountLimit;

        private int _checkpointCountLimit;

        private int _smartCameraCountLimit;

        private TechSupportConstraints _techSupportConstraints;

        private UpdatePeriodConstraints _updatePeriodConstraints;

        /// <summary>
        /// The Version of newly created objects and the version assumed for files without a Version
        /// attribute. It equals the Version of LicenseConstraintsSerializerV2.
        /// </summary>
        private const int CurrentVersion = 2;

        /// <summary>
        /// The length, in years, of the update period that V1 Load derives from BeginAllowedDate.
        /// </summary>
        private const int LegacyUpdatePeriodInYears = 1;
    }
}
