/*
 * Converts a Guardant FindInfo search result into a DongleInformation, copying the fields across
 * one to one.
 */
using Guardant;

namespace Dalledor.AppUtility
{
  internal static class FindInfoExtensions
  {
    public static DongleInformation ToDongleInformation(this FindInfo finfo)
    {
      // IsHidDevice is true only when every bit of GrdGF.HID is set in wGlobalFlags.
      return new DongleInformation(finfo.dwID,
                                    finfo.byNProg,
                                    finfo.byVer,
                                    finfo.wMask,
                                    finfo.byMaxNetRes,
                                    finfo.wRealNetRes,
                                    (finfo.wGlobalFlags & GrdGF.HID) == GrdGF.HID);
    }
  }
}
