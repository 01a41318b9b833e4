namespace Recar2.Algorithms
{
    using Dalledor;
    using Dalledor.Framework;
    using Dalledor.Primitives;
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using Recar2.Algorithms.Preprocessing;

    /// <summary>
    /// Represents a decision regarding a recognized license plate.
    /// </summary>
    public sealed class Decision
    {
        /// <summary>
        /// Copies an instance of <see cref="FrameInfo"/>, reusing user data (its reference count is just increased).
        /// </summary>
        private static FrameInfo CopyFrameInfo(FrameInfo frameInfo)
        {
            // Stays null when the source frame has no user data, so the copy never holds an empty
            // reference object.
            Reference<object> userData = null;
            if (frameInfo.UserData != null && frameInfo.UserData.HasValue)
            {
                // A fresh reference is made for the copy so that releasing it later leaves the
                // source frame's user data still referenced.
                userData = new Reference<object>();
                frameInfo.UserData.CopyTo(userData);
            }

            return new FrameInfo(frameInfo.Data, userData);
        }

        internal Decision(InterimDecision result, string reason)
        {
            Verify.Argument.IsNotNull(result, nameof(result));

            PlateZoneId = 0;
            // The best frame is copied first because GetPlateRegion reads the variants from this
            // copy.
            BestFrame = CopyFrameInfo(result.Frame);

            // When the frame has variants but none match the zone and stencil, bestVariant comes
            // back null and the plate has no coordinates.
            Point[] coordinates = this.GetPlateRegion(result.NumbersByStencil, result.ZoneNum, out PlateVariant bestVariant);
            if (bestVariant != null)
            {
                PlateZoneId = bestVariant.ZoneId;
                Symbols = bestVariant.Variant.Symbols;
            }

            // Coordinates may be null here when no variant matched.
            Plate = new Plate(result.Plate, result.NumbersByStencil.Stencil.Id, coordinates);
            MovementDirection = result.Direction;
            Confidence = result.Confidence;
            Frames = result.Frames;
            Reason = reason;
            // The speed set by modifiers on the interim decision is carried over; other
            // constructors leave it null.
            Speed = result.Speed;
        }

        /// <summary>
        /// Picks the most confident variant in the best frame whose zone and stencil match the
        /// decision, and derives the plate outline from it.
        /// </summary>
        private Point[] GetPlateRegion(NumbersByStencil numbersByStencil, int zoneNum, out PlateVariant bestVariant)
        {
            Point[] coordinates = null;

            var stencil = numbersByStencil.Stencil;

            var variants = BestFrame.Data.Variants;
            // With no variants at all this stays null, so the caller keeps zone zero and null
            // symbols.
            bestVariant = variants.FirstOrDefault();
            if (BestFrame.Data.Variants.Any())
            {
                bestVariant = variants
                    .Where(v => v.ZoneId == zoneNum && v.Variant.Stencil.Id == numbersByStencil.Stencil.Id)
                    .OrderByDescending(v => v.Variant.Estimate.Confidence)
                    .FirstOrDefault();

                if (bestVariant != null)
                {
                    var variant = bestVariant.Variant;

                    // Variants from this source carry their own outline points; others get the
                    // outline from the stencil, or the symbols rectangle when the stencil has no
                    // plate shape.
                    if (variant.RecognitionSource == RecognitionSource.LPRNet)
                    {
                        coordinates = variant.Points.ToArray();
                    }
                    else
                    {
                        if (stencil.Plate == null)
                            coordinates = variant.SymbolsRect.ToPoints();
                        else
                            coordinates = stencil.CalculatePlateRegion(variant.Symbols);
                    }
                }
            }

            return coordinates;
        }

        internal Decision(ComposedNumber result, string reason)
        {
            Verify.Argument.IsNotNull(result, nameof(result));

            PlateZoneId = 0;

            // Same selection as GetPlateRegion, except that for this recognition source the
            // outline is the localization zone rather than the variant's points.
            BestFrame = CopyFrameInfo(result.Frame);

            Point[] coordinates = null;
            var stencil = result.NumbersByStencil.Stencil;

            if (BestFrame.Data.Variants.Any())
            {
                var bestVariant = BestFrame.Data.Variants
                    .Where(v => v.ZoneId == result.ZoneNum && v.Variant.Stencil.Id == result.NumbersByStencil.Stencil.Id)
                    .OrderByDescending(v => v.Variant.Estimate.Confidence)
                    .FirstOrDefault();

                if (bestVariant != null)
                {
                    PlateZoneId = bestVariant.ZoneId;
                    Symbols = bestVariant.Variant.Symbols;

                    if (bestVariant.Variant.RecognitionSource == RecognitionSource.LPRNet)
                    {
                        coordinates = bestVariant.Variant.LocalizationZone.ToPoints();
                    }
                    else
                    {
                        if (stencil.Plate == null)
                            coordinates = bestVariant.Variant.SymbolsRect.ToPoints();
                        else
                            coordinates = stencil.CalculatePlateRegion(Symbols);
                    }
                }
            }
            
            Plate = new Plate(result.Plate, result.NumbersByStencil.Stencil.Id, coordinates);
            MovementDirection = result.Direction;
            Confidence = result.Confidence;
            Frames = result.Frames;
            Reason = reason;
        }

        /// <summary>
        /// Initializes a new decision.
        /// </summary>
        public Decision(Plate plate, FrameInfo bestFrame, int plateZoneId, MovementDirection movementDirection, double confidence, FrameData[] frames = null, string reason = null, Symbol[] symbols = null)
        {
            Verify.Argument.IsNotNull(plate, nameof(plate));
            Verify.Argument.IsNotNull(bestFrame, nameof(bestFrame));
            // Confidence must be in the range zero to one; the internal constructors copy it
            // without this check.
            Verify.Argument.IsInRange(0.0, confidence, 1.0, nameof(confidence));

            Plate = plate;
            BestFrame = bestFrame;
            PlateZoneId = plateZoneId;
            MovementDirection = movementDirection;
            Confidence = confidence;
            // Frames is never null, so Length is always safe to read.
            Frames = frames ?? Preallocated<FrameData>.EmptyArray;
            Reason = reason;
            Symbols = symbols;
        }

        /// <summary>
        /// Initializes a new undefined decision.
        /// </summary>
        private Decision(FrameInfo bestFrame, string reason)
        {
            Verify.Argument.IsNotNull(bestFrame, nameof(bestFrame));

            // An undefined decision keeps zone zero, a default direction, zero confidence and null
            // symbols.
            Plate = Plate.Undefined;
            BestFrame = bestFrame;
            Frames = Preallocated<FrameData>.EmptyArray;
            Reason = reason;
        }

        /// <summary>
        /// Changes <see cref="Plate"/> and returns a new decision.
        /// User data of the current <see cref="BestFrame"/> is reused (reference count of this user data is just increased), and <see cref="BestFrame"/> of the new decision is set to a new value setting user data to null.
        /// </summary>
        public Decision ChangePlate(Plate newPlate)
        {
            Verify.Argument.IsNotNull(newPlate, nameof(newPlate));

            // The best frame is copied so that the new decision holds its own reference to the
            // user data.
            var decision = new Decision(newPlate, CopyFrameInfo(BestFrame), PlateZoneId, MovementDirection, Confidence, Frames, Reason, Symbols);
            decision.Speed = Speed;
            decision.IsBlocked = IsBlocked;
            decision.BlockedReason = BlockedReason;
            return decision;
        }

        /// <summary>
        /// Creates a new decision with an undefined plate.
        /// </summary>
        public static Decision CreateWithoutNumber(FrameInfo bestFrame, string reason)
        {
            return new Decision(bestFrame, reason);
        }

        /// <summary>
        /// Returns a string that represents the decision.
        /// </summary>
        public override string ToString()
        {
            StringBuilder info = new StringBuilder(
                    this.Plate.IsUndefined
                ? string.Format(CultureInfo.InvariantCulture, "<none>:{0:HH:mm:ss.ff}, frames:{1}", this.BestFrame.Data.Timestamp, this.Frames.Length)
                : string.Format(CultureInfo.InvariantCulture, "{0}, {1:0.0000}, frames:{2}", this.Plate, this.Confidence, this.Frames.Length));

            // The time and confidence are formatted with the invariant culture, but this part uses
            // the current culture.
            info.Append(string.Format(", dir: {0}", this.MovementDirection));

            if (this.IsBlocked)
                info.Append(", blocked");

            if (!string.IsNullOrWhiteSpace(this.Reason))
                info.Append(", '" + this.Reason + "'");

            return info.ToString();
        }

        /// <summary>
        /// Gets a plate corresponding to the decision.
        /// </summary>
        public Plate Plate { get; }

        [CanBeNull]
        public Symbol[] Symbols { get; }

        /// <summary>
        /// Gets information related to <see cref="BestFrame"/>.
        /// </summary>
        public FrameInfo BestFrame { get; }

        /// <summary>
        /// Gets the timestamp of <see cref="BestFrame"/>.
        /// </summary>
        public DateTime Timestamp { get => this.BestFrame.Data.Timestamp; }

        /// <summary>
        /// Gets the plate zone identifier is set.
        /// </summary>
        public int PlateZoneId { get; }

        /// <summary>
        /// Gets all frames being used for decision.
        /// </summary>
        public FrameData[] Frames { get; }

        /// <summary>
        /// Gets a value which indicates whether decision is blocked or not.
        /// </summary>
        public bool IsBlocked { get; set; }

        /// <summary>
        /// Gets confidence value of the decision.
        /// </summary>
        public double Confidence { get; }

        /// <summary>
        /// Gets the movement direction value of the decision.
        /// </summary>
        public MovementDirection MovementDirection { get; }

        /// <summary>
        /// Gets reason of blocking (when <see cref="IsBlocked"/> is true).
        /// </summary>
        [CanBeNull]
        public string BlockedReason { get; set; }

        /// <summary>
        /// Gets the speed of the vehicle.
        /// </summary>
        [CanBeNull]
        public float? Speed { get; private set; }
                
        /// <summary>
        /// Gets the reason of the decision.
        /// </summary>
        [CanBeNull]
        public string Reason { get; }
    }
}
