/*
 * Shared helpers for the application: localized path validation messages, workstation locking,
 * playing a sound file, help topics, making file names safe, opening Explorer, building capture
 * file names and retrying clipboard writes. Path validation is split in two: ValidateAbsolutePath
 * returns a PathValidationError code, and GetErrorMessage turns that code into localized text. All
 * localized text comes from the scope created in the static constructor.
 */
using System;
using System.Globalization;
using System.IO;
using System.Media;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Claims;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Dalledor;
using Dalledor.Diagnostics.Logs;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;

namespace CarControl.Framework
{
  public static class Utility
  {
    private static readonly LocalizationScope LocalizationScope;

    /// <summary>
    /// Справка по компонентам "Управление автомобилями".
    /// </summary>
    public static readonly HelpProvider HelpProvider;

    private static readonly ILog Log;

    /// <summary>
    /// Имя файла справки "Управление автомобилями".
    /// </summary>
    private const string HELP_FILE = "automarshal.chm";

    /// <summary>
    /// Locales from this assembly are loaded before the scope is created, because every localized
    /// message below is looked up through that scope.
    /// </summary>
    static Utility()
    {
      HelpProvider = new HelpProvider() {HelpNamespace = HELP_FILE };
      Log = LogManager.GetCurrentClassLog();

      Locales.LoadFromAssembly(typeof(Utility).Assembly);
      LocalizationScope = new LocalizationScope("Automarshal.Framework.Utility");
    }

    #region PathValidation

    /// <summary>
    /// None maps to null, meaning there is no message. Any value not listed here falls through to
    /// the generic unknown-error text.
    /// </summary>
    public static string GetErrorMessage(PathValidationError error)
    {
      switch (error)
      {
        case PathValidationError.None:
          return null;

        case PathValidationError.PathIsEmpty:
          return LocalizationScope.GetLocalizedString("PathValidationError_PathIsEmpty");

        case PathValidationError.ContainsInvalidCharacters:
          return LocalizationScope.GetLocalizedString("PathValidationError_ContainsInvalidCharacters");

        case PathValidationError.SpecifiedDriveNotFound:
          return LocalizationScope.GetLocalizedString("PathValidationError_SpecifiedDriveNotFound");

        case PathValidationError.FilePathIsTooLong:
          return LocalizationScope.GetLocalizedString("PathValidationError_FilePathIsTooLong");

        case PathValidationError.DirectoryPathIsTooLong:
          return LocalizationScope.GetLocalizedString("PathValidationError_DirectoryPathIsTooLong");

        case PathValidationError.AccessDenied:
          return LocalizationScope.GetLocalizedString("PathValidationError_AccessDenied");

        case PathValidationError.PathIsNotAbsolute:
          return LocalizationScope.GetLocalizedString("PathValidationError_PathIsNotAbsolute");

        case PathValidationError.FileNameEndsWithPathSeparator:
          return LocalizationScope.GetLocalizedString("PathValidationError_FileNameEndsWithPathSeparator");

        default:
          return LocalizationScope.GetLocalizedString("PathValidationError_Unknown");
      }
    }

