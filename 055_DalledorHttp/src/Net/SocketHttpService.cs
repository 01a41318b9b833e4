using System;
using Dalledor.Diagnostics.Logs;
using Dalledor.Http.Net.Implementation;

namespace Dalledor.Http.Net
{
   /// <summary>
   /// Реализует http-сервис сокетов.
   /// </summary>
   public class SocketHttpService : IHttpService
   {
      private CustomHttpListener _httpListener;
      private SocketParameters _socketParameters;

      /// <summary>
      /// Создает новый экземпляр класса <see cref="SocketHttpService"/>.
      /// </summary>
      /// <param name="socketParameters">Параметры сокета.</param>
      /// <param name="httpRequestHandler">Обработчик Http-запросов.</param>
      public SocketHttpService(SocketParameters socketParameters, IHttpRequestHandler httpRequestHandler)
      {
         Verify.Argument.IsNotNull(socketParameters, "socketParameters");
         Verify.Argument.IsNotNull(httpRequestHandler, "httpRequestHandler");

         _socketParameters = socketParameters;
         HttpRequestHandler = httpRequestHandler;
      }

      /// <summary>
      /// Возвращает или задает параметры сокета.
      /// </summary>
      /// <value>Параметры сокета.</value>
      [NotNull]
      public SocketParameters SocketParameters
      {
         get { return _socketParameters; }
         set
         {
            Verify.Argument.IsNotNull(value, "value");
            if (_socketParameters != value)
            {
               _socketParameters = value;
               if (IsOpen)
               {
                  Close();
                  Open();
               }
            }
         }
      }

      /// <summary>
      /// Возвращает обработчик Http-запросов.
      /// </summary>
      [NotNull]
      protected IHttpRequestHandler HttpRequestHandler { get; }

      /// <summary>
      /// Настраиваемый фильтр Http-запросов.
      /// </summary>
      [CanBeNull]
      protected IHttpRequestFilter RequestFilter { get; }

      /// <summary>
      /// Вызывается при получении ожидающего запроса.
      /// </summary>
      /// <param name="sender">Отправитель.</param>
      /// <param name="context">Информация о запросе.</param>
      private void OnGotPendingRequest(object sender, IHttpListenerContext context)
      {
         Verify.Argument.IsNotNull(context, nameof(context));

         // ReSharper disable once RedundantStringFormatCall
         Tracing.Tracer?.Write($"HTTP {context.Request.HttpMethod}: {context.Request.Url}");
         
         try
         {
            if (RequestFilter == null || RequestFilter.Process(context) != FilterResult.Stop)
            {
               HttpRequestHandler.Handle(context);
            }
         }
         catch (Exception e)
         {
            Log.Warn($"Error handling HTTP request '{context.Request.HttpMethod} {context.Request.RawUrl}'", e);
         }
      }

      #region IHttpService

      /// <summary>
      /// Определяет, открыт ли сервис в данный момент.
      /// </summary>
      /// <value>
      /// true, если сервис открыт; иначе, false.
      /// </value>
      public bool IsOpen { get; private set; }

      /// <summary>
      /// Открывает сервис.
      /// </summary>
      /// <exception cref="System.InvalidOperationException">Сервис уже открыт.</exception>
      /// <exception cref="System.ObjectDisposedException">Сервис уже размещен.</exception>
      public void Open()
      {
         Verify.State.IsFalse(IsOpen, "HttpService is already opened.");
         Verify.State.IsNotDisposed(this, IsDisposed);

         var socketParameters = SocketParameters;

         Log.Info("Starting HTTP service host");

         _httpListener = new CustomHttpListener(socketParameters.ListenPort);
         try
         {
            _httpListener.Start(socketParameters.Backlog);
            _httpListener.RequestReceived += OnGotPendingRequest;
         }
         catch
         {
            try
            {
               _httpListener.RequestReceived -= OnGotPendingRequest;

               // ReSharper disable once MethodHasAsyncOverload
               _httpListener.Stop();
            }
            catch
            {
            }
            _httpListener = null;

            throw;
         }

         // ReSharper disable once RedundantStringFormatCall
         Log.Info(string.Format("HTTP service is ready @ {0} port", socketParameters.ListenPort));
         IsOpen = true;
      }

      /// <summary>
      /// Закрывает сервис.
      /// </summary>
      /// <exception cref="System.InvalidOperationException">Сервис не открыт.</exception>
      /// <exception cref="System.ObjectDisposedException">Сервис уже размещен.</exception>
      public void Close()
      {
         Verify.State.IsTrue(IsOpen, "HttpService is not open.");
         Verify.State.IsNotDisposed(this, IsDisposed);

         Log.Info("Stopping HTTP service...");

         if (_httpListener != null)
         {
            try
            {
               _httpListener.RequestReceived -= OnGotPendingRequest;

               // ReSharper disable once MethodHasAsyncOverload
               _httpListener.Stop();
            }
            catch
            {
            }
            _httpListener = null;
         }
         IsOpen = false;
      }

      #endregion

      #region IDisposable

      /// <summary>
      /// Определяет, размещен ли сервис.
      /// </summary>
      /// <value>
      /// true, если сервис размещен; иначе, false.
      /// </value>
      public bool IsDisposed { get; private set; }

      /// <summary>
      /// Освобождает используемые ресурсы.
      /// </summary>
      /// <param name="disposing">
      /// true, если нужно освободить управляемые и неуправляемые ресурсы; false, чтобы освободить только неуправляемые.
      /// </param>
      protected virtual void Dispose(bool disposing)
      {
         if (disposing)
         {
            if (IsOpen)
               Close();

            (HttpRequestHandler as IDisposable)?.Dispose();
         }
      }

      /// <summary>
      /// Освобождает все ресурсы, используемые текущим экземпляром <see cref="SocketHttpService"/>.
      /// </summary>
      public void Dispose()
      {
         if (!IsDisposed)
         {
            Dispose(true);
            IsDisposed = true;
         }
      }

      #endregion

      #region Logging

      private static readonly ILog Log = LogManager.GetLog(typeof(SocketHttpService));

      #endregion
   }
}
