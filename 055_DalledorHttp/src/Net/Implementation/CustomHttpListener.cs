using System;
using System.Net;
using System.Net.Sockets;
using Dalledor.Diagnostics.Logs;

namespace Dalledor.Http.Net.Implementation
{
   /// <summary>
   /// Предоставляет класс для захвата входящих запросов HTTP-клиентов.
   /// </summary>
   public class CustomHttpListener
   {
      private readonly IPEndPoint _serverSocketEndPoint;
      private bool _exclusiveAddressUse;

      public event EventHandler<IHttpListenerContext> RequestReceived;

      private void OnRequestReceived(IHttpListenerContext context)
      {
         RequestReceived?.Invoke(this, context);
      }

      #region Properties

      public Socket Server { get; private set; }

      /// <summary>
      /// Возвращает локальную конечную точку, на которой прослушивается входящий запрос.
      /// </summary>
      /// <value>Локальная конечная точка сервера.</value>
      public EndPoint LocalEndPoint
      {
         get { return Active ? Server.LocalEndPoint : _serverSocketEndPoint; }
      }

      /// <summary>
      /// Определяет, прослушиватся ли серверный сокет.
      /// </summary>
      /// <value>
      /// true, если сервер прослушивается; иначе, false.
      /// </value>
      public bool Active { get; private set; }

      /// <summary>
      /// Определяет, разрешён ли использовать в текущем экземпляре сокета несколько процессов.
      /// </summary>
      /// <value>
      ///   true, если сокетом должен пользоваться только один процесс; иначе, false.
      /// </value>
      /// <exception cref="System.InvalidOperationException">Прослушиватель активен и используется другими процессами.</exception>
      public bool ExclusiveAddressUse
      {
         get { return Server.ExclusiveAddressUse; }
         set
         {
            if (Active)
               throw new InvalidOperationException("HttpListener must be stopped");
            Server.ExclusiveAddressUse = value;
            _exclusiveAddressUse = value;
         }
      }

      #endregion

