/*
 * Builds the Authorization header for an RTSP request after a server answers with a
 * WWW-Authenticate challenge. AuthHandler finds the challenge value for its own scheme.
 * BasicAuthHandler encodes the credentials directly, while DigestAuthHandler parses the Digest
 * challenge into a DigestRequestAuthHeader and hands it to DigestAuthContext. The context computes
 * HA1, then HA2 (which also picks the qop), then the MD5 response, and formats them into the
 * header value. The context keeps a client nonce and a request counter between calls, so one
 * handler instance continues the same nonce count sequence for every request it signs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using Dalledor;

namespace Dalledor.Video.IPConf
{
    /// <summary>
    /// Base for scheme-specific handlers; Schema is the challenge prefix that AuthProvider compares
    /// with each WWW-Authenticate value.
    /// </summary>
    internal abstract class AuthHandler : IAuthHandler
    {
        public abstract void Handle(RtspResponse response, RequestBuilder request);

        protected AuthHandler(string schema)
        {
            Schema = schema;
        }

        public string Schema { get; }

        /// <summary>
        /// Returns the first WWW-Authenticate value that begins with the scheme name plus a space,
        /// e.g. 'Digest realm=...' for Schema 'Digest'. Returns null when the header is absent or
        /// no value matches.
        /// </summary>
        protected string GetAuthHeader(RtspResponse response)
        {
            Verify.Argument.IsNotNull(response, nameof(response));

            var value = response.Headers["WWW-Authenticate"];
            if (value == null)
                return null;

            // The trailing space keeps the scheme from matching a longer scheme name that merely
            // starts with the same letters.
            var schema = Schema + " ";

            foreach (var v in value)
            {
                if (v.StartsWith(schema))
                    return v;
            }

            return null;
        }
    }

    /// <summary>
    /// Ignores the challenge contents and sends base64 of 'username:password' as soon as a Basic
    /// challenge is selected. For username 'a' and password 'b' the value is 'Basic YTpi'.
    /// </summary>
    internal sealed class BasicAuthHandler : AuthHandler
    {
        public BasicAuthHandler(string username, string password)
            : base("Basic")
        {
            Username = username;
            Password = password;
        }

        private string Username { get; }
        private string Password { get; }

        public override void Handle(RtspResponse response, RequestBuilder request)
        {
            var value = "Basic " +
                        Convert.ToBase64String(Encoding.Default.GetBytes(Username + ":" + Password));
            request.GetOrAddHeader("Authorization", value);
        }
    }

    /// <summary>
    /// Holds the credentials plus the client nonce and nonce count, which persist between
    /// FormatAuthHeaderValue calls on the same instance.
    /// </summary>
    internal sealed class DigestAuthContext
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static char ToHexDigit(int value)
        {
            // Maps 0-9 to '0'-'9' and 10-15 to 'a'-'f', so every digest is written in lowercase
            // hex.
            return value > 9 ? Convert.ToChar(value - 10 + 0x61) : Convert.ToChar(value + 0x30);
        }

        /// <summary>
        /// Each byte becomes two chars, high nibble first; a byte 0x3F becomes '3f'.
        /// </summary>
        private static string BinToLHex(byte[] array)
        {
            var chars = new char[array.Length * 2]; // one byte is represented by two chars
            for (var i = 0; i < array.Length; ++i)
            {
                chars[i * 2] = ToHexDigit((array[i] >> 4) & 0x0F);
                chars[i * 2 + 1] = ToHexDigit(array[i] & 0x0F);
            }
            return new string(chars);
        }

        /// <summary>
        /// Concatenates two arrays into a new one; MD5-sess uses it to append the ':nonce:cnonce'
        /// bytes to the binary first hash.
        /// </summary>
        private static T[] Join<T>(T[] a1, T[] a2)
        {
            var result = new T[a1.Length + a2.Length];
            Array.Copy(a1, 0, result, 0, a1.Length);
            Array.Copy(a2, 0, result, a1.Length, a2.Length);
            return result;
        }

        public DigestAuthContext(string username, string password)
        {
            Username = username;
            Password = password;
        }

        private string Username { get; }
        private string Password { get; }

        private string ClientNonce { get; set; }
        private int ClientNonceCount { get; set; }

        /// <summary>
        /// Creates a fresh 32-character lowercase hex nonce from 16 random bytes and restarts the
        /// count at zero, so the next qop response uses nc 00000001.
        /// </summary>
        private void GenerateClientNonce()
        {
            ClientNonceCount = 0;
            var array = new byte[16];
            using (var random = RandomNumberGenerator.Create())
                random.GetBytes(array);
            ClientNonce = BinToLHex(array);
        }

        /// <summary>
        /// Writes ' name="value"' with a leading space. The value is not escaped, so it must not
        /// contain a double quote.
        /// </summary>
        private static void AppendQuotedValue(StringBuilder sb, string name, string value)
        {
            Debug.Assert(name != null);
            Debug.Assert(value != null);

            sb.Append(' ').Append(name).Append('=').Append('\"').Append(value).Append('\"');
        }

        /// <summary>
        /// A missing algorithm is treated as MD5, giving HA1 = MD5 of 'username:realm:password' in
        /// lowercase hex. For MD5-sess the binary MD5 of that string is hashed again with
        /// ':nonce:cnonce' appended. That needs a client nonce, so one is created on first use. Any
        /// other algorithm throws NotSupportedException.
        /// </summary>
        private string CalcHA1(MD5 md5, DigestRequestAuthHeader header)
        {
            /* algorithm specification
             * BNF
             * algorithm       =  "algorithm" "=" ( "MD5" | "MD5-sess" | token )
             */
            byte[] ha1array;
            switch (header.Algorithm)
            {
                case null:
                case "MD5":
                    ha1array = md5.ComputeHash(Encoding.GetBytes(Username + ":" + header.Realm + ":" + Password));
                    return BinToLHex(ha1array);

                case "MD5-sess":
                    if (ClientNonce == null)
                        GenerateClientNonce();
                    ha1array = md5.ComputeHash(Encoding.GetBytes(Username + ":" + header.Realm + ":" + Password));
                    // The first hash is appended as raw bytes, not as hex text.
                    ha1array = md5.ComputeHash(Join(ha1array,
                        Encoding.GetBytes(":" + header.Nonce + ":" + ClientNonce)));
                    return BinToLHex(ha1array);

                default:
                    throw new NotSupportedException("Unsupported algorithm: " + header.Algorithm);
            }
        }

        /// <summary>
        /// Chooses the qop from the challenge and computes HA2 to match. With no qop list, HA2 =
        /// MD5 of 'method:uri' and qop stays null. If 'auth' is offered it wins over 'auth-int' and
        /// qop becomes 'auth'. If only 'auth-int' is offered, the entity body is appended as
        /// lowercase hex, or as nothing when it is null. A list offering neither throws
        /// NotSupportedException.
        /// </summary>
        private string CalcHA2(MD5 md5, DigestRequestAuthHeader header, string method, string uri, byte[] entityBody,
            out string qop)
        {
            /* quality of protection specification
             * BNF
             * qop             = qop-value
             * qop-value       = "auth" | "auth-int" | token
             */
            byte[] ha2array;
            // Entries are compared whole, so the list must hold exactly 'auth' or 'auth-int' for a
            // match.
            if (header.QopOptions == null || header.QopOptions.Contains("auth"))
            {
                ha2array = md5.ComputeHash(Encoding.GetBytes(method + ":" + uri));
                qop = header.QopOptions == null ? null : "auth";
            }
            else if (header.QopOptions != null && header.QopOptions.Contains("auth-int"))
            {
                ha2array = md5.ComputeHash(Encoding.GetBytes(method + ":" + uri + ":" +
                                                             (entityBody != null ? BinToLHex(entityBody) : "")));
                qop = "auth-int";
            }
            else
                throw new NotSupportedException("Unsupported quality of protection: " +
                                                String.Join(", ", header.QopOptions));

            return BinToLHex(ha2array);
        }

        /// <summary>
        /// With a qop, the response is MD5 of 'HA1:nonce:nc:cnonce:qop:HA2'. Here nc is the count,
        /// incremented before use and printed as eight hex digits: the first signed request after a
        /// new nonce uses 00000001, the next 00000002. Without a qop it is MD5 of 'HA1:nonce:HA2'.
        /// CalcHA2 only yields null, 'auth' or 'auth-int', so the default branch is not reached
        /// from FormatAuthHeaderValue.
        /// </summary>
        private string CalcResponse(MD5 md5, DigestRequestAuthHeader header, string ha1, string ha2, string qop)
        {
            byte[] responsearray;

            switch (qop)
            {
                case "auth":
                case "auth-int":

                    if (ClientNonce == null)
                        GenerateClientNonce();
                    /* message-digest with QOP_OPTIONS specified        
                     * KD(H(A1), unq(nonce-value) ":" nc-value ":" unq(cnonce-value) ":" unq(qop-value) ":" H(A2) )
                     */
                    responsearray = md5.ComputeHash(Encoding.GetBytes(
                        ha1 + ":" + header.Nonce + ":" + (++ClientNonceCount).ToString("x8") + ":" + ClientNonce + ":" +
                        qop + ":" + ha2));
                    break;
                case null:
                    /* message-digest without QOP_OPTIONS specified     
                     * KD(H(A1), nonce ":" H(A2)) 
                     */
                    responsearray = md5.ComputeHash(Encoding.GetBytes(ha1 + ":" + header.Nonce + ":" + ha2));
                    break;
                default:
                    throw new InvalidOperationException();
            }

            return BinToLHex(responsearray);
        }

        /// <summary>
        /// Assembles 'Digest' followed by username, realm, nonce and uri. Algorithm and qop are
        /// added only when set, and nc and cnonce whenever a client nonce exists. Then come the
        /// response and, when the challenge carried one, opaque. Parameters are separated only by
        /// the spaces that AppendQuotedValue writes.
        /// </summary>
        private string FormatHeaderValue(DigestRequestAuthHeader header, string qop, string uri, string response)
        {
            var authHeader = new StringBuilder("Digest");
            AppendQuotedValue(authHeader, "username", Username);
            AppendQuotedValue(authHeader, "realm", header.Realm);
            AppendQuotedValue(authHeader, "nonce", header.Nonce);
            AppendQuotedValue(authHeader, "uri", uri);

            if (header.Algorithm != null)
                AppendQuotedValue(authHeader, "algorithm", header.Algorithm);
            if (qop != null)
                AppendQuotedValue(authHeader, "qop", qop);

            if (ClientNonce != null)
            {
                AppendQuotedValue(authHeader, "nc", (ClientNonceCount).ToString("x8"));
                AppendQuotedValue(authHeader, "cnonce", ClientNonce);
            }

            AppendQuotedValue(authHeader, "response", response);

            if (header.Opaque != null)
            {
                AppendQuotedValue(authHeader, "opaque", header.Opaque);
            }

            return authHeader.ToString();
        }

        /// <summary>
        /// Runs HA1, HA2, response and formatting in that order with one MD5 instance. The order
        /// matters. CalcHA2 decides the qop that CalcResponse hashes and FormatHeaderValue prints.
        /// CalcResponse advances the nonce count that FormatHeaderValue writes as nc.
        /// </summary>
        public string FormatAuthHeaderValue(DigestRequestAuthHeader header, string method, string uri,
            byte[] entityBody = null)
        {
            Verify.Argument.IsNotNull(header, nameof(header));
            Verify.Argument.IsNotNull(method, nameof(method));

            using (var md5 = MD5.Create())
            {
                var ha1 = CalcHA1(md5, header);
                var ha2 = CalcHA2(md5, header, method, uri, entityBody, out var qop);
                var response = CalcResponse(md5, header, ha1, ha2, qop);
                return FormatHeaderValue(header, qop, uri, response);
            }
        }

        /// <summary>
        /// ASCII encoding turns any non-ASCII character in credentials, realm or URI into '?'
        /// before hashing.
        /// </summary>
        private static Encoding Encoding { get; } = Encoding.ASCII;
    }

    /// <summary>
    /// Wraps one DigestAuthContext, so the nonce count keeps rising across the requests signed by
    /// this handler.
    /// </summary>
    internal sealed class DigestAuthHandler : AuthHandler 
    {
        public DigestAuthHandler(string username, string password)
            : base("Digest")
        {
            _context = new DigestAuthContext(username, password);
        }

        public override void Handle(RtspResponse response, RequestBuilder request)
        {
            Verify.Argument.IsNotNull(response, nameof(response));
            Verify.Argument.IsNotNull(request, nameof(request));

            // Throws ArgumentException when no value starts with 'Digest ' or when the value
            // cannot be parsed. No entity body is passed below, so an auth-int response hashes an
            // empty body.
            if (GetAuthHeader(response) == null)
                throw new ArgumentException("Server response does not contain digest challenge.", nameof(response));

            var header = DigestRequestAuthHeader.TryParse(GetAuthHeader(response));
            if (header == null)
                throw new ArgumentException("Server response contains invalid digest challenge.", nameof(response));

            var value = _context.FormatAuthHeaderValue(header, request.Method, request.Uri);
            request.GetOrAddHeader("Authorization", value);
        }

        private readonly DigestAuthContext _context;
    }

    internal sealed partial class DigestRequestAuthHeader
    {
        /// <summary>
        /// Cursor over a challenge string. Offset only moves forward, and CurrentChar is valid only
        /// while the last Advance reported an offset inside the string.
        /// </summary>
        private sealed class Tokenizer
        {
            public Tokenizer(string str)
            {
                String = str;
            }

            public int Offset { get; private set; }
            public string String { get; }

            public char CurrentChar => String[Offset];

            public bool Advance(int offset = 1)
            {
                Offset += offset;
                return Offset < String.Length;
            }

            /// <summary>
            /// Reads 'name=value' only if the name starts exactly at Offset and is followed by '=';
            /// otherwise it returns null without moving. Quoted values run to the next double
            /// quote, and unquoted ones run to the next comma and lose trailing spaces. After the
            /// value, one comma and the spaces after it are skipped, so Offset lands on the next
            /// name: for 'realm="cam", nonce="x"' it returns 'cam' and leaves Offset on 'n'. If the
            /// string ends inside a quoted value it returns null, although the offset has already
            /// moved.
            /// </summary>
            public string TryReadTokenValue(string tokenName)
            {
                if (String.Length - Offset < tokenName.Length + 1)
                    return null;

                // With a count equal to the name length, IndexOf can only match at Offset itself.
                if (String.IndexOf(tokenName, Offset, tokenName.Length) < 0)
                    return null;

                if (String[Offset + tokenName.Length] != '=')
                    return null;

                if (!Advance(tokenName.Length + 1))
                    return null;

                // Both quoted values and unquoted tokens such as algorithm=MD5 are accepted.
                if (CurrentChar == '\"')
                {
                    if (!Advance(1))
                        return null;

                    var start = Offset;
                    var length = 0;
                    while (CurrentChar != '\"')
                    {
                        if (!Advance(1))
                            return null;
                        ++length;
                    }

                    var result = String.Substring(start, length);

                    // A closing quote at the very end still returns the value; Advance then
                    // reports the end and no separator is skipped.
                    if (Advance(1) && CurrentChar == ',' && Advance(1))
                    {
                        while (CurrentChar == ' ')
                        {
                            if (!Advance(1))
                                break;
                        }
                    }

                    return result;
                }
                else
                {
                    var start = Offset;
                    // Stops on a comma or when Offset reaches the string length, so
                    // 'algorithm=MD5' at the end of the header yields 'MD5'.
                    while (CurrentChar != ',' && Advance(1))
                    {
                    }

                    var result = String.Substring(start, Offset - start).TrimEnd();

                    // Offset below the length means the loop stopped on a comma, which is skipped
                    // together with the spaces after it.
                    if (Offset < String.Length && Advance(1))
                    {
                        while (CurrentChar == ' ')
                        {
                            if (!Advance(1))
                                break;
                        }
                    }

                    return result;
                }
            }
        }
    }

    internal sealed partial class DigestRequestAuthHeader
    {
        private static IReadOnlyList<string> ParseDomains(string domains)
        {
            if (domains == null)
                return null;

            return domains.Split(' ');
        }

        /// <summary>
        /// Splits on commas without trimming: 'auth,auth-int' gives two entries, while 'auth,
        /// auth-int' keeps a leading space in the second.
        /// </summary>
        private static IReadOnlyList<string> ParseQopOptions(string qop)
        {
            if (qop == null)
                return null;

            return qop.Split(',');
        }

        /// <summary>
        /// Only 'true' in any letter case counts; null or any other text gives false.
        /// </summary>
        private static bool ParseStale(string stale)
        {
            return StringComparer.OrdinalIgnoreCase.Equals(stale, "true");
        }

        /// <summary>
        /// Throws ArgumentException unless the value starts with 'Digest ', and returns null when
        /// nothing follows that prefix. A parameter whose name is not one of the seven read below
        /// stops the scan where it stands, so later parameters stay unread. Parameters that are
        /// absent stay null.
        /// </summary>
        public static DigestRequestAuthHeader TryParse(string header)
        {
            if (!header.StartsWith("Digest "))
                throw new ArgumentException("", nameof(header));

            var tokenizer = new Tokenizer(header);
            if (!tokenizer.Advance("Digest ".Length))
                return null;

            // Parameters are read repeatedly until no lookup makes progress, so they may appear
            // in any order. A parameter that is absent is skipped.
            string realm = null, domain = null, nonce = null, opaque = null, stale = null, algorithm = null, qop = null;
            int offset;
            do
            {
                offset = tokenizer.Offset;
                // Once a value is set, the ?? skips its lookup, so each name is taken at most
                // once.
                realm = realm ?? tokenizer.TryReadTokenValue("realm");
                domain = domain ?? tokenizer.TryReadTokenValue("domain");
                nonce = nonce ?? tokenizer.TryReadTokenValue("nonce");
                opaque = opaque ?? tokenizer.TryReadTokenValue("opaque");
                stale = stale ?? tokenizer.TryReadTokenValue("stale");
                algorithm = algorithm ?? tokenizer.TryReadTokenValue("algorithm");
                qop = qop ?? tokenizer.TryReadTokenValue("qop");
            } while (tokenizer.Offset != offset);

            return new DigestRequestAuthHeader(realm,
                ParseDomains(domain),
                nonce,
                opaque,
                ParseStale(stale),
                algorithm,
                ParseQopOptions(qop));
        }

        public DigestRequestAuthHeader(string realm,
            IReadOnlyList<string> domains,
            string nonce,
            string opaque,
            bool stale,
            string algorithm,
            IReadOnlyList<string> qopOptions)
        {
            Realm = realm;
            Domains = domains;
            Nonce = nonce;
            Opaque = opaque;
            Stale = stale;
            Algorithm = algorithm;
            QopOptions = qopOptions;
        }

        public IReadOnlyList<string> QopOptions { get; }

        public IReadOnlyList<string> Domains { get; }

        public string Algorithm { get; }

        public bool Stale { get; }

        public string Realm { get; }

        public string Nonce { get; }

        public string Opaque { get; }
    }
}
