using Dalledor.OpenVINO.Native;

namespace Dalledor.OpenVINO
{
    internal static class Status
    {
        /// <summary>
        /// Turns a failed status of a C API call into an exception naming the call.
        /// </summary>
        public static void Check(IEStatusCode status, string function)
        {
            if (status != IEStatusCode.OK)
                throw new OpenVINOException(function + " failed: " + status + ".");
        }
    }
}
