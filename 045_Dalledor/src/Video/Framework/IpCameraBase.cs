/*
 * Serves as the shared base for IP camera classes. It holds the connection data and performs HTTP
 * requests and reachability checks for them. Derived classes format a request URL and call
 * SendRequestAsync, which attaches credentials, reads the whole reply body and decodes it as
 * UTF-8. ExecuteResponse does the same work synchronously, and VerifyAddressAsync pings the host
 * with a 10-second timeout. Actions returns null unless a derived class overrides it.
 */
namespace Dalledor.Video.Framework
{
    using Dalledor.Verify;
    using Dalledor.Video.Interactive;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Web-камера.
    /// </summary>
    public abstract class IpCameraBase
    {
        #region Поля и свойства

        #region Protected

        /// <summary>
        /// Тайм-аут ожидания ответа от устройства.
        /// </summary>
        private const int Timeout = 10_000;

        /// <summary>
        /// Параметры подключения к веб-камере.
        /// </summary>
        protected CameraConnectionData CameraConnectionData { get; }

        #endregion

        #endregion

        #region Конструкторы

        /// <summary>
        /// Конструктор для наследников.
        /// </summary>
        /// <param name="cameraConnectionData">Параметры подключения к IP-камере.</param>
        protected IpCameraBase(CameraConnectionData cameraConnectionData)
        {
            // A null argument throws here. Derived classes can therefore read CameraConnectionData
            // without checking it for null.
            Argument.IsNotNull(cameraConnectionData, nameof(cameraConnectionData));

            CameraConnectionData = cameraConnectionData;
        }

        #endregion

        #region Реализация свойств и методов

        /// <summary>
        /// Действия.
        /// </summary>
        public virtual IReadOnlyList<IVideoSourceAction> Actions => null;

        /// <summary>
        /// Синхронный запрос.
        /// </summary>
        /// <param name="uri">Строка запроса.</param>
        /// <returns>Ответ устройства.</returns>
        protected virtual string ExecuteResponse(string uri)
        {
            // The HTTP request is authenticated only when Login has non-whitespace text; otherwise
            // it goes out with no credentials, and Password is ignored.
            var request = WebRequest.Create(uri);
            if (!string.IsNullOrWhiteSpace(CameraConnectionData.Login))
            {
                request.Credentials = new NetworkCredential(CameraConnectionData.Login, CameraConnectionData.Password);
            }

            // An HTTP error status or a network failure throws from GetResponse, and nothing here
            // catches it.
            using (var response = request.GetResponse())
            {
                using (var stream = response.GetResponseStream())
                {
                    // If there is no response stream, the method returns an empty string instead
                    // of throwing.
                    if (stream == null)
                    {
                        return string.Empty;
                    }
                    using (var memoryStream = new MemoryStream())
                    {
                        stream.CopyTo(memoryStream);
                        // The whole body is buffered first and then decoded as UTF-8, so an empty
                        // body yields "".
                        return Encoding.UTF8.GetString(memoryStream.ToArray());
                    }
                }
            }
        }

        /// <summary>
        /// Отправить запрос.
        /// </summary>
        /// <param name="uri">Строка запроса.</param>
        protected virtual Task<string> SendRequestAsync(string uri)
        {
            // The overload without a token can never be cancelled.
            return SendRequestAsync(uri, CancellationToken.None);
        }

        /// <summary>
        /// Отправить запрос.
        /// </summary>
        /// <param name="uri">Строка запроса.</param>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        protected virtual async Task<string> SendRequestAsync(string uri, CancellationToken cancellationToken)
        {
            var request = WebRequest.Create(uri);
            if (!string.IsNullOrWhiteSpace(CameraConnectionData.Login))
            {
                request.Credentials = new NetworkCredential(CameraConnectionData.Login, CameraConnectionData.Password);
            }

            // If the token fires, the request is aborted. The registration is disposed when this
            // block ends, so a cancel that comes afterwards has no effect.
            using (cancellationToken.Register(request.Abort))
            using (var response = await request.GetResponseAsync().ConfigureAwait(false))
            using (var responseStream = response.GetResponseStream())
            {
                if (responseStream == null)
                {
                    return string.Empty;
                }

                using (var memoryStream = new MemoryStream())
                {
                    // The body is copied in 1024-byte chunks, and the same token can stop the
                    // copy.
                    await responseStream.CopyToAsync(memoryStream, 1024, cancellationToken).ConfigureAwait(false);
                    return Encoding.UTF8.GetString(memoryStream.ToArray());
                }
            }
        }

        /// <summary>
        /// Проверить доступность камеры по сети.
        /// </summary>
        protected virtual async Task<bool> VerifyAddressAsync()
        {
            // The check uses ICMP echo rather than HTTP, so it shows only that the host answers
            // ping.
            using (var pingSender = new Ping())
            {
                var options = new PingOptions
                {
                    DontFragment = true
                };
                // The 41-byte ASCII payload is sent with DontFragment set.
                byte[] buffer = Encoding.ASCII.GetBytes("Verification of the transport connection.");
                var reply = await pingSender.SendPingAsync(CameraConnectionData.Host, Timeout, buffer, options).ConfigureAwait(false);

                // The method returns true only when the reply status is Success. A timeout after
                // Timeout milliseconds, 10 seconds, returns false.
                return reply != null && reply.Status == IPStatus.Success;
            }
        }

        #endregion
    }
}
