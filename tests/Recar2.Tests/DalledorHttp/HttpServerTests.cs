/*
 * Runs an HTTP server on a loopback port for the whole test class and drives it with
 * HttpWebRequest. The tests check JSON answers, content negotiation, gzip encoding, static and
 * pattern-mapped files with a conditional GET, request body binding, stream answers and a static
 * handler method. Each test sends its requests through Send, which returns error responses instead
 * of throwing. It reads the body with ReadBody, which disposes the response. Each handler class
 * answers one route and turns its arguments into the values the tests compare.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Text;
using Autofac;
using Autofac.Features.Metadata;
using Dalledor.Http;
using Dalledor.Http.Content;
using Dalledor.Http.Net;
using Xunit;

namespace Recar2.Tests.DalledorHttp
{
	// One server for the class, joined as a program joins these parts: the encoders, the JSON
	// serializer and the handler services go into an Autofac container, ContainerBuilder.Http()
	// maps handlers and files, and the routed handlers are served by HttpListenerHttpService.
	public sealed class HttpServerFixture : IDisposable
	{
		/// <summary>
		/// The order matters: the files are written, services and routes are registered, the
		/// container is built, and only then is the aggregate handler resolved from it and the
		/// service opened.
		/// </summary>
		public HttpServerFixture()
		{
			// A fresh GUID in the name gives each fixture its own directory, which Dispose deletes
			// recursively.
			Directory = Path.Combine(Path.GetTempPath(), "h055-" + Guid.NewGuid().ToString("N"));
			System.IO.Directory.CreateDirectory(Directory);
			File.WriteAllText(Path.Combine(Directory, "hello.txt"), "static hello");

			var builder = new ContainerBuilder();
			// Both encoders are registered under the same service, so a resolved collection holds
			// both; the gzip test depends on GZipContentEncoder being among them.
			builder.RegisterType<IdentityContentEncoder>().As<IContentEncoder>();
			builder.RegisterType<GZipContentEncoder>().As<IContentEncoder>();
			builder.RegisterType<JsonContentSerializer>().As<IContentSerializer>();
			builder.RegisterType<AutofacHttpHandlerServices>().As<IHttpHandlerServices>().SingleInstance();
			var http = builder.Http();
			http.RegisterHttpHandler<PlateHandler>("/api/plate");
			http.RegisterHttpHandler<PassHandler>("/api/pass");
			http.RegisterHttpHandler<RawHandler>("/api/raw");
			http.RegisterHttpHandler<LaneHandler>("/api/lane");
			http.RegisterHttpHandler<StatusHandler>("/api/status");
			// This maps one file to one URL path, while MapAll below maps every .json file by
			// wildcard, so /data/lanes.json serves lanes.json.
			http.Files(Directory).Map("hello.txt", "/static/hello.txt");
			File.WriteAllText(Path.Combine(Directory, "lanes.json"), "[1,2]");
			http.Files(Directory).MapAll("*.json", "/data/*.json");
			Container = builder.Build();

			// Binding port 0 makes the operating system pick a free port; its number is read and
			// the listener is stopped so the service can bind that port.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();

			// The handlers are resolved together with their registration metadata and combined by
			// BuildAggregateHandler into the single handler the service is given.
			var handler = Container.Resolve<IEnumerable<Meta<IHttpRequestHandler>>>().BuildAggregateHandler();
			Service = new HttpListenerHttpService(new HttpListenerConfiguration("/", port), handler);
			Service.Open();
			BaseUri = "http://127.0.0.1:" + port;
		}

		public string Directory { get; }
		public IContainer Container { get; }
		public HttpListenerHttpService Service { get; }
		public string BaseUri { get; }

		/// <summary>
		/// The service is disposed before the container its handlers came from, and the directory
		/// with its files is deleted last.
		/// </summary>
		public void Dispose()
		{
			Service.Dispose();
			Container.Dispose();
			System.IO.Directory.Delete(Directory, true);
		}
	}

	/// <summary>
	/// Carries no serialization attributes; the tests expect its JSON with the property names as
	/// keys, in declaration order.
	/// </summary>
	public class Plate
	{
		public string Number { get; set; }
		public int Lane { get; set; }
	}

	/// <summary>
	/// Marked for data-contract serialization; the POST test reads it from a JSON body and expects
	/// it written back as JSON.
	/// </summary>
	[DataContract]
	public class Pass
	{
		[DataMember] public string Plate { get; set; }
		[DataMember] public int Gate { get; set; }
	}

	/// <summary>
	/// Has no setter, and one of its two constructors takes another Lane; the lane test expects it
	/// to be built from the query through the one-int constructor.
	/// </summary>
	public class Lane
	{
		public Lane(int number) { Number = number; }
		public Lane(Lane other, int shift) { Number = other.Number + shift; }
		public int Number { get; }
	}

	public class PlateHandler : HttpMethodRequestHandler
	{
		public PlateHandler(IHttpHandlerServices services) : base(services) { }

		/// <summary>
		/// The first two hex digits of id are appended to the number: id 7f000000-... turns
		/// "A123BC" into "A123BC7f".
		/// </summary>
		[HttpMethodHandler("GET")]
		protected Plate Get(string number, int lane, Guid id) => new Plate { Number = number + id.ToString("N").Substring(0, 2), Lane = lane };
	}

	public class PassHandler : HttpMethodRequestHandler
	{
		public PassHandler(IHttpHandlerServices services) : base(services) { }

		/// <summary>
		/// Answers 201 Created instead of the usual status, with Gate raised by one, so Gate 4
		/// comes back as 5.
		/// </summary>
		[HttpMethodHandler("POST", HttpStatusCode.Created)]
		protected Pass Post(Pass pass) => new Pass { Plate = pass.Plate, Gate = pass.Gate + 1 };
	}

	public class RawHandler : HttpMethodRequestHandler
	{
		public RawHandler(IHttpHandlerServices services) : base(services) { }

		/// <summary>
		/// A returned Stream is sent as the body as it is, not serialized.
		/// </summary>
		[HttpMethodHandler("GET")]
		protected Stream Get() => new MemoryStream(Encoding.ASCII.GetBytes("raw bytes"));
	}

	public class LaneHandler : HttpMethodRequestHandler
	{
		public LaneHandler(IHttpHandlerServices services) : base(services) { }

		/// <summary>
		/// Returns the bound Lane unchanged, so the answer shows how the parameter was built.
		/// </summary>
		[HttpMethodHandler("GET")]
		protected Lane Get(Lane lane) => lane;
	}

	public class StatusHandler : HttpMethodRequestHandler
	{
		public StatusHandler(IHttpHandlerServices services) : base(services) { }

		/// <summary>
		/// A static method, which the tests expect to be dispatched like the instance handlers.
		/// </summary>
		[HttpMethodHandler("GET")]
		protected static Stream Get() => new MemoryStream(Encoding.ASCII.GetBytes("ready"));
	}

	public class HttpServerTests : IClassFixture<HttpServerFixture>
	{
		private readonly HttpServerFixture _server;

		public HttpServerTests(HttpServerFixture server)
		{
			_server = server;
		}

		/// <summary>
		/// Builds a request to the fixture's base URI, lets the caller adjust it, writes an
		/// optional UTF-8 body and returns the response. A WebException that carries a response,
		/// such as a 406 or a 304, is returned as that response so the test can check its status.
		/// </summary>
		private HttpWebResponse Send(string method, string path, Action<HttpWebRequest> setup = null, string body = null)
		{
			var request = (HttpWebRequest)WebRequest.Create(_server.BaseUri + path);
			request.Method = method;
			request.Timeout = 10000;
			// Without a proxy, the loopback requests go straight to the server.
			request.Proxy = null;
			// The setup runs before the body is written, because headers such as ContentType can't
			// change once the request stream is open.
			setup?.Invoke(request);
			if (body != null)
			{
				var bytes = Encoding.UTF8.GetBytes(body);
				using (var stream = request.GetRequestStream())
					stream.Write(bytes, 0, bytes.Length);
			}
			try
			{
				return (HttpWebResponse)request.GetResponse();
			}
			catch (WebException e) when (e.Response != null)
			{
				return (HttpWebResponse)e.Response;
			}
		}

		/// <summary>
		/// Reads the whole body as text and disposes the response. With gzip the stream is
		/// decompressed first, since HttpWebRequest doesn't decompress unless
		/// AutomaticDecompression is set.
		/// </summary>
		private static string ReadBody(HttpWebResponse response, bool gzip = false)
		{
			using (response)
			using (var stream = gzip ? new GZipStream(response.GetResponseStream(), CompressionMode.Decompress) : response.GetResponseStream())
			using (var reader = new StreamReader(stream))
				return reader.ReadToEnd();
		}

		[Fact]
		public void HandlerAnswerIsSentAsJson()
		{
			var response = Send("GET", "/api/plate?number=A123BC&lane=2&id=7f000000-0000-0000-0000-000000000000");

			Assert.Equal(HttpStatusCode.OK, response.StatusCode);
			Assert.Equal("application/json; charset=utf-8", response.ContentType);
			Assert.Equal("{\"Number\":\"A123BC7f\",\"Lane\":2}", ReadBody(response));
		}

		[Fact]
		public void FilesMappedByPatternAreServed()
		{
			Assert.Equal("[1,2]", ReadBody(Send("GET", "/data/lanes.json")));
		}

		[Fact]
		public void StaticFileIsSentAndThenNotModified()
		{
			var response = Send("GET", "/static/hello.txt");
			// Last-Modified is kept so it can be sent back as If-Modified-Since.
			var lastModified = response.LastModified;

			Assert.Equal(HttpStatusCode.OK, response.StatusCode);
			Assert.Equal("text/plain", response.ContentType);
			Assert.Equal("static hello", ReadBody(response));

			// The file's time has fractions of a second and Last-Modified has none: the same date
			// sent back must still count as not modified.
			var again = Send("GET", "/static/hello.txt", r => r.IfModifiedSince = lastModified);
			Assert.Equal(HttpStatusCode.NotModified, again.StatusCode);
			again.Close();
		}

		[Fact]
		public void AnswerIsCompressedWhenTheClientAcceptsGzip()
		{
			// The client asks for gzip itself, so ReadBody must be told to decompress.
			var response = Send("GET", "/api/plate?number=X&lane=1", r => r.Headers.Add("Accept-Encoding", "gzip"));

			Assert.Equal("gzip", response.Headers["Content-Encoding"]);
			Assert.StartsWith("{\"Number\":\"X00\",\"Lane\":1}", ReadBody(response, gzip: true));
		}

		[Fact]
		public void AnswerInAFormatNoSerializerWritesIsNotAcceptable()
		{
			// Only a JSON serializer is registered, so a request accepting only XML is answered
			// with 406.
			var response = Send("GET", "/api/plate?number=X", r => r.Accept = "application/xml");

			Assert.Equal(HttpStatusCode.NotAcceptable, response.StatusCode);
			response.Close();
		}

		[Fact]
		public void JsonBodyIsReadIntoTheEntityParameter()
		{
			var created = Send("POST", "/api/pass", r => r.ContentType = "application/json", "{\"Plate\":\"A1\",\"Gate\":4}");
			Assert.Equal(HttpStatusCode.Created, created.StatusCode);
			Assert.Equal("{\"Plate\":\"A1\",\"Gate\":5}", ReadBody(created));

			// No registered serializer reads a text/xml body, so it is refused with 406 as well.
			var refused = Send("POST", "/api/pass", r => r.ContentType = "text/xml", "<pass/>");
			Assert.Equal(HttpStatusCode.NotAcceptable, refused.StatusCode);
			refused.Close();
		}

		[Fact]
		public void ParameterTypeWithACopyConstructorIsBuiltFromTheQuery()
		{
			// Lane's widest constructor takes a Lane; the handler is built with the other one.
			Assert.Equal("{\"Number\":3}", ReadBody(Send("GET", "/api/lane?number=3")));
		}

		[Fact]
		public void StreamAnswerIsSentAsItIs()
		{
			var response = Send("GET", "/api/raw");

			Assert.Equal(HttpStatusCode.OK, response.StatusCode);
			Assert.Equal("raw bytes", ReadBody(response));
		}

		[Fact]
		public void StaticMethodIsAHandlerToo()
		{
			Assert.Equal("ready", ReadBody(Send("GET", "/api/status")));
		}
	}
}
