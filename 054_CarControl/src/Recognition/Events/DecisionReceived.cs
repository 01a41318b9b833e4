/*
 * Declares the event raised when a recognition decision arrives, together with its arguments. The
 * arguments bundle the log record, a writer for extra fields, optional image and vehicle
 * references, a compressed image, the decision source and whether the decision will be stored.
 */
using System;
using Dalledor;
using Dalledor.Events;
using Dalledor.Framework;
using Dalledor.Imaging;
using CarControl.Services;
using CarControl.DataStorage;

namespace CarControl.Recognition.Events
{
	public sealed class DecisionReceived : EventBase<DecisionReceivedEventArgs>
	{
	}

	public class DecisionReceivedEventArgs : EventArgs
	{
		public DecisionReceivedEventArgs([NotNull] VehicleRegistrationLogRecordData recordData,
			[NotNull] IVehicleRegistrationLogFieldsWriter extraFieldsWriter,
			IReadOnlyReference<ImageData> imageData, IImageMatrix compressedMatrix, DecisionSource decisionSource, 
			IReadOnlyReference<VehicleData> vehicleData, bool decisionWillBeStored)
		{
			// Only the record and the extra-fields writer are checked; the image reference, the
			// compressed matrix and the vehicle reference may be null.
			Verify.Argument.IsNotNull(recordData, nameof(recordData));
			Verify.Argument.IsNotNull(extraFieldsWriter, nameof(extraFieldsWriter));

			RecordData = recordData;
			ExtraFieldsWriter = extraFieldsWriter;
			ImageData = imageData;
		    CompressedImageMatrix = compressedMatrix;
            DecisionSource = decisionSource;
			VehicleData = vehicleData;
			DecisionWillBeStored = decisionWillBeStored;

        }

		[NotNull]
		public VehicleRegistrationLogRecordData RecordData { get; }

		[NotNull]
		public IVehicleRegistrationLogFieldsWriter ExtraFieldsWriter { get; }

		public IReadOnlyReference<ImageData> ImageData { get; }

		public IImageMatrix CompressedImageMatrix { get; }

		public DecisionSource DecisionSource { get; }

		public IReadOnlyReference<VehicleData> VehicleData { get; }

        /// <summary>
        /// Passed in by the raiser and read-only afterwards, like every property here.
        /// </summary>
        public bool DecisionWillBeStored { get; }
	}
}
