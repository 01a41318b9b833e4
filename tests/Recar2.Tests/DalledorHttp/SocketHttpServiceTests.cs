/*
 * Drives SocketHttpService over raw TCP: each test opens the service on a free loopback port with
 * a DelegateHandler, writes a request by hand and reads the raw answer. The cases cover a repeated
 * header and an empty one, a chunked body, a GET with a body, and disposing the service while an
 * AsyncHttpRequestHandler still has workers inside requests. The handlers close the response
 * themselves, and Exchange reads until the server closes the connection.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Dalledor.Http;
using Dalledor.Http.Net;
using Xunit;

namespace Recar2.Tests.DalledorHttp
{
	// SocketHttpService is the server on the parts' own listener (CustomHttpListener and its
	// request parser); the requests are written by hand, as a client sends them.
	public class SocketHttpServiceTests
	{
		/// <summary>
		/// Wraps a lambda as an IHttpRequestHandler, so each test writes its handling inline.
		/// </summary>
		private sealed class DelegateHandler : IHttpRequestHandler
		{
			private readonly Action<IHttpListenerContext> _handle;

			public DelegateHandler(Action<IHttpListenerContext> handle)
			{
				_handle = handle;
			}

			public void Handle(IHttpListenerContext context) => _handle(context);
		}

		/// <summary>
		/// Binds port 0 to get a port from the operating system, then releases it for the service
		/// to bind.
		/// </summary>
		private static int FreePort()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		private static SocketHttpService Open(int port, IHttpRequestHandler handler)
		{
			var service = new SocketHttpService(new SocketParameters(port, 10), handler);
			service.Open();
			return service;
		}

		// Sends the request and reads until the server closes the connection.
		private static string Exchange(int port, string request)
		{
			using (var client = new TcpClient())
			{
				client.Connect(IPAddress.Loopback, port);
				// With the receive timeout set, ReadToEnd fails instead of waiting forever if the
				// connection stays open.
				client.ReceiveTimeout = 5000;
				var stream = client.GetStream();
				var bytes = Encoding.ASCII.GetBytes(request);
				stream.Write(bytes, 0, bytes.Length);
				using (var reader = new StreamReader(stream, Encoding.ASCII))
					return reader.ReadToEnd();
			}
		}

		[Fact]
		public void HeaderWithAnEmptyValueOrSentTwiceIsServed()
		{
			var port = FreePort();
			using (Open(port, new DelegateHandler(c =>
			{
				// The test expects "a,b|": the two X-Tag lines joined with a comma, and nothing
				// after the bar from the empty X-Empty.
				c.Response.AddHeader("X-Seen", c.Request.Headers["X-Tag"] + "|" + c.Request.Headers["X-Empty"]);
				c.Response.Close();
			})))
			{
				var response = Exchange(port, "GET /gate HTTP/1.1\r\nHost: localhost\r\nX-Tag: a\r\nX-Tag: b\r\nX-Empty:\r\n\r\n");

				Assert.StartsWith("HTTP/1.1 200", response);
				Assert.Contains("X-Seen: a,b|\r\n", response);
			}
		}

		[Fact]
		public void ChunkedBodyIsReadByTheHandler()
		{
			var port = FreePort();
			using (Open(port, new DelegateHandler(c =>
			{
				using (var reader = new StreamReader(c.Request.InputStream))
					c.Response.AddHeader("X-Body", reader.ReadToEnd());
				c.Response.Close();
			})))
			{
				// One chunk of size 5 carries A123B, then the zero-size chunk ends the body.
				var response = Exchange(port, "POST /pass HTTP/1.1\r\nHost: localhost\r\nTransfer-Encoding: chunked\r\n\r\n5\r\nA123B\r\n0\r\n\r\n");

				Assert.Contains("X-Body: A123B\r\n", response);
			}
		}

		[Fact]
		public void GetWithABodyIsClosedNotLeftOpen()
		{
			var port = FreePort();
			using (Open(port, new DelegateHandler(c => c.Response.Close())))
			{
				// A GET may not carry a body here, so the request is refused by closing it.
				Assert.Equal("", Exchange(port, "GET /gate HTTP/1.1\r\nHost: localhost\r\nContent-Length: 2\r\n\r\nab"));
			}
		}

		[Fact]
		public void ServiceStopsWhileAWorkerFinishesARequest()
		{
			var port = FreePort();
			// Each request releases the semaphore once it is inside the handler, and the loop
			// waits for that before sending the next, so both workers are blocked on their gates
			// before Dispose starts.
			var entered = new Semaphore(0, 2);
			var gateA = new ManualResetEventSlim();
			var gateB = new ManualResetEventSlim();
			var service = Open(port, new AsyncHttpRequestHandler(new DelegateHandler(c =>
			{
				entered.Release();
				(c.Request.Url.AbsolutePath == "/a" ? gateA : gateB).Wait();
				c.Response.Close();
			}), 2, 1));

			using (var a = new TcpClient())
			using (var b = new TcpClient())
			{
				foreach (var (client, path) in new[] { (a, "/a"), (b, "/b") })
				{
					client.Connect(IPAddress.Loopback, port);
					var bytes = Encoding.ASCII.GetBytes("GET " + path + " HTTP/1.1\r\nHost: localhost\r\n\r\n");
					client.GetStream().Write(bytes, 0, bytes.Length);
					Assert.True(entered.WaitOne(5000));
				}

				// Dispose waits for the first worker; the second one ends its request meanwhile.
				var disposer = new Thread(service.Dispose) { IsBackground = true };
				disposer.Start();
				// Spins until the disposer thread is blocked in a wait (or has ended), so gateB
				// opens only once Dispose is already waiting.
				while ((disposer.ThreadState & ThreadState.WaitSleepJoin) == 0 && disposer.IsAlive)
					Thread.Sleep(10);
				gateB.Set();
				// The pause gives request /b time to finish while Dispose still waits, before /a
				// is released.
				Thread.Sleep(200);
				gateA.Set();

				// Dispose must return once both requests end; if it hangs, the test fails after
				// five seconds.
				Assert.True(disposer.Join(5000));
			}
		}
	}
}
