/*
 * Carries a ProtectionErrorCode and builds two texts from the enum helpers. Message is taken from
 * the invariant locale, for logs, and DisplayMessage from the current locale, for the user. The
 * optional args fill placeholders in both texts.
 */
namespace Recar2.ActivateTrial
{
    using Dalledor.Verify;

    using System;
    using System.Globalization;
    using System.Linq;

    using Dalledor.Localization;

    /// <summary>
    /// Исключения зашиты ПО.
    /// </summary>
    public class ProtectionException : Exception
    {
        /// <summary>
        /// Assigned once in the static constructor and shared by every instance.
        /// </summary>
        private static readonly ILocale InvariantLocale;
        public ProtectionErrorCode ErrorCode { get; }
        public string DisplayMessage { get; } 
        /// <summary>
        /// Settable flag that nothing in this document reads.
        /// </summary>
        public bool IsSilent { get; set; }

        /// <summary>
        /// Locales load once per process. The invariant locale, used for Exception.Message in logs,
        /// falls back to the first known locale, or to Locales.Fallback if none loaded.
        /// </summary>
        static ProtectionException()
        {
            Locales.LoadFromAssembly(typeof(ProtectionException).Assembly);
            InvariantLocale = Locales.Known.FirstOrDefault(locale => locale.Culture.Equals(CultureInfo.InvariantCulture))
                ?? Locales.Known.FirstOrDefault() ?? Locales.Fallback;
        }


        /// <summary>
        /// args fill the format placeholders. For example, a text containing "{0}" with arg 5 gets
        /// "5" in both Message and DisplayMessage.
        /// </summary>
        public ProtectionException(ProtectionErrorCode errorCode, Exception innerException, params object[] args)
            : base(string.Format(errorCode.GetLocalizeString(InvariantLocale), args), innerException)
        {
            ErrorCode = errorCode;
            DisplayMessage = string.Format(ErrorCode.GetLocalizeString(Locale.Current), args);
        }

        /// <summary>
        /// Even with no args the text goes through string.Format, so any braces in the localized
        /// text must be escaped or have matching args.
        /// </summary>
        public ProtectionException(ProtectionErrorCode errorCode, params object[] args)
            : base(string.Format(errorCode.GetLocalizeString(InvariantLocale), args))
        {
            ErrorCode = errorCode;
            DisplayMessage = string.Format(ErrorCode.GetLocalizeString(Locale.Current), args);
        }

        /// <summary>
        /// A call with just a code and an inner exception binds to this exact overload, as in
        /// Core.ActivateTrial. The text is not formatted, so braces stay literal.
        /// </summary>
        public ProtectionException(ProtectionErrorCode errorCode, Exception innerException)
            : base(errorCode.GetLocalizeString(InvariantLocale), innerException)
        {
            ErrorCode = errorCode;
            DisplayMessage = ErrorCode.GetLocalizeString(Locale.Current);
        }

    }
}
