namespace Dalledor.Onvif {
	/// <summary>
	/// Provides information about available inputs and outputs.
	/// </summary>
	public class IOCapabilities {
		/// <summary>
		/// Initializes new instance of <see cref="IOCapabilities"/> class with the specified values.
		/// </summary>
		/// <param name="inputConnectors">The number of available input connectors.</param>
		/// <param name="relayOutputs">The number of available relay outputs.</param>
		public IOCapabilities(int inputConnectors, int relayOutputs) {
			// The counts are stored unvalidated, so zero or a negative value passes through.
			InputConnectors = inputConnectors;
			RelayOutputs = relayOutputs;
		}

		/// <summary>
		/// Gets the number of available input connectors.
		/// </summary>
		public int InputConnectors { get; }

		/// <summary>
		/// Gets the number of available relay outputs.
		/// </summary>
		public int RelayOutputs { get; }
	}
}
