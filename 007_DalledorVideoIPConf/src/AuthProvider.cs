/*
 * Chooses an authentication scheme for a 401 response. It tries Basic, then Digest, against each
 * WWW-Authenticate value in the order the server sent them. The first match adds its Authorization
 * header to the request and is returned; null means nothing matched.
 */
using System;
using Dalledor;

namespace Dalledor.Video.IPConf
{
    internal sealed class AuthProvider
    {
        public AuthProvider(string username, string password)
        {
            _handlers = new IAuthHandler[]
            {
                new BasicAuthHandler(username, password),
                new DigestAuthHandler(username, password)
            };
        }

        public IAuthHandler TryAuthenticate(RtspResponse response, RequestBuilder requestBuilder)
        {
            var header = response.Headers["WWW-Authenticate"];
            if (header == null)
                return null;

            foreach (var value in header)
            {
                foreach (var handler in _handlers)
                {
                    if (value.StartsWith(handler.Schema))
                    {
                        handler.Handle(response, requestBuilder);
                        return handler;
                    }
                }
            }
            return null;
        }

        private readonly IAuthHandler[] _handlers;
    }
}
