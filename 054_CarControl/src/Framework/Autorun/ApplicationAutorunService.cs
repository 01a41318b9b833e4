/*
 * Reads and writes this application's autorun entry for the current Windows user. It uses two
 * registry values named after ApplicationName: a string in the Run key holding the quoted
 * executable path followed by space-joined arguments, and a 12-byte binary in the StartupApproved
 * key whose bit 0 of the first byte marks the entry as disabled. Both public properties go to the
 * registry on every access, with no cached state. Each setter rewrites both values and reads the
 * other half back first, so changing the arguments keeps the enabled state and vice versa.
 * Exceptions that IsCritical does not flag are logged and swallowed: getters then return false or
 * an empty list, and setters return silently.
 */
namespace CarControl.Framework.Autorun
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using Microsoft.Win32;
    using Dalledor;
    using Dalledor.Diagnostics.Logs;
    using Argument = Dalledor.Verify.Argument;

    /// <summary>
    /// Сервис, работающий на уровне приложения и позволяющий автоматизировать взаимодействие с системными механизмами автозагрузки приложения.
    /// </summary>
    public sealed class ApplicationAutorunService : IApplicationAutorunService
    {
        /// <summary>
        /// Конструктор <see cref="ApplicationAutorunService"/> используя <see cref="Assembly.GetEntryAssembly()"/> для получения пути к исполняемому файлу приложения.
        /// <para>
        /// Если пакет запускается как Windows-сервис, метод <see cref="Assembly.GetEntryAssembly()"/> вернет null.
        /// </para>
        /// </summary>
        /// <param name="applicationName">Имя приложения, запись о котором будет располагаться в системной базе данных автозагрузки.</param>
        /// <exception cref="NullReferenceException"><paramref name="applicationName"/> is <c>null</c> or empty.</exception>
        public ApplicationAutorunService(string applicationName)
        {
            // The name is validated before any state is set; the path comes from the entry
            // assembly rather than from the caller.
            Argument.IsNeitherNullNorWhitespace(applicationName, nameof(applicationName));
            this.ApplicationName = applicationName;
            this.ExecutablePath = GetExecutablePath();
        }

        /// <summary>
        /// Конструктор <see cref="ApplicationAutorunService"/>.
        /// <para>
        /// Если пакет запускается как Windows-сервис, метод <see cref="Assembly.GetEntryAssembly()"/> вернет null.
        /// </para>
        /// </summary>
        /// <param name="applicationName">Имя приложения, запись о котором будет располагаться в системной базе данных автозагрузки.</param>
        /// <param name="executablePath">Полный путь к исполняемому файлу приложения.</param>
        /// <exception cref="NullReferenceException"><paramref name="applicationName"/> is <c>null</c> or empty.</exception>
        /// <exception cref="NullReferenceException"><paramref name="executablePath"/> is <c>null</c> or empty.</exception>
        public ApplicationAutorunService(string applicationName, string executablePath)
        {
            Argument.IsNeitherNullNorWhitespace(applicationName, nameof(applicationName));
            Argument.IsNeitherNullNorWhitespace(executablePath, nameof(executablePath));
            this.ApplicationName = applicationName;
            this.ExecutablePath = executablePath;
        }

        /// <summary>
        /// Имя приложения, запись о котором располагается в системной базе данных автозагрузки.
        /// </summary>
        [NotNull]
        public string ApplicationName { get; }

        /// <summary>
        /// Полный путь к исполняемому файлу приложения.
        /// </summary>
        [NotNull]
        public string ExecutablePath { get; }

        /// <summary>
        /// Параметры командной строки, переданные приложению при запуске.
        /// </summary>
        [NotNull]
        public IReadOnlyList<string> CommandLineArguments
        {
            // No caching: every read parses the Run value again, so edits made outside this class
            // are seen at once.
            get => this.GetCommandLineArguments();
            set => this.SetCommandLineArguments(value);
        }

        /// <summary>
        /// Включено ли автоматическое выполнение приложения при входе Windows в систему.
        /// </summary>
        public bool IsAutorun
        {
            get => this.GetAutorun();
            // Setting this re-reads the current arguments from the registry and writes them back
            // unchanged together with the new state.
            set => this.SetAutorun(value, this.CommandLineArguments);
        }

        private IReadOnlyList<string> GetCommandLineArguments()
        {
            // The same empty read-only list is returned for a missing key, a missing or blank
            // value, a value with nothing after the path, and any handled error.
            var defaultValue = Array.AsReadOnly(Array.Empty<string>());
            try
            {
                using var applicationAutorunKey = Registry.CurrentUser.OpenSubKey(ApplicationAutorunKey, false);
                if (applicationAutorunKey == null)
                    return defaultValue;

                const char separator = ' ';
                if (applicationAutorunKey.GetValue(this.ApplicationName) is string applicationAutorunValue && !String.IsNullOrWhiteSpace(applicationAutorunValue))
                {
                    // Everything after the last double quote is taken as arguments. Example: for
                    // "C:\a.exe" -x -y the last quote is at index 9, the remainder " -x -y" trims
                    // to "-x -y" and splits into ["-x", "-y"]. With no quote at all, LastIndexOf
                    // gives -1, so the whole value is treated as arguments. An argument that
                    // contains a space comes back as two items.
                    int separatorIndex = applicationAutorunValue.LastIndexOf("\"");
                    int commandLineStartIndex = separatorIndex + 1;
                    // When the closing quote is the last character, the start index equals Length,
                    // the check fails, and the empty list is returned.
                    if (commandLineStartIndex <= applicationAutorunValue.Length - 1)
                    {
                        string commandLineArgsString = applicationAutorunValue.Remove(0, commandLineStartIndex).Trim();
                        return String.IsNullOrWhiteSpace(commandLineArgsString)
                            ? defaultValue
                            : Array.AsReadOnly(commandLineArgsString.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries));
                    }
                }

                return defaultValue;
            }
            catch (Exception error) when (!error.IsCritical())
            {
                Log.Error($"{nameof(ApplicationAutorunService)}.{nameof(this.GetCommandLineArguments)}() failed.", error);
                return defaultValue;
            }
        }

        private void SetCommandLineArguments(IReadOnlyList<string> cmdLineArgs)
        {
            Argument.IsNotNull(cmdLineArgs, nameof(cmdLineArgs));
            // The current enabled state is read first, so replacing the arguments does not turn
            // autorun on or off.
            this.SetAutorun(this.IsAutorun, cmdLineArgs);
        }

        /// <summary>
        /// n must be 0..7. Example: value 0x03, n = 1 gives (3 &gt;&gt; 1) &amp; 1 = 1, so true.
        /// </summary>
        private static bool GetBit(byte value, int n)
        {
            Argument.IsInRange(0, n, 7, nameof(n));
            return ((value >> n) & 1) > 0;
        }

        /// <summary>
        /// Example: value 0x01, n = 0, bit false gives mask 1, and 0x01 &amp; ~1 = 0x00; with bit
        /// true the bit is OR-ed in instead.
        /// </summary>
        private static void SetBit(ref byte value, int n, bool bit)
        {
            Argument.IsInRange(0, n, 7, nameof(n));
            int mask = 1 << n;
            value = bit
                ? (byte)(value | mask)
                : (byte)(value & ~mask);
        }

        private static string GetExecutablePath()
        {
            var codeBase = Assembly.GetEntryAssembly().CodeBase;
            var uri = new Uri(codeBase);
            return uri.LocalPath;
        }

        private bool GetAutorun()
        {
            try
            {
                using (var applicationAutorunKey = Registry.CurrentUser.OpenSubKey(ApplicationAutorunKey, false))
                {
                    // With no Run value the result is false, whatever StartupApproved holds.
                    if (applicationAutorunKey?.GetValue(this.ApplicationName) != null)
                    {
                        using (var applicationAutorunStateKey = Registry.CurrentUser.OpenSubKey(ApplicationAutorunStateKey, false))
                        {
                            // A missing StartupApproved value counts as enabled. A binary value
                            // counts as enabled only if it is exactly 12 bytes long and bit 0 of
                            // byte 0 is clear. Any other value type counts as disabled.
                            switch (applicationAutorunStateKey?.GetValue(this.ApplicationName))
                            {
                                case null:
                                    return true;
                                case byte[] value:
                                    const int defaultValueLength = 12;
                                    // 1.1  0 — автозагрузка разрешена, 1 — запрещена;
                                    return value.Length == defaultValueLength && !GetBit(value[0], 0);
                                default:
                                    return false;
                            }
                        }
                    }

                    return false;
                }
            }
            catch (Exception error) when (!error.IsCritical())
            {
                Log.Error($"{nameof(ApplicationAutorunService)}.{nameof(this.GetAutorun)}() failed.", error);
                return false;
            }
        }

        private void SetAutorun(bool state, IReadOnlyList<string> commandLineArguments)
        {
            Argument.IsNotNull(commandLineArguments, nameof(commandLineArguments));
            try
            {
                // The key is opened writable. If it does not exist, the return leaves the whole
                // method, so StartupApproved is not touched either.
                using (var applicationAutorunKey = Registry.CurrentUser.OpenSubKey(ApplicationAutorunKey, true))
                {
                    if (applicationAutorunKey == null)
                        return;

                    // The path is always quoted so that GetCommandLineArguments can find the
                    // argument boundary at the last quote. Example: C:\a.exe with ["-x", "-y"] is
                    // written as "C:\a.exe" -x -y.
                    string path = $"\"{this.ExecutablePath}\"";
                    string arguments;
                    if (commandLineArguments.Count == 0)
                    {
                        arguments = path;
                    }
                    else
                    {
                        string argsStr = String.Join(" ", commandLineArguments);
                        arguments = $"{path} {argsStr}";
                    }

                    applicationAutorunKey.SetValue(this.ApplicationName, arguments);
                }

                // StartupApproved is written after Run. If this key is missing, the Run value
                // written above stays in place without a state entry, which GetAutorun reads as
                // enabled.
                using (var applicationAutorunStateKey = Registry.CurrentUser.OpenSubKey(ApplicationAutorunStateKey, true))
                {
                    if (applicationAutorunStateKey == null)
                        return;

                    // An existing 12-byte value is reused so that its other bytes are preserved; a
                    // value of any other length or type is replaced by 12 zero bytes.
                    byte[] value = applicationAutorunStateKey.GetValue(this.ApplicationName) as byte[];
                    if (value == null || value.Length != 12)
                        value = new byte[12];

                    // Only bit 0 of byte 0 changes (clear for enabled, set for disabled), and both
                    // branches write the array back.
                    if (state)
                    {
                        // 1.1  0 — автозагрузка разрешена, 1 — запрещена;
                        SetBit(ref value[0], 0, false);
                        applicationAutorunStateKey.SetValue(this.ApplicationName, value);
                    }
                    else
                    {
                        SetBit(ref value[0], 0, true);
                        applicationAutorunStateKey.SetValue(this.ApplicationName, value);
                    }
                }
            }
            catch (Exception error) when (!error.IsCritical())
            {
                // The caller is not told of the failure, and by this point the Run value may
                // already have been written.
                Log.Error($"{nameof(ApplicationAutorunService)}.{nameof(this.SetAutorun)}() failed.", error);
            }
        }

        #region Fields

        /// <summary>
        /// Both paths are opened under HKEY_CURRENT_USER, and in both the value name is
        /// ApplicationName.
        /// </summary>
        private const string ApplicationAutorunKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
        private const string ApplicationAutorunStateKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\StartupApproved\Run";

        private static readonly ILog Log = LogManager.GetLog(typeof(ApplicationAutorunService));

        #endregion
    }
}
