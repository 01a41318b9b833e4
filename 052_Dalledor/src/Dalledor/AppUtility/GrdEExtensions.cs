/*
 * Turns a Guardant API result code into a GuardantException and returns normally for GrdE.OK.
 */
using Guardant;

namespace Dalledor.AppUtility
{
  internal static class GrdEExtensions
  {
    public static void ThrowIfFailed(this GrdE errorCode)
    {
      switch (errorCode)
      {
        case GrdE.OK:
          return;

        default:
          var message = string.Empty;
          // Asks the API for English message text. If that lookup fails, the message falls back to
          // "Error code: " plus the code name.
          var result = GrdApi.GrdFormatMessage(errorCode, GrdLNG.English, out message);

          if (result != GrdE.OK)
            throw new GuardantException((uint) errorCode, "Error code: " + errorCode);
          else
            throw new GuardantException((uint) errorCode, message);
      }
    }
  }
}
