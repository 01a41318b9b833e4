using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Dalledor.Onvif
{
	/// <summary>
	/// WS-Discovery of ONVIF video transmitters: one Probe is sent and every ProbeMatch that answers
	/// it within the given time is handed to the callback, on a thread-pool thread.
	/// </summary>
	public static class OnvifDiscovery
	{
		/// <summary>
		/// Where the Probe goes: the WS-Discovery multicast group by default. A test points it at a
		/// stand-in on 127.0.0.1.
		/// </summary>
		public static IPEndPoint ProbeEndPoint { get; set; } = new IPEndPoint(IPAddress.Parse("239.255.255.250"), 3702);

		public static async Task DiscoverAsync(Action<DiscoveredDeviceResponse> onResponse, TimeSpan duration, CancellationToken cancellationToken)
		{
			Verify.Argument.IsNotNull(onResponse, nameof(onResponse));

			var target = ProbeEndPoint;
			var messageId = "uuid:" + Guid.NewGuid().ToString();
			var probe = ProbeMessage.Build(messageId, ServiceType.NetworkVideoTransmitter);

			using var client = new UdpClient(0, target.AddressFamily);
			await client.SendAsync(probe.Array, probe.Count, target).ConfigureAwait(false);

			// The receive has no cancellation of its own: the wait ends on the deadline or the
			// token, and disposing the client ends the receive still pending.
			var deadline = Task.Delay(duration, cancellationToken);
			while (true)
			{
				var receive = client.ReceiveAsync();
				if (await Task.WhenAny(receive, deadline).ConfigureAwait(false) != receive)
					break;

				UdpReceiveResult result;
				try
				{
					result = await receive.ConfigureAwait(false);
				}
				catch (SocketException)
				{
					// An ICMP "port unreachable" from an earlier send shows up here; keep listening.
					continue;
				}

				foreach (var match in ParseProbeMatches(result.Buffer, messageId))
					onResponse(new DiscoveredDeviceResponse(result.RemoteEndPoint, match));
			}
		}

		/// <summary>
		/// Answers to another probe (RelatesTo differs) and replies that are not a SOAP envelope give
		/// no matches.
		/// </summary>
		internal static List<ProbeMatch> ParseProbeMatches(byte[] buffer, string messageId)
		{
			var matches = new List<ProbeMatch>();
			XDocument document;
			try
			{
				document = XDocument.Load(new MemoryStream(buffer));
			}
			catch (System.Xml.XmlException)
			{
				return matches;
			}

			var envelope = document.Element(XmlNames.Envelope);
			var relatesTo = (string)envelope?.Element(XmlNames.Header)?.Element(XmlNames.RelatesTo);
			if (relatesTo is null || relatesTo.Trim() != messageId)
				return matches;

			var probeMatches = envelope.Element(XmlNames.Body)?.Element(XmlNames.ProbeMatches);
			if (probeMatches is null)
				return matches;

			foreach (var probeMatch in probeMatches.Elements(XmlNames.ProbeMatch))
				matches.Add(ProbeMatch.Parse(probeMatch));
			return matches;
		}
	}
}
