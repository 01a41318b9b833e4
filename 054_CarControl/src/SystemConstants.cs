/*
 * Application-wide constants: user names and length limits, file name and date formats, free disk
 * space thresholds and a UI color.
 */
using System.Drawing;
using Dalledor;
using Dalledor.Diagnostics.Logs;
using Dalledor.Localization;

namespace CarControl
{
    public static class SystemConstants
    {
        public const string DalledorCompanyName = "Dalledor";
        public const string AutomarshalApplicationProfileName = "Automarshal";
        public const string EnglishAutomarshalApplicationName = "Automarshal";

        public const string AdminUsername = "admin";
        public const string SystemUsername = "system";
        public const string GuestUsername = "guest";

        public const string DefaultAdminPassword = "admin";

        public const int MinPasswordLength = 0;

        public const int MinUsernameLength = 4;

        public const int MaxUsernameLength = 25;

        public const int MaxPasswordLength = 25;

        public const int MaxPlateLength = 20;

        public const int MaxUserDisplayNameLength = 50;

        public const int MaxStrongNameLength = 100;

        /// <summary>
        /// The date part yields an eight-digit date, an underscore, then hours, minutes, seconds
        /// and hundredths, followed by the numbered arguments joined by underscores.
        /// </summary>
        public const string DefaultImageShortFileNameFormat = "{0:yyyyMMdd_HHmmssff}_{1}_{2}";

        public const string DefaultImageFullFileNameFormat = "{0:yyyyMMdd_HHmmssff}_{1}_{2}_{3}_{4}";

        public const string DefaultDateTimeFormat = "{0:yyyyMMdd_HHmmssff}";

        public const string DateTimeFormat = "dd.MM.yyyy HH:mm";

        public const string DateFormat = "dd.MM.yyyy";

        /// <summary>
        /// 10 MiB, i.e. 10 × 1024 × 1024 = 10,485,760 bytes; the L suffix makes the product a long.
        /// </summary>
        public const long RequiredSpace = 10L * 1024 * 1024;

        /// <summary>
        /// 100 MiB, or 104,857,600 bytes.
        /// </summary>
        public const long WarningSpace = 100L * 1024 * 1024;

        public const bool IsManualRecognitionEnabledOnVideoView = true;

        /// <summary>
        /// Opaque light gray.
        /// </summary>
        public static readonly Color ReadOnlyBackground = Color.FromArgb(255, 235, 235, 235);

    }
}
