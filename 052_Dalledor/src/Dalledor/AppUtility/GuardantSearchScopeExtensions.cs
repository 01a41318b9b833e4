/*
 * Converts a GuardantSearchScope to GrdFMR flags, carrying over only the Local and Remote bits;
 * None or any other bits give 0.
 */
using Guardant;

namespace Dalledor.AppUtility;

internal static class GuardantSearchScopeExtensions {
    public static GrdFMR ToGrdFMR(this GuardantSearchScope scope) {
        var result = ( GrdFMR )0;
        if((scope & GuardantSearchScope.Local) == GuardantSearchScope.Local)
            result |= GrdFMR.Local;
        if((scope & GuardantSearchScope.Remote) == GuardantSearchScope.Remote)
            result |= GrdFMR.Remote;
        return result;
    }
}
