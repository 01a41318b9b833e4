using System;
using System.Globalization;
using System.Net;
using Dalledor.Diagnostics.Logs;

namespace Dalledor.Http.Net
{
	/// <summary>
	/// Implements HTTP service based on <see cref="HttpListener" /> class.
	/// </summary>
	public class HttpListenerHttpService : IHttpService, IDisposable
	{
		private static readonly ILog Log = LogManager.GetLog(typeof(HttpListenerHttpService));

		/// <summary>
		/// Null whenever the service is closed. Each Open creates a fresh listener.
		/// </summary>
		private HttpListener _httpListener;
		private HttpListenerConfiguration _configuration;

		/// <summary>
		/// Gets <see cref="HttpListenerConfiguration" /> object for HTTP service.
		/// </summary>
		/// <exception cref="ArgumentNullException">
		/// <em>SET:</em> <paramref name="value" /> is <b>null</b>.
		/// </exception>
		/// <exception cref="ObjectDisposedException">
		/// <em>SET:</em> Object is disposed.
		/// </exception>
		[NotNull]
		public HttpListenerConfiguration Configuration
		{
			get
			{
				return _configuration;
			}

			set
			{
				Verify.Argument.IsNotNull(value, "value");

				// Compared by reference. Assigning a different configuration to an open service
				// restarts it at once, and if the restart fails the service stays closed.
				if (_configuration != value)
				{
					_configuration = value;

					if (IsOpen)
					{
						Close();
						Open();
					}
				}
			}
		}

		/// <summary>
		/// Gets underlying implementation of <see cref="IHttpRequestHandler" /> that handles all requests received.
		/// </summary>
		[NotNull]
		protected IHttpRequestHandler HttpRequestHandler
		{
			get;
		}

		/// <summary>
		/// Gets underlying implementation of <see cref="IHttpRequestFilter" /> that processes all requests received.
		/// It is an optional property.
		/// </summary>
		[CanBeNull]
		protected IHttpRequestFilter RequestFilter
		{
			get;
		}

		/// <summary>
		/// Initializes a new instance of <see cref="HttpListenerHttpService" />.
		/// </summary>
		/// <param name="configuration">
		/// <see cref="HttpListenerConfiguration" /> object for current <see cref="IHttpService" />.
		/// </param>
		/// <param name="httpRequestHandler">
		/// Underlying implementation of <see cref="IHttpRequestHandler" /> that handles all requests.
		/// </param> 
		/// <param name="requestFilter">
		/// Underlying implementation of <see cref="IHttpRequestFilter" /> that processes all requests received.
		/// It is an optional parameter.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <para>- or -</para>
		/// <para><paramref name="configuration" /> is <b>null</b>.</para>
		/// <para>- or -</para>
		/// <para><paramref name="httpRequestHandler" /> is <b>null</b>.</para>
		/// </exception>
		public HttpListenerHttpService(HttpListenerConfiguration configuration,
			IHttpRequestHandler httpRequestHandler,
			IHttpRequestFilter requestFilter = null)
		{
			Verify.Argument.IsNotNull(configuration, "configuration");
			Verify.Argument.IsNotNull(httpRequestHandler, "httpRequestHandler");

			_configuration = configuration;
			HttpRequestHandler = httpRequestHandler;
			RequestFilter = requestFilter;
		}

		#region IDisposable Members

		/// <summary>
		/// Gets value that defines whether object has been disposed.
		/// </summary>
		public bool IsDisposed
		{
			get; private set;
		}

		/// <summary>
		/// Performs actual disposing.
		/// </summary>
		/// <param name="disposing">
		/// <b>False</b> if object is finalized; otherwise, <b>true</b>.
		/// </param>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Close runs before IsDisposed is set, so its not-disposed check still passes. The
				// handler is then disposed if it implements IDisposable; the filter is not.
				if (IsOpen)
				{
					Close();
				}

