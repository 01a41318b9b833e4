/*
 * Carries a nullable related id and a timestamp for a vehicle relation change.
 */
using System;
using Dalledor;

namespace CarControl.DataStorage
{
    public sealed class VehicleRelationModification
    {
        public long? RelatedId { get; set; }
        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// TimeStamp keeps default(DateTime), which equals DateTime.MinValue.
        /// </summary>
        public VehicleRelationModification()
        {
            RelatedId = null;
        }

        public VehicleRelationModification(long? relatedId)
        {
            RelatedId = relatedId;
        }

        public VehicleRelationModification(long? relatedId, DateTime timeStamp)
        {
            RelatedId = relatedId;
            TimeStamp = timeStamp;
        }

        /// <summary>
        /// Takes the timestamp from the record, or DateTime.MinValue when the record is null.
        /// </summary>
        public VehicleRelationModification(long? relatedId, IVehicleRegistrationLogRecord Related)
        {
            RelatedId = relatedId;
            TimeStamp = Related?.TimeStamp ?? DateTime.MinValue;
        }
    }
}