    /// <summary>
    /// The checks run in a fixed order, and the first failure is returned: empty input, invalid
    /// characters or a path that is not rooted, trailing separator on a file path, drive, length,
    /// and finally what FileInfo or DirectoryInfo reject. For example, "C:\Data\" with isFilePath
    /// set fails as FileNameEndsWithPathSeparator before the drive is checked.
    /// </summary>
    public static PathValidationError ValidateAbsolutePath(string path, bool isFilePath)
    {
      if (string.IsNullOrWhiteSpace(path))
        return PathValidationError.PathIsEmpty;

      // Trimming happens after the blank check, so the path is at least one character long here,
      // and indexing its last character below is valid.
      path = path.Trim();
      bool isPathRooted;
      try
      {
        isPathRooted = Path.IsPathRooted(path);
      }
      catch (ArgumentException)
      {
        return PathValidationError.ContainsInvalidCharacters;
      }
      catch (Exception e)
      {
        if (e.IsCritical()) throw;
        return PathValidationError.Unknown;
      }
      if (!isPathRooted)
        return PathValidationError.PathIsNotAbsolute;


      char lastChar = path[path.Length - 1];
      bool endWith = lastChar == Path.DirectorySeparatorChar || lastChar == Path.AltDirectorySeparatorChar;
      if (isFilePath && endWith)
        return PathValidationError.FileNameEndsWithPathSeparator;


      try
      {
        // Only the first character is passed to DriveInfo. A drive that is not ready, or any
        // non-critical exception while building the DriveInfo, is reported as
        // SpecifiedDriveNotFound.
        var drive = new DriveInfo(path.Substring(0, 1));
        if (!drive.IsReady)
          return PathValidationError.SpecifiedDriveNotFound;
      }
      catch (Exception e)
      {
        if (e.IsCritical()) throw;
        return PathValidationError.SpecifiedDriveNotFound;
      }

      if (isFilePath)
      {
        // For a file path, the full length must stay below 260. The directory part is measured by
        // the index of the last separator: a separator at index 250 means a 250-character
        // directory, which is too long.
        if (path.Length >= 260)
          return PathValidationError.FilePathIsTooLong;

        // Path.MaxLongPath = 248, но файлы кладут в каталоге, 
        // значит проверять их нужно до maxFilePathPart.
        if (path.LastIndexOfAny(new[]{Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar}) >= 248)
          return PathValidationError.DirectoryPathIsTooLong;
      }
      else
      {
        // A trailing separator is not counted toward the limit. For example, 247 characters plus a
        // trailing separator gives length 248 and passes, while 248 characters without a separator
        // are rejected.
        int maxFilePathPart = endWith? 249 : 248;
        if (path.Length >= maxFilePathPart)
          return PathValidationError.DirectoryPathIsTooLong;
      }

      try
      {
        // The objects are created only so their constructors can raise exceptions, which the catch
        // blocks below map to error codes; the instances are discarded.
        if (isFilePath)
          new FileInfo(path);
        else
          new DirectoryInfo(path);
      }
      catch (ArgumentException)
      {
        return PathValidationError.ContainsInvalidCharacters;
      }
      catch (PathTooLongException)
      {
        if (isFilePath)
          return PathValidationError.FilePathIsTooLong;

        return PathValidationError.DirectoryPathIsTooLong;
      }
      catch (SecurityException)
      {
        return PathValidationError.AccessDenied;
      }
      catch (NotSupportedException)
      {
        return PathValidationError.ContainsInvalidCharacters;
      }
      catch (Exception e)
      {
        if (e.IsCritical()) throw;
        return PathValidationError.Unknown;
      }

      return PathValidationError.None;
    }
    #endregion


    /// <summary>
    /// Блокирует рабочую станцию.
    /// </summary>
    public static void WinLock()
    {
      // Failures, whether a false return or a non-critical exception, are only logged, so callers
      // never see them.
      try
      {
        if (!Native.User32.LockWorkStation())
        {
          Log.Error("Ошибка при блокировке Windows.");
        }
      }
      catch (Exception e) when (!e.IsCritical())
      {
        Log.Error("Ошибка при блокировке Windows.", e);
      }
    }