      /// <summary>
      /// Создает новый экземпляр класса <see cref="CustomHttpListener"/>.
      /// </summary>
      /// <param name="localEndPoint">Локальная конечная точка сервера.</param>
      public CustomHttpListener(IPEndPoint localEndPoint)
      {
         Verify.Argument.IsNotNull(localEndPoint, nameof(localEndPoint));

         _serverSocketEndPoint = localEndPoint;
         Server = new Socket(_serverSocketEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
      }

      /// <summary>
      /// Создает новый экземпляр класса <see cref="CustomHttpListener"/>.
      /// </summary>
      /// <param name="localAddress">Локальный адрес сервера.</param>
      /// <param name="port">Локальный порт сервера.</param>
      public CustomHttpListener(IPAddress localAddress, int port)
      {
         Verify.Argument.IsNotNull(localAddress, nameof(localAddress));
         Verify.Argument.IsInRange(IPEndPoint.MinPort, port, IPEndPoint.MaxPort, nameof(port));

         _serverSocketEndPoint = new IPEndPoint(localAddress, port);
         Server = new Socket(_serverSocketEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
      }

      /// <summary>
      /// Создает новый экземпляр класса <see cref="CustomHttpListener"/>.
      /// </summary>
      /// <param name="port">Локальный порт сервера.</param>
      public CustomHttpListener(int port)
      {
         Verify.Argument.IsInRange(IPEndPoint.MinPort, port, IPEndPoint.MaxPort, nameof(port));

         _serverSocketEndPoint = new IPEndPoint(IPAddress.Any, port);
         Server = new Socket(_serverSocketEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
      }

      /// <summary>
      /// Создает экземпляр класса <see cref="CustomHttpListener"/>, который прослушивает сетевые подключения через IPv4 и IPv6 на всех доступных сетевых интерфейсах.
      /// </summary>
      /// <param name="port">Локальный порт сервера.</param>
      /// <returns>Новый прослушиватель Http-сервера.</returns>
      public static CustomHttpListener Create(int port)
      {
         Verify.Argument.IsInRange(IPEndPoint.MinPort, port, IPEndPoint.MaxPort, nameof(port));
         var httpListener = new CustomHttpListener(IPAddress.IPv6Any, port);
         httpListener.Server.DualMode = true;
         return httpListener;
      }

      /// <summary>
      /// Запускает прослушивание запросов по указанному адресу.
      /// </summary>
      /// <exception cref="System.ObjectDisposedException">Сервер уже остановлен.</exception>
      /// <exception cref="System.InvalidOperationException">Активен прослушиватель, параметр Socket имеет значение NULL, или Биндинга не выполнялось.</exception>
      public void Start(int backlog = 100)
      {
         Verify.Argument.IsInRange(HttpConstants.MinimumBacklog, backlog, HttpConstants.MaximumBacklog, "backlog");
         Verify.Argument.IsFalse(Active, "Active");
         if (Server == null) {
            throw new InvalidOperationException("CustomHttpListener: Invalid Socket Handle");
         }
         Server.Bind(_serverSocketEndPoint);
         try {
            Server.Listen(backlog);
            // Вызываем асинхронную операцию "Принять"
            Server.BeginAccept(OnGotPendingRequest, Server);
         }
         catch (SocketException error) {
            Stop();
            Log.Error("CustomHttpListener: Start() failed.", error);
            throw;
         }
         Active = true;
      }

      /// <summary>
      /// Останавливает прослушивание запросов.
      /// </summary>
      public void Stop()
      {
         bool dualMode = Server != null && Server.AddressFamily == AddressFamily.InterNetworkV6 && Server.DualMode;
         if (Server != null) {
            Server.Close();
            Server = null;
         }
         Active = false;
         // Recreate Socket
         Server = new Socket(_serverSocketEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
         if (dualMode) {
            Server.DualMode = true;
         }
         if (_exclusiveAddressUse) {
            Server.ExclusiveAddressUse = true;
         }
      }

      #region Internal

      private void OnGotPendingRequest(IAsyncResult asyncResult)
      {
         var parentSocket = (Socket) asyncResult.AsyncState;
         Socket clientSocket;
         try {
            clientSocket = parentSocket.EndAccept(asyncResult);
         }
         catch (SocketException error) {
            Log.Error($"{nameof(CustomHttpListener)}.{nameof(OnGotPendingRequest)} failed. ErrorCode: {error.ErrorCode}", error);
            BeginAcceptNext(parentSocket);
            return;
         }
         catch (ObjectDisposedException) {
            return;
         }

         Tracing.Tracer?.Write($"CustomHttpListener: Socket Type: {clientSocket.SocketType}");

         if (clientSocket.Connected) {
            Tracing.Tracer?.Write($"CustomHttpListener: Client connected ({clientSocket.RemoteEndPoint})");

            var httpClient = new HttpClient(clientSocket, RequestHandler);
            httpClient.Start();
            BeginAcceptNext(parentSocket);
         }
      }

      /// <summary>
      /// Posts the accept for the next pending connection. A failure is logged; a closed socket
      /// ends the accept loop silently.
      /// </summary>
      private void BeginAcceptNext(Socket parentSocket)
      {
         try {
            parentSocket.BeginAccept(OnGotPendingRequest, parentSocket);
         }
         catch (SocketException error) {
            Log.Error($"{nameof(CustomHttpListener)}.{nameof(OnGotPendingRequest)} failed. ErrorCode: {error.ErrorCode}", error);
         }
         catch (ObjectDisposedException) {
            // На данный момент, данное исключение никуда не отправлено, поскольку происходит при закрытии сокета,
            // а значит и при закрытии приложения
         }
      }

      // This callback is registered and used by the HttpListener's httpClient.
      private void RequestHandler(IHttpListenerContext context)
      {
         Verify.Argument.IsNotNull(context, nameof(context));

         OnRequestReceived(context);
      }
      #endregion

      #region Logging

      readonly ILog Log = LogManager.GetLog(typeof(CustomHttpListener));

      #endregion
   }
}
