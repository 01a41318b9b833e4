/*
 * Represents one discovered ONVIF device and fetches what the UI needs from it. Update asks the
 * device service for its capabilities, then the media service for profiles, a stream URI and a
 * snapshot. State moves through Updating to Ready, AuthorizationRequired or Error, and
 * StateChanged is raised on each change. Snapshots are stored in a shared reference as locked
 * image data, and SnapshotUpdated follows each store. Because the awaits use
 * ConfigureAwait(false), both events may be raised off the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Imaging.GdiPlus;
using Dalledor.Onvif;

namespace Recar2.Onvif
{
	internal class DeviceNode
	{
		public DeviceNode()
		{
		}

		public Uri Address { get; private set; }

		public event EventHandler StateChanged;

		public event EventHandler SnapshotUpdated;

		private DeviceNodeState _state;

		public DeviceNodeState State
		{
			get => _state;
			private set
			{
				if (_state != value)
				{
					_state = value;
					StateChanged?.Invoke(this, EventArgs.Empty);
				}
			}
		}

		public DiscoveredDeviceResponse DiscoveryResponse { get; set; }

		public DeviceAccessCredentials AccessCredentials { get; } = new DeviceAccessCredentials();

		public IReadOnlyList<Profile> Profiles { get; private set; }

		public Capabilities Capabilities { get; private set; }

		private readonly Reference<ImageData> _snapshot = new Reference<ImageData>();

		public IReadOnlyReference<ImageData> Snapshot => _snapshot;

		public async void Update()
		{
			// A call made while a previous update is still running is ignored.
			if (State == DeviceNodeState.Updating)
			{
				return;
			}

			State = DeviceNodeState.Updating;

			try
			{
				// Only the first advertised address is used.
				Address = DiscoveryResponse.ProbeMatch.Addresses[0];

				var device = new OnvifDeviceEndpoint(Address, AccessCredentials);

				var dt = await device.GetSystemDateAndTimeAsync().ConfigureAwait(false);

				Capabilities = await device.GetCapabilitiesAsync().ConfigureAwait(false);

				var media = new OnvifMediaEndpoint(Capabilities.Media.Address, AccessCredentials);

				Profiles = await media.GetProfilesAsync().ConfigureAwait(false);

				if (Profiles != null && Profiles.Count > 0)
				{
					_defaultStreamUri = await media.GetMediaUriAsync(
						Profiles[0].Token, Dalledor.Onvif.StreamType.RTPUnicast, TransportProtocol.UDP).ConfigureAwait(false);

					// Ready is set before the snapshot step, so a missing or failed snapshot does
					// not hide a usable stream.
					State = DeviceNodeState.Ready;

					try
					{
						var mediaUri = await media.GetSnapshotUriAsync(Profiles[0].Token).ConfigureAwait(false);

						if (mediaUri != null)
						{
							var snack = await TryDownloadSnapshotAsync(mediaUri.Uri).ConfigureAwait(false);
							UpdateSnapshot(_snapshot, snack);
							SnapshotUpdated?.Invoke(this, EventArgs.Empty);
						}
					}
					catch
					{
						// Any failure while fetching the snapshot falls back to the fixed-path
						// download without changing State.
						DownloadKnownSnapshots();
					}
				}
				else
				{
					State = DeviceNodeState.Ready;
				}
			}
			catch (SoapException fault) when (fault.Fault.Code.Matches(GenericFaults.NotAuthorized.Code))
			{
				// A SOAP NotAuthorized fault gets its own state, so the UI can ask for
				// credentials; every other failure ends in Error below.
				State = DeviceNodeState.AuthorizationRequired;
				DownloadKnownSnapshots();
			}
			catch (Exception)
			{
				State = DeviceNodeState.Error;
				DownloadKnownSnapshots();
			}
		}

		private MediaUri _defaultStreamUri;

		private async void DownloadKnownSnapshots()
		{
			// Only devices that advertise this exact scope are tried, at a fixed snapshot path on
			// the same host. Any failure is swallowed and the snapshot is left unchanged.
			if (DiscoveryResponse.ProbeMatch.Scopes.Contains("onvif://www.onvif.org/Inview2016/"))
			{
				try
				{
					var uri = new Uri("http://" + Address.Host + "/onvif/snapshot/1/1");

					var snapshot = await TryDownloadSnapshotAsync(uri).ConfigureAwait(false);
					UpdateSnapshot(_snapshot, snapshot);
					SnapshotUpdated?.Invoke(this, EventArgs.Empty);
					return;
				}
				catch
				{
				}
			}
		}

		public string GetStreamUri()
		{
			if (_defaultStreamUri == null)
			{
				return null;
			}

			// Null until an update has fetched a stream URI; otherwise it is the URI with the
			// stored credentials applied by Authorize.
			return AccessCredentials.Authorize(_defaultStreamUri.Uri).ToString();
		}

		private async Task<Bitmap> TryDownloadSnapshotAsync(Uri uri)
		{
			var request = (HttpWebRequest)WebRequest.Create(uri);
			// Turns off the Expect: 100-continue handshake for this endpoint.
			request.ServicePoint.Expect100Continue = false;
			AccessCredentials.Authorize(request);

			using (var response = await request.GetResponseAsync().ConfigureAwait(false))
			using (var stream = response.GetResponseStream())
			using (var source = new Bitmap(stream))
			{
				// A copy is returned, as the source needs its stream; ownership passes to
				// UpdateSnapshot.
				return new Bitmap(source);
			}
		}

		private static void UpdateSnapshot(Reference<ImageData> snapshotReference, Bitmap snapshot)
		{
			// Releases the old image before referencing the new one; a null bitmap leaves the
			// reference empty.
			lock (snapshotReference)
			{
				snapshotReference.UnreferenceValue();

				if (snapshot != null)
				{
					snapshotReference.ReferenceValue(new BitmapAsImageData(snapshot));
				}
			}
		}

		/// <summary>
		/// Presents a bitmap as ImageData by locking its bits read-only. Free disposes both the
		/// locked data and the bitmap, so the wrapper owns the bitmap once it is constructed.
		/// </summary>
		private sealed class BitmapAsImageData : ThreadSafeValueSource<ImageData>
		{
			public BitmapAsImageData(Bitmap bitmap)
			{
				Bitmap = bitmap;
			}

			private Bitmap Bitmap { get; }

			protected override ImageData Allocate()
			{
				return Bitmap.Lock(System.Drawing.Imaging.ImageLockMode.ReadOnly);
			}

			protected override void Free(ImageData value)
			{
				value.Dispose();
				Bitmap.Dispose();
			}
		}
	}
}
