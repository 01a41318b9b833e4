using System.Net;
using System.Web;

namespace Dalledor.Http
{
    public static class HttpStatusCodeExtensions
    {
        /// <summary>
        /// Gives the standard reason phrase of a status code, e.g. "Not Found" for 404, or an empty
        /// string for a code that has none.
        /// </summary>
        public static string GetDefaultDescription(this HttpStatusCode statusCode)
        {
            return HttpWorkerRequest.GetStatusDescription((int)statusCode);
        }
    }
}
