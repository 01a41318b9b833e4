/*
 * Event data for one recognition result: the channel, a reference to the decision, vehicle data,
 * linked frames and an optional special transport result. All but the special transport result
 * must be non-null at construction.
 */
using System;
using System.Collections.Generic;
using Dalledor;
using Dalledor.Framework;
using Recar2.Algorithms;

namespace Recar2.Core {
	public class RecognizedEventArgs: EventArgs {

		[NotNull]
		public IVideoChannel VideoChannel { get; }


		[NotNull]
		public IReadOnlyReference<Decision> Decision { get; }

		[NotNull]
		public VehicleData VehicleData { get; }

		
		/// <summary>
		/// Null when any link in the chain is missing or the best frame's user data is not a
		/// ProcessUnitFrameData.
		/// </summary>
		[CanBeNull]
		public ProcessUnitFrameData FrameInfo => Decision?.Value?.BestFrame?.UserData?.Value as ProcessUnitFrameData;


		[NotNull]
		public IReadOnlyList<LinkedVideoFrame> LinkedVideoFrames { get; }

		public SpecialTransportData SpecialTransportResult { get; }


		public RecognizedEventArgs(IVideoChannel videoChannel, IReadOnlyReference<Decision> decision, IReadOnlyList<LinkedVideoFrame> linkedVideoFrames,
			VehicleData vehicleData, SpecialTransportData specialTransportResult) {

			Verify.Argument.IsNotNull(videoChannel, nameof(videoChannel));
			Verify.Argument.IsNotNull(decision, nameof(decision));
			Verify.Argument.IsNotNull(linkedVideoFrames, nameof(linkedVideoFrames));
			Verify.Argument.IsNotNull(vehicleData, nameof(vehicleData));

			VideoChannel = videoChannel;
			Decision = decision;
			LinkedVideoFrames = linkedVideoFrames;
			VehicleData = vehicleData;
			SpecialTransportResult = specialTransportResult;
		}


		public override string ToString() {
			// Joins the channel, plate number, vehicle type, side and special transport result
			// with dashes.
			return $"cam:{VideoChannel} - {Decision.Value.Plate.Number} - {VehicleData.VehicleType} - {VehicleData.VehicleSide} - {SpecialTransportResult}";
		}
	}
}
