/*
 * Holds a username and password and applies them to three kinds of request: a SOAP XML document, a
 * URI and an HttpWebRequest. Each Authorize overload does nothing when the username is null, empty
 * or whitespace, so blank credentials mean unauthenticated access.
 */
using System;
using System.Net;
using System.Xml.Linq;

namespace Dalledor.Onvif
{
    public class DeviceAccessCredentials
    {
        public string Username { get; set; }
        public string Password { get; set; }

        /// <summary>
        /// GetSystemDateAndTime sets this to the device's UTC time minus local UTC, and it is
        /// passed to the security header builder.
        /// </summary>
        public TimeSpan TimeShift { get; internal set; }

        internal void Authorize(XDocument request)
        {
            Verify.Argument.IsNotNull(request, nameof(request));

            if (string.IsNullOrWhiteSpace(Username))
            {
                return;
            }

            var header = Envelope.GetOrCreateHeader(request);
            header.Add(UsernameTokenAuthHelper.BuildSecurityHeader(Username, Password, TimeShift));
        }

        public Uri Authorize(Uri uri)
        {
            if (string.IsNullOrWhiteSpace(Username))
            {
                return uri;
            }

            // The credentials go into the user-info part of the returned URI.
            var uriBuilder = new UriBuilder(uri) { UserName = Username, Password = Password };
            return uriBuilder.Uri;
        }

        public void Authorize(HttpWebRequest request)
        {
            Verify.Argument.IsNotNull(request, nameof(request));

            if (string.IsNullOrWhiteSpace(Username))
            {
                return;
            }

            request.Credentials = new NetworkCredential(Username, Password);
        }
    }
}
