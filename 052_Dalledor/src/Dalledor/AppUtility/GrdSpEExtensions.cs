/*
 * Converts Guardant SP activation result codes into GuardantException, in the same way as the GrdE
 * helper but for a separate error enum. The message text comes from a fixed table in this class
 * rather than from the Guardant API. Most entries are in Russian and one is in English. Only
 * default(GrdSpE) returns normally. Every other value throws, and a code with no table entry still
 * throws, with a generic message built from its name.
 */
using System.Collections.Generic;
using Guardant;

namespace Dalledor.AppUtility
{
  internal static class GrdSpEExtensions
  {
    /// <summary>
    /// Maps known GrdSpE failures to readable text. Keys must stay distinct, because a duplicate
    /// key in this collection initializer makes Add throw while the type initializes, and then no
    /// call to ThrowIfFailed can succeed.
    /// </summary>
    private static readonly Dictionary<GrdSpE, string> _messages = new Dictionary<GrdSpE, string>
                                                                     {
                                                                       {
                                                                         GrdSpE.GrdSP_InvalidSerialNumber,
                                                                         "Серийный номер не действителен"
                                                                       },
                                                                       {
                                                                         GrdSpE.GrdSP_AlreadyActivated,
                                                                         "Файл с лицензией уже активирован"
                                                                       },
                                                                       {
                                                                         GrdSpE.GrdSP_InvalidVendor,
                                                                         "Указанный серийный номер зарегистрирован " +
                                                                         "на другого разработчика"
                                                                       },
                                                                       {
                                                                         GrdSpE.GrdSP_InvalidProgramNumber,
                                                                         "Указанный серийный номер зарегистрирован " +
                                                                         "на другой продукт"
                                                                       },
                                                                       {
                                                                         GrdSpE.GrdSP_SerialNumberLenWrong,
                                                                         "Неверная длина серийного номера"
                                                                       },
                                                                       {
                                                                         GrdSpE.GrdSP_InvalidFileFormat,
                                                                         "Неверный формат лицензионного файла"
                                                                       },
                                                                       {
                                                                         GrdSpE.GrdSP_InvalidVendorPassword,
                                                                         "Неправильный код допуска"
                                                                       },
                                                                       {
                                                                         GrdSpE.GrdSP_TrialReactivationExpired,
                                                                         "Trial период активации Guardant SP истек"
                                                                       },
                                                                       {
                                                                         GrdSpE.GrdSP_CantOpenFile,
                                                                         "Невозможно открыть лицензионный файл"
                                                                       },
                                                                       {
                                                                         GrdSpE.GrdSP_ActivationRequestFailed,
                                                                         "Не удается отправить запрос на активацию"
                                                                       },
                                                                       {
                                                                         GrdSpE.GrdSP_LicenseFileNotFound,
                                                                         "Лицензионный файл не обнаружен"
                                                                       },
                                                                       {
                                                                         GrdSpE.GrdSP_DongleDoesNotExist,
                                                                         "Ключ Guardant SP с указанным " +
                                                                         "идентификатором не существует"
                                                                       },
                                                                       {
                                                                         GrdSpE.GrdSP_KeyResourceExhaust,
                                                                         "Ресурс активации ключа исчерпан"
                                                                       },
                                                                        {
                                                                         GrdSpE.GrdSP_InvalidSerialNumberStatus,
                                                                         "Invalid serial number status"
                                                                       }
                                                                   };

    /// <summary>
    /// Carries the raw numeric code on the thrown exception in every failing case, whether or not
    /// the table has text for it.
    /// </summary>
    public static void ThrowIfFailed(this GrdSpE errorCode)
    {
      switch (errorCode)
      {
        // The zero value of the enum is the pass-through case, not a named member. Whichever
        // member, if any, maps to zero is treated as success.
        case default(GrdSpE):
          return;

        default:
          string message;

          // A known code gets its table text with the code name appended. For example,
          // GrdSP_InvalidFileFormat yields the file-format message followed by "
          // (GrdSP_InvalidFileFormat)". An unknown code yields "Error code: " followed by the
          // enum's ToString.
          if (_messages.TryGetValue(errorCode, out message))
            message = string.Format("{0} ({1})", message, errorCode);
          else
            message = string.Format("Error code: {0}", errorCode);

          // The cast to uint keeps the numeric code on the exception, so it is still available
          // when the message is the generic fallback.
          throw new GuardantException((uint) errorCode, message);
      }
    }
  }
}
