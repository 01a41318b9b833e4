/*
 * Wraps a pointer to a native NeuroLayer and releases it on Dispose through one of two identical
 * helpers, which delete it only when _manage_pointer is true.
 */
using System;
namespace Dalledor.NeuroNet {
	/// <summary>
	/// Actual layer.
	/// </summary>
	public sealed class Layer : IDisposable {
		// managed c++
		private unsafe NeuroLayer* _layer;    // actual layer
		private readonly bool _manage_pointer;

		private Neuron test;

		// managed c++
		internal unsafe NeuroLayer* GetLayer() {
			return _layer;
		}

		// managed c++
		internal unsafe Layer(NeuroLayer* layer) {
			_layer = layer;
			// The readonly flag is set only here, to false, so Dispose leaves the native layer
			// with whoever passed the pointer in.
			_manage_pointer = false;
		}

		private unsafe void dtor() {
			if (_manage_pointer) {
				NeuroLayer* stru = _layer;
				if (stru != null) {
					NeuroNetNative.delete(stru);
					_layer = null;
				}
			}
		}

		private unsafe void clean_up() {
			if (_manage_pointer) {
				NeuroLayer* stru = _layer;
				if (stru != null) {
					NeuroNetNative.delete(stru);
					_layer = null;
				}
			}
		}

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected void Dispose(bool disposing) {
			if (disposing) {
				dtor();
				return;
			}
			clean_up();
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
			// Keeps this object reachable until the calls above have finished.
			GC.KeepAlive(this);
		}
	}
}
