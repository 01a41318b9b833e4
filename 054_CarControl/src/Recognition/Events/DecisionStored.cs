/*
 * Declares the event raised after a decision record is stored, with arguments holding the log
 * record, the result of the add operation, the image reference, an optional compressed image and
 * the vehicle reference.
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
    public sealed class DecisionStored : EventBase<DecisionStoredEventArgs>
    {
    }

    public sealed class DecisionStoredEventArgs : EventArgs
    {
        public DecisionStoredEventArgs([NotNull] VehicleRegistrationLogRecordData recordData,
                                       [NotNull] AddRecordOperationResult addRecordOperationResult,
                                       IReadOnlyReference<ImageData> imageMatrix, IImageMatrix compressedImageMatrix, IReadOnlyReference<VehicleData> vehicleData)
        {
            Verify.Argument.IsNotNull(recordData, nameof(recordData));
            Verify.Argument.IsNotNull(addRecordOperationResult, nameof(addRecordOperationResult));
            // Unlike the received-decision arguments, the image reference is required here; the
            // compressed image and the vehicle data may still be null.
            Verify.Argument.IsNotNull(imageMatrix, nameof(imageMatrix));

            RecordData = recordData;
            AddRecordOperationResult = addRecordOperationResult;
            ImageMatrix = imageMatrix;
            CompressedImageMatrix = compressedImageMatrix;
            VehicleData = vehicleData;
        }

        [NotNull]
        public VehicleRegistrationLogRecordData RecordData { get; }

        [NotNull]
        public AddRecordOperationResult AddRecordOperationResult { get; }

        /// <summary>
        /// Despite its name, this holds a reference to the image data rather than a matrix; the
        /// compressed matrix is the separate property below.
        /// </summary>
        public IReadOnlyReference<ImageData> ImageMatrix { get; }

        public IImageMatrix CompressedImageMatrix { get; }

        public IReadOnlyReference<VehicleData> VehicleData { get; }
    }
}
