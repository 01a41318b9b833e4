namespace Dalledor.Onvif {
	/// <summary>
	/// Provides information about media streaming capabilities of the device.
	/// </summary>
	public class MediaCapabilities {
		/// <summary>
		/// Initializes new instance of <see cref="MediaCapabilities"/> class with the specified values.
		/// </summary>
		/// <param name="address">A specific media service address for the device.</param>
		/// <param name="streamingCapabilities">The capability data for real-time streaming.</param>
		/// <param name="maximumNumberOfProfiles">The capability for maximum number of profiles.</param>
		public MediaCapabilities(System.Uri address, RealTimeStreamingCapabilities streamingCapabilities, int maximumNumberOfProfiles) {
			// Stored as given; none of the values is checked for null or range.
			Address = address;
			StreamingCapabilities = streamingCapabilities;
			MaximumNumberOfProfiles = maximumNumberOfProfiles;
		}

		/// <summary>
		/// Gets the specific media service address for the device.
		/// </summary>
		public System.Uri Address { get; }

		/// <summary>
		/// Gets the capability data for real-time streaming.
		/// </summary>
		public RealTimeStreamingCapabilities StreamingCapabilities { get; }

		/// <summary>
		/// Gets the capability for maximum number of profiles.
		/// </summary>
		public int MaximumNumberOfProfiles { get; }
	}
}