    /// <summary>
    /// Отправляет звуковое уведомление. Звук загружается по указанному имени файла.
    /// </summary>
    /// <param name="wavFileName">Путь к файлу со звуком.</param>
    /// <param name="errorMessage">Описание возникшей ошибки.</param>
    /// <returns>Если уведомление отправлено, то <c>true</c>, иначе - <c>false</c>.</returns>
    public static bool TrySendSoundSignal(string wavFileName, out string errorMessage)
    {
      // A missing file is reported with a localized message. A blank name is shown as '-' so that
      // the message is not empty.
      if (!File.Exists(wavFileName))
      {
        string fileNameText = string.IsNullOrWhiteSpace(wavFileName) ? "'-'" : wavFileName;
        string message = string.Format(
          CultureInfo.InvariantCulture, 
          Locale.Current.GetString(LocalizationScope + "SoundFileIsNotExistText", null), 
          fileNameText);

        errorMessage = message;
        return false;
      }

      using (var player = new SoundPlayer())
      {
        player.SoundLocation = wavFileName;
        // Load reads the file synchronously before IsLoadCompleted is checked. Exceptions thrown
        // by Load are not caught in this method.
        player.Load();

        if (player.IsLoadCompleted)
        {
          try
          {
            player.Play();
            errorMessage = null;
            return true;
          }
          catch (InvalidOperationException ioex)
          {
            // Only an InvalidOperationException with this HResult gets the localized invalid-file
            // message. Any other InvalidOperationException is logged, and its own message is
            // returned.
            const int COR_E_INVALIDOPERATION = unchecked((int)0x80131509);
            if (ioex.HResult == COR_E_INVALIDOPERATION)
            {
              string message = string.Format(
                CultureInfo.InvariantCulture,
                Locale.Current.GetString(LocalizationScope + "InvalidSoundFileErrorText", null),
                wavFileName);

              errorMessage = message;
              return false;
            }
            Log.Error($"{nameof(Utility)}: {nameof(TrySendSoundSignal)}() failed.", ioex);
            errorMessage = ioex.Message;
            return false;
          }
          catch (Exception e) when (!e.IsCritical())
          {
            Log.Error($"{nameof(Utility)}: {nameof(TrySendSoundSignal)}() failed.", e);
            errorMessage = e.Message;
            return false;
          }
        }
        else
        {
          string message = string.Format(
            CultureInfo.InvariantCulture,
            Locale.Current.GetString(LocalizationScope + "FailedLoadSoundFileText", null),
            wavFileName);

          errorMessage = message;
          return false;
        }
      }
    }

    /// <summary>
    /// Устанавливает тему справки для компонента.
    /// </summary>
    /// <param name="control">Компонент.</param>
    /// <param name="topicName">Тема справки.</param>
    /// <remarks>
    /// Главный файл справки указывается константой 
    /// <see cref="HELP_FILE"/>.
    /// </remarks>
    public static void SetHelpTopic(Control control, string topicName)
    {
      // Applies to the shared HelpProvider, whose HelpNamespace is HELP_FILE. Pressing help on the
      // control then opens topicName in that file.
      HelpProvider.SetHelpNavigator(control, HelpNavigator.Topic);
      HelpProvider.SetHelpKeyword(control, topicName);
      HelpProvider.SetShowHelp(control, true);
    }

    /// <summary>
    /// Обеспечивает корректность имени файла, устраняя недопустимые символы.
    /// </summary>
    /// <param name="fileName">Имя файла.</param>
    /// <returns>Имя файла, в котором недопустимые символы заменены 
    /// на символ '_'.</returns>
    public static string SanitizeFileName(string fileName)
    {
      // The copy is allocated only at the first invalid character, so a name with nothing to
      // replace comes back as the same instance.
      char[] newFileName = null;

      char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
      for (int i = 0; i < fileName.Length; i++)
      {
        char currentChar = fileName[i];

        if (Array.IndexOf(invalidFileNameChars, currentChar) >= 0)
        {
          if (newFileName == null)
          {
            newFileName = new char[fileName.Length];
            // Characters before the first invalid one have not been copied yet, so they are copied
            // in one go. For example, "a:b" copies "a", writes '_' at index 1 and then copies "b",
            // giving "a_b".
            if (i != 0)
              fileName.CopyTo(0, newFileName, 0, i);
          }

          newFileName[i] = '_';
        }
        else if (newFileName != null)
        {
          newFileName[i] = currentChar;
        }
      }

      return newFileName == null? fileName : new string(newFileName);
    }