				(HttpRequestHandler as IDisposable)?.Dispose();
			}
		}

		/// <summary>
		/// Disposes object and releases all associated resources.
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

		/// <summary>
		/// Gets value that defines whether service is open.
		/// </summary>
		public bool IsOpen
		{
			get; private set;
		}

		/// <summary>
		/// Opens the service.
		/// </summary>
		/// <exception cref="InvalidOperationException">
		/// Service is already opened and could not be opened again.
		/// </exception>
		public void Open()
		{
			// Verifies the state
			Verify.State.IsFalse(IsOpen, "HttpService is already opened.");
			Verify.State.IsNotDisposed(this, IsDisposed);

			// Gets configuration values
			HttpListenerConfiguration configuration = Configuration;
			string scheme;

			// Http and Https are the only accepted protocols. Any other value throws before a
			// listener is created.
			switch (configuration.Protocol)
			{
				case Protocol.Http:
					scheme = "http";
					break;

				case Protocol.Https:
					scheme = "https";
					break;

				default:
					throw new ArgumentException("Invalid protocol.", "configuration");
			}

			string listenUri = string.Format(CultureInfo.InvariantCulture, "{0}://+:{1}{2}", scheme,
				configuration.ListenPort, configuration.RootUri);

			// Starts listening
			Log.Info("Starting HTTP service host");

			_httpListener = new HttpListener();

			try
			{
				// Write failures, such as a client disconnecting mid-response, do not throw into
				// handlers.
				_httpListener.IgnoreWriteExceptions = true;
				_httpListener.Prefixes.Add(listenUri);
				_httpListener.Start();

				// Starts listening
				_httpListener.BeginGetContext(OnGotPendingRequest, _httpListener);
			}
			catch
			{
				// On any failure the half-started listener is aborted and dropped, and IsOpen
				// stays false, so Open can be retried.
				try
				{
					_httpListener.Abort();
				}
				catch
				{
				}

				_httpListener = null;

				throw;
			}

			Log.Info(string.Format("HTTP service is ready @ {0} port", configuration.ListenPort));
			// Set last, so a failed start never leaves the service marked open.
			this.IsOpen = true;
		}

		/// <summary>
		/// Closes the service.
		/// </summary>
		/// <exception cref="InvalidOperationException">
		/// Service is not opened.
		/// </exception>
		public void Close()
		{
			// Verifies the state
			Verify.State.IsTrue(IsOpen, "HttpService is not open.");
			Verify.State.IsNotDisposed(this, IsDisposed);

			Log.Info("Stopping HTTP service...");

			// Aborts listening
			if (_httpListener != null)
			{
				// Errors while closing are ignored, and the listener is dropped either way.
				try
				{
					_httpListener.Close();
				}
				catch
				{
				}
				finally
				{
					_httpListener = null;
				}
			}

			this.IsOpen = false;
		}

		private void OnGotPendingRequest(IAsyncResult ar)
		{
			// Gets parameters
			var httpListener = (HttpListener)ar.AsyncState;
			// The listener is taken from the async state rather than the field, because Close
			// nulls the field while a callback may still be pending. Once the listener is closed,
			// EndGetContext throws ObjectDisposedException and the loop ends.
			HttpListenerContext context;

			try
			{
				// Gets pending request
				context = httpListener.EndGetContext(ar);
			}
			catch (ObjectDisposedException)
			{
				return;
			}
			catch (HttpListenerException)
			{
				// A failed accept on a listener that is still running posts the next accept. A
				// listener being stopped can still report IsListening and then refuse it.
				try
				{
					BeginGetNextContext(httpListener);
				}
				catch (HttpListenerException)
				{
				}

				return;
			}

			Tracing.Tracer?.Write(string.Format("HTTP {0}: {1}", context.Request.HttpMethod, context.Request.Url));

			// Handles request
			try
			{
				var adaptedContext = new HttpListenerContextAdapter(context);

				// A filter result of Stop skips the handler. Any other result, or having no
				// filter, lets the request through.
				if (this.RequestFilter == null ||
					this.RequestFilter.Process(adaptedContext) != FilterResult.Stop)
				{
					HttpRequestHandler.Handle(adaptedContext);
				}
			}
			catch (Exception x)
			{
				// Handler errors are logged and swallowed so that one bad request does not stop
				// the accept loop.
				Log.Warn("Error handling HTTP request '" + context.Request.HttpMethod + " " + context.Request.RawUrl +
					"'", x);
			}

			// Starts listening for a next pending request. It is posted only after the handler
			// returns, so this callback takes one request at a time.
			BeginGetNextContext(httpListener);
		}

		/// <summary>
		/// Posts the accept for the next pending request while the listener is listening. The
		/// listener may stop between the check and the call, and that InvalidOperationException is
		/// ignored.
		/// </summary>
		private void BeginGetNextContext(HttpListener httpListener)
		{
			if (httpListener.IsListening)
			{
				try
				{
					httpListener.BeginGetContext(OnGotPendingRequest, httpListener);
				}
				catch (InvalidOperationException)
				{
				}
			}
		}
	}
}
