/*
 * One vehicle registration log entry: detection timestamps, video channel, recognized plate,
 * movement, recognition status, stencil and direction names, plus optional images, vehicle type,
 * flags, driver, parking zones and territory. The constructor checks the required text and the
 * channel before storing anything. Every property is read-only except IsDeleted, which can be
 * changed after construction.
 */
using CarControl.Territories;
using Dalledor;
using Dalledor.Verify;
using System.Collections.Generic;

namespace CarControl.DataStorage
{
    public sealed class VehicleRegistrationLogRecordData
	{
		public VehicleRegistrationLogRecordData(DetectionTimestamps timestamps, VideoChannelRecordData videoChannel,
			string plateNumber, string plateNumberWithoutRegion, VehicleMovementDefinition vehicleMovement, RecognitionStatus recognitionStatus, string plateStencilName,
            string vehicleDirectionName,
			IReadOnlyList<StoredImageDescription> images = null, IVehicleType vehicleType = null,
			VehicleRegistrationLogRecordFlags flags = VehicleRegistrationLogRecordFlags.None,
			IVehicleDriverInstance vehicleDriverInstance = null, IParkingZone notAllocatedParkingZone = null,
            IParkingZone allocatedParkingZone = null, ITerritory territory = null,
			bool isDeleted = false)
		{
			// The channel, plate number, regionless plate and stencil name must not be null. The
			// plate may have at most 20 characters, and the regionless part may be no longer than
			// the full plate. For example, a 9-character plate with a 6-character regionless part
			// passes, while a 21-character plate fails.
			Argument.IsNotNull(videoChannel, nameof(videoChannel));
			Argument.IsNotNull(plateNumber, nameof(plateNumber));
			Argument.IsTrue(plateNumber.Length <= 20, nameof(plateNumber), $"Plate length can not exceed {20} symbols.");
            Argument.IsNotNull(plateNumberWithoutRegion, nameof(plateNumberWithoutRegion));
            Argument.IsTrue(plateNumberWithoutRegion.Length <= plateNumber.Length, nameof(plateNumberWithoutRegion), $"Plate length can not exceed {plateNumber.Length} symbols.");
            Argument.IsNotNull(plateStencilName, nameof(plateStencilName));

            Timestamps = timestamps;
		    VideoChannel = videoChannel;
			PlateNumber = plateNumber;
		    PlateNumberWithoutRegion = plateNumberWithoutRegion;
			VehicleMovement = vehicleMovement;
		    RecognitionStatus = recognitionStatus;
            PlateStencilName = plateStencilName;
            VehicleDirectionName = vehicleDirectionName;
			Images = images;
			VehicleType = vehicleType;
			Flags = flags;
            VehicleDriverInstance = vehicleDriverInstance;
            NotAllocatedParkingZone = notAllocatedParkingZone;
			AllocatedParkingZone = allocatedParkingZone;
			Territory = territory;
			IsDeleted = isDeleted;
		}

		public DetectionTimestamps Timestamps { get; }

		public VideoChannelRecordData VideoChannel { get; }

		public VehicleMovementDefinition VehicleMovement { get; }

        public string PlateNumber { get; }

        public string PlateNumberWithoutRegion { get; }

        public string PlateStencilName { get; }

        public RecognitionStatus RecognitionStatus { get; }

	    [CanBeNull]
		public IReadOnlyList<StoredImageDescription> Images { get; }

        [NotNull]
        public string VehicleDirectionName { get; }

        [CanBeNull]
		public IVehicleType VehicleType { get; }

        public VehicleRegistrationLogRecordFlags Flags { get; }

        [CanBeNull]
        public IVehicleDriverInstance VehicleDriverInstance { get; }

        [CanBeNull]
        public IParkingZone NotAllocatedParkingZone { get; }

        [CanBeNull]
        public IParkingZone AllocatedParkingZone { get; }

        [CanBeNull]
        public ITerritory Territory { get; }

	    /// <summary>
	    /// This is the only settable property, so a record's deleted state can change after it is
	    /// built.
	    /// </summary>
	    public bool IsDeleted { get; set; }

	    public override string ToString()
	    {
	        // Joins the channel name, plate and stencil name. For example, channel "Gate 1" with
	        // plate "A123BC" and stencil "std" gives "Gate 1, A123BC [std]".
	        return VideoChannel.Name + ", " + PlateNumber + " [" + PlateStencilName + "]";
	    }
	}
}
