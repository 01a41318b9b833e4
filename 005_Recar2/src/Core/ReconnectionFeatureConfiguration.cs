/*
 * Holds the current reconnection parameters, starting from the shared defaults, and raises
 * ParametersChanged whenever a different instance is assigned. Load and Save map each of the five
 * settings to a named parameter with a Value attribute, using the same names both ways.
 */
using System;
using Dalledor;
using Dalledor.Storage;

namespace Recar2.Core {
	internal sealed class ReconnectionFeatureConfiguration {

		#region Events

		public event EventHandler ParametersChanged;

		private void OnParametersChanged(EventArgs e) {
			ParametersChanged?.Invoke(this, e);
		}

		#endregion


		private const string ValueAttributeName = "Value";

		[NotNull]
		public ReconnectionFeatureParameters Defaults {
			get;
		}


		private ReconnectionFeatureParameters _parameters;

		[NotNull]
		public ReconnectionFeatureParameters Parameters {
			get { return _parameters; }

			set {
				Verify.Argument.IsNotNull(value, nameof(value));

				// The comparison is by reference, since the parameters class defines no equality,
				// so loading identical values still raises the event; SetDefaults raises it only
				// if Defaults is not already the current instance.
				if (_parameters != value) {
					_parameters = value;
					OnParametersChanged(EventArgs.Empty);
				}
			}
		}


		public void Load(IObjectStorageReader reader) {
			Verify.Argument.IsNotNull(reader, nameof(reader));

			// A missing entry falls back to its default; a timeout read as zero or negative makes
			// the parameters constructor throw, leaving the current parameters unchanged.
			Parameters = new ReconnectionFeatureParameters(
					reader.TryReadParameter("CyclicReconnection", ValueAttributeName, ReconnectionFeatureParameters.Defaults.CyclicReconnection),
					reader.TryReadParameter("CyclicReconnectionTimeout", ValueAttributeName, ReconnectionFeatureParameters.Defaults.CyclicReconnectionTimeout),
					reader.TryReadParameter("Reconnection", ValueAttributeName, ReconnectionFeatureParameters.Defaults.Reconnection),
					reader.TryReadParameter("UpdateMatrixTimeout", ValueAttributeName, ReconnectionFeatureParameters.Defaults.UpdateMatrixTimeout),
					reader.TryReadParameter("ReconnectionTimeout", ValueAttributeName, ReconnectionFeatureParameters.Defaults.ReconnectionTimeout)
				);
		}


		public void Save(IObjectStorageWriter writer) {
			Verify.Argument.IsNotNull(writer, nameof(writer));
			Verify.Argument.IsNotNull(writer, nameof(writer));

			writer.WriteParameter("CyclicReconnection", ValueAttributeName, Parameters.CyclicReconnection);
			writer.WriteParameter("CyclicReconnectionTimeout", ValueAttributeName, Parameters.CyclicReconnectionTimeout);
			writer.WriteParameter("Reconnection", ValueAttributeName, Parameters.Reconnection);
			writer.WriteParameter("UpdateMatrixTimeout", ValueAttributeName, Parameters.UpdateMatrixTimeout);
			writer.WriteParameter("ReconnectionTimeout", ValueAttributeName, Parameters.ReconnectionTimeout);
		}


		public void SetDefaults() {
			Parameters = Defaults;
		}


		public ReconnectionFeatureConfiguration() {

			Defaults = ReconnectionFeatureParameters.Defaults;

			_parameters = Defaults;
		}

	}
}
