/*
 * Ties one accepted client socket to the request parsed from it and a new empty response, both
 * exposed through IHttpListenerContext. The request reads its local and remote endpoints from
 * ClientSocket. User and WebSocket always return null.
 */
using System.Net.Sockets;
using System.Security.Principal;

namespace Dalledor.Http.Net.Implementation
{
   internal sealed class CustomHttpListenerContext : IHttpListenerContext
   {
      internal CustomHttpListenerContext(HttpClient client, CustomHttpListenerRequestContext requestContext)
      {
         Verify.Argument.IsNotNull(client, nameof(client));
         Verify.Argument.IsNotNull(requestContext, nameof(requestContext));

         ClientSocket = client.ClientSocket;

         // The request takes this context as its parent, so its endpoint and identity properties
         // read from here.
         Request = new CustomHttpListenerRequest(this, requestContext);
         Response = new CustomHttpListenerResponse(this);
         CanCloseResponse = true;
      }

      /// <summary>
      /// Возвращает пользовательский сокет.
      /// </summary>
      /// <value>Пользовательский сокет.</value>
      [NotNull]
      internal Socket ClientSocket { get; }

      /// <summary>
      /// Запрос.
      /// </summary>
      /// <value>Запрос.</value>
      [NotNull]
      public CustomHttpListenerRequest Request { get; }

      [NotNull]
      public CustomHttpListenerResponse Response { get; }

      #region IHttpListenerContext

      /// <summary>
      /// The explicit interface members return the concrete typed properties, so internal code can
      /// use the concrete request and response without casts.
      /// </summary>
      IHttpListenerRequest IHttpListenerContext.Request { get { return Request; } }
      IHttpListenerResponse IHttpListenerContext.Response { get { return Response; } }
      public IPrincipal User { get { return null; } }
      public IHttpListenerWebSocket WebSocket { get { return null; } }

      public bool CanCloseResponse { get; set; }

      public bool IsExecutingAsynchronously { get; set; }

      #endregion
   }
}
