using System;

namespace Dalledor.NeuroNet {
	/// <summary>
	/// Actual neuron.
	/// </summary>
	public sealed class Neuron {
		// data

		// managed c++
		private readonly unsafe NeuroLayer* _layer; // actual layer of neurons
		/// <summary>
		/// Only the layer pointer and index are kept, so a neuron is valid only while its layer's
		/// native memory lives.
		/// </summary>
		private readonly int _index;      // index in layer, neurons are ordered by index

		// methods

		// managed c++
		internal unsafe Neuron(NeuroLayer* layer, int index) {
			_layer = layer;
			_index = index;
		}

		#region Properties

		public int Index => _index;

		#endregion
	}
}
