/*
 * Mutable, disposable context for building a single recognition decision. A caller fills in the
 * plate, plate zone, timestamp, images, movement, field values, vehicle type, driver and parking
 * zones, then calls Commit or CommitAsync. The frame image comes in as a read-only reference
 * through SetFrameImageData rather than through a property.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CarControl.DataStorage;
using CarControl.Territories;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Primitives;

namespace CarControl.Recognition
{
    public interface IDecisionGeneratorContext : IDisposable
    {
        /// <summary>
        /// Set via the properties below before committing.
        /// </summary>
        int VideoChannelOrderId { get; set; }
        string Plate { get; set; }
        string PlateStencilId { get; set; }
        Rectangle PlateZone { get; set; }
        DateTime Timestamp { get; set; }
        IEnumerable<StoredImageDescription> AdditionalImages { get; set; }
        void SetFrameImageData(IReadOnlyReference<ImageData> frameImageDataReference);
        VehicleMovementDefinition VehicleMovement { get; set; }
        IReadOnlyDictionary<long, string> FieldsValues { get; set; }
        IVehicleType VehicleType { get; set; }
        /// <summary>
        /// Nullable, so callers can leave the flags unset.
        /// </summary>
        VehicleRegistrationLogRecordFlags? Flags { get; set; }
        IVehicleDriverInstance VehicleDriverInstance { get; set; }
        IParkingZone NotAllocatedParkingZone { get; set; }
        IParkingZone AllocatedParkingZone { get; set; }
        PlateMetadata PlateMetadata { get; set; }
        bool GeneratedFromPlugin { get; set; }
        /// <summary>
        /// Synchronous and asynchronous forms of the same commit step.
        /// </summary>
        void Commit();
        Task CommitAsync();
    }
}
