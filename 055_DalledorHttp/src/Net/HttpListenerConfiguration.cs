using System;

namespace Dalledor.Http.Net
{
	/// <summary>
	/// Serves HTTP listener configuration.
	/// </summary>
	public class HttpListenerConfiguration
	{
		/// <summary>
		/// Initializes a new instance of <see cref="HttpListenerConfiguration" />.
		/// </summary>
		/// <param name="rootUri">
		/// An URI portion of a target URI that defines resources root folder. For example, if an URI
		/// (http://www.contoso.com/Service) identifies service endpoint, then "/Service" part is the resources root.
		/// Resources path defines those resources that could be public exposed.
		/// </param>
		/// <param name="listenPort">
		/// The port that the HTTP service will listen to.
		/// </param>
		/// <param name="protocol">
		/// The protocol that the HTTP service will use to listen for responses.
		/// </param>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <paramref name="listenPort" /> is not within range between 0 and 65535.
		/// </exception>
		public HttpListenerConfiguration(string rootUri, int listenPort, Protocol protocol = Protocol.Http)
		{
			Verify.Argument.IsInRange(0, listenPort, ushort.MaxValue, "listenPort");

			// Protocol is not checked here either. A value other than Http or Https fails only
			// when the service is opened.
			RootUri = rootUri;
			ListenPort = listenPort;
			Protocol = protocol;
		}

		/// <summary>
		/// Gets an URI portion of a target URI that defines resources root folder. For example, if an URI
		/// (http://www.contoso.com/Service) identifies service endpoint, then "/Service" part is the resources root.
		/// Resources path defines those resources that could be public exposed.
		/// </summary>
		public string RootUri
		{
			get;
		}

		/// <summary>
		/// Gets the port that the HTTP service will listen to.
		/// </summary>
		public int ListenPort
		{
			get;
		}

		/// <summary>
		/// Gets the protocol that the HTTP service will use to listen for responses.
		/// </summary>
		public Protocol Protocol
		{
			get;
		}
	}
}