    /// <summary>
    /// Открывает каталог в проводнике и выделяет в нём указанный файл и
    /// при удачном открытии возвращает <c>true</c>.
    /// </summary>
    /// <param name="path">Полный путь к файлу.</param>
    /// <returns>Если каталог был успешно открыт в проводнике,
    /// то возвращает <c>true</c>, иначе - <c>false</c>.</returns>
    public static bool OpenFileFolder(string path)
    {
      if (!File.Exists(path))
      {
        Log.Warn("Specified file '" + path + "' does not exist.");
        return false;
      }

      // Explorer's /select switch opens the parent folder with the file highlighted. The path is
      // quoted so that spaces survive.
      string args = @" /select, """ + path + @"""";
      using (System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("explorer.exe", args)))
        return true;
    }


    /// <summary>
    /// Открывает каталог в проводнике и
    /// при удачном открытии возвращает <c>true</c>.
    /// </summary>
    /// <param name="path">Полный путь к каталогу.</param>
    /// <returns>Если каталог был успешно открыт в проводнике,
    /// то возвращает <c>true</c>, иначе - <c>false</c>.</returns>
    public static bool OpenFolder(string path)
    {
      if (!Directory.Exists(path))
      {
        Log.Warn("Specified directory '" + path + "' does not exist.");
        return false;
      }

      // True means Explorer was started; exceptions from Process.Start are not caught and reach
      // the caller.
      using (System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("explorer.exe", "\"" + path + "\"")))
        return true;
    }

    /// <summary>
    /// Builds the name dongle_timestamp_channel_plate_suffix and passes the whole string through
    /// SanitizeFileName. For example, dongle "D1", channel 3, plate "A1/2" and status Recognized
    /// with no stencil give D1_&lt;timestamp&gt;_3_A1_2_NoStencil. The plate is required; a blank
    /// dongle becomes "NoDongle".
    /// </summary>
    public static string GetFileName(string dongleId, DateTime timestamp, int videochanelId, string plate, DataStorage.RecognitionStatus status, string plateStencilName)
    {
      Verify.Argument.IsNeitherNullNorWhitespace(plate, nameof(plate));

      var sb = new StringBuilder();
      
      if (!string.IsNullOrWhiteSpace(dongleId))
        sb.Append(dongleId);
      else
        sb.Append("NoDongle");
      
      sb.Append("_");
      // The timestamp part is eight date digits, an underscore, then hours, minutes, seconds and
      // hundredths of a second.
      sb.Append(timestamp.ToString("yyyyMMdd_HHmmssff"));

      sb.Append("_");
      sb.Append(videochanelId);

      sb.Append("_");
      sb.Append(plate);

      sb.Append("_");
      switch (status)
      {
        case DataStorage.RecognitionStatus.Manual:
          sb.Append("ManualRecognition");
          break;
        case DataStorage.RecognitionStatus.NotRecognized:
          sb.Append("NotRecognized");
          break;
        case DataStorage.RecognitionStatus.Recognized:
        // Any status other than Manual or NotRecognized is handled like Recognized and uses the
        // stencil name.
        default:
          var stencilName = string.IsNullOrWhiteSpace(plateStencilName) ? "NoStencil" : plateStencilName;
          sb.Append(stencilName);
          break;
      }

      return SanitizeFileName(sb.ToString());
    }

    public static string GetFileName(DataStorage.IVehicleRegistrationLogRecord record, string dongleId)
    {
      Verify.Argument.IsNotNull(record, nameof(record));
      // Maps a stored log record onto the core overload, using the channel's OrderId and the
      // stencil's Name.
      return GetFileName(dongleId, record.TimeStamp, record.VideoChannel.OrderId, record.Plate, record.Status, record.PlateStencil.Name);
    }


    public static string GetFileName(DataStorage.VehicleRegistrationLogRecordData record, string dongleId)
    {
      Verify.Argument.IsNotNull(record, nameof(record));
      // Maps record data onto the core overload, using the best-frame timestamp as the time.
      return GetFileName(dongleId, record.Timestamps.BestFrame, record.VideoChannel.OrderId, record.PlateNumber,
        record.RecognitionStatus, record.PlateStencilName);
    }

    /// <summary>
    /// Retries only when the clipboard cannot be opened; any other COMException is rethrown, and
    /// other exception types propagate. With the defaults, there are up to three tries with a 100
    /// ms sleep after each failure. When every try fails, the method returns without setting the
    /// text; an attemptsCount of zero or less does nothing.
    /// </summary>
    public static void SetTextSafe(string text, int attemptsCount = 3, int retryInterval = 100)
    {
      while (attemptsCount > 0)
      {
        bool success = false;
        try
        {
          Clipboard.SetText(text);
          success = true;
        }
        catch (COMException comEx)
        {
          // если буфер занят каким-либо приложением - ошибка
          // CLIPBRD_E_CANT_OPEN 0x800401D0
          const int errorCode = unchecked((int)0x800401D0);
          if (comEx.ErrorCode != errorCode)
            throw;
        }

        if (success)
          break;

        attemptsCount--;
        Thread.Sleep(retryInterval);
      }
    }
  }
}
