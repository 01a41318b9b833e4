using System;
using System.Globalization;
using System.Linq;
using Dalledor.Localization;
using Recar2.Core;

namespace Recar2.Protection
{
    /// <summary>
    /// Исключение, связанное с ошибками в сервисе защиты.
    /// </summary>
    public class ProtectionException : Exception, IDisplayedException
    {
        private static readonly ILocale InvariantLocale;

        /// <summary>
        /// Код ошибки. Описывает причину, вызвавшую исключение.
        /// </summary>
        public ProtectionErrorCode ErrorCode { get; }

        public string DisplayMessage { get; }

        public bool IsSilent { get; set; }

        static ProtectionException()
        {
            Locales.LoadFromAssembly(typeof(ProtectionException).Assembly);
            InvariantLocale = Locales.Known.FirstOrDefault(locale => locale.Culture.Equals(CultureInfo.InvariantCulture))
                              ?? Locales.Fallback
                              ?? Locales.Known.FirstOrDefault();
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="errorCode">Код ошибки, вызвавшей исключение.</param>
        /// <param name="innerException">Исключение, которое привело к текущему.</param>
        /// <param name="args">Аргументы форматной строки, количество и порядок которых соответствует параметрам ошибки.</param>
        public ProtectionException(ProtectionErrorCode errorCode, Exception innerException, params object[] args)
            : base(string.Format(Enums.GetLocalizeString<ProtectionErrorCode>(errorCode, InvariantLocale), args), innerException)
        {
            ErrorCode = errorCode;
            DisplayMessage = string.Format(Enums.GetLocalizeString<ProtectionErrorCode>(ErrorCode, Locale.Current), args);
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="errorCode">Код ошибки, вызвавшей исключение.</param>
        /// <param name="args">Аргументы форматной строки, количество и порядок которых соответствует параметрам ошибки.</param>
        public ProtectionException(ProtectionErrorCode errorCode, params object[] args)
            : base(string.Format(Enums.GetLocalizeString<ProtectionErrorCode>(errorCode, InvariantLocale), args))
        {
            ErrorCode = errorCode;
            DisplayMessage = string.Format(Enums.GetLocalizeString<ProtectionErrorCode>(ErrorCode, Locale.Current), args);
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="errorCode">Код ошибки, вызвавшей исключение.</param>
        /// <param name="innerException">Исключение, которое привело к текущему.</param>
        public ProtectionException(ProtectionErrorCode errorCode, Exception innerException)
            : base(Enums.GetLocalizeString<ProtectionErrorCode>(errorCode, InvariantLocale), innerException)
        {
            ErrorCode = errorCode;
            DisplayMessage = Enums.GetLocalizeString<ProtectionErrorCode>(ErrorCode, Locale.Current);
        }
    }
}
