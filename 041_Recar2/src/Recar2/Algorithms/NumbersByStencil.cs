namespace Recar2.Algorithms
{
    using Dalledor;
    using Dalledor.Framework;
    using Dalledor.Primitives;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// A collection of recognized appropriate license plate numbers grouped with regard to a particular plate variant
    /// that is <see cref="PlateStencil"/> in this case.
    /// </summary>
    sealed class NumbersByStencil : IDisposable
    {
        /// <summary>
        /// The merge algorithm gets every appended variant and composes the final number from them.
        /// </summary>
        private readonly PlateSameStencilMergeAlgorithm _mergeAlgorithm;
        [CanBeNull]
        private TimeStampVariant _bestVariant;
        private bool _isDisposed;

        /// <summary>
        /// The best frames list for each variant.
        /// </summary>
        private readonly Dictionary<string, PlateVariantFrameSpecification> _bestFrames;

        /// <summary>
        /// Initializes the recognized line items by plate variants defined by a specified stencil.
        /// </summary>
        public NumbersByStencil(PlateStencil stencil, double symbolConfidenceLowLimit)
        {
            Verify.Argument.IsNotNull(stencil, nameof(stencil));

            Stencil = stencil;

            _bestFrames = new Dictionary<string, PlateVariantFrameSpecification>();
            _mergeAlgorithm = new PlateSameStencilMergeAlgorithm(Stencil, symbolConfidenceLowLimit);
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            if (!this._isDisposed)
            {
                foreach (var value in _bestFrames.Values)
                {
                    // Each stored spec owns a reference to user data, so disposing it releases the
                    // frame data held for that plate.
                    value.UserData.Dispose();
                }
                _bestFrames.Clear();

                this._isDisposed = true;
            }
        }

        /// <summary>
        /// Adds a new line item to the collection.
        /// </summary>
        public void Append(TimeStampVariant variant, FrameData frameData, IReadOnlyReference<object> userData = null)
        {
            Verify.Argument.IsNotNull(variant, nameof(variant));
            Verify.Argument.IsNotNull(frameData, nameof(frameData));
            Verify.State.IsNotDisposed(this, _isDisposed);
            
            // Frames and variants are kept in step, one entry for each appended variant.
            _frames.Add(frameData);
            _variants.Add(variant);
             
            _mergeAlgorithm.Append(variant.Variant.Variant);
            if (_bestVariant == null || variant.Variant.Variant.IsBetterThan(_bestVariant.Variant.Variant))
                _bestVariant = variant;

            string plate = variant.Variant.Variant.ToNumber();
            // For each distinct plate text the frame is kept where the plate lies closest to the
            // image bottom; ties keep the earlier frame.
            if (_bestFrames.TryGetValue(plate, out PlateVariantFrameSpecification spec))
            {
                if (variant.Variant.IsCloserToBottomThan(spec.PlateVariant))
                {
                    spec.Update(variant.Variant, frameData, userData);
                }
            }
            else
            {
                _bestFrames.Add(plate, PlateVariantFrameSpecification.Create(variant.Variant, frameData, userData));
            }
        }

        /// <summary>
        /// Creates a composed plate number based on the collected items optionally adjusting their confidence scores. 
        /// </summary>
        public ComposedNumber ComposeNumber(double reductionConfidenceCoefficient = 1)
        {
            Verify.State.IsNotDisposed(this, _isDisposed);

            string plate = this._mergeAlgorithm.ComposeNumber(reductionConfidenceCoefficient, out int zoneNum, out double sum, out double sumSquared);
            // The direction is worked out from the timestamped variants gathered so far.
            MovementDirection direction = MovementDetector.Detect2(_variants.ToArray());
            // The frame is taken from the best frames, so at least one variant must have been
            // appended, or GetBestFrameSpecification throws.
            var info = GetBestFrameSpecification(plate);
            FrameInfo frame = new FrameInfo(info.FrameData, info.UserData);
            return new ComposedNumber(direction, sum, sumSquared, plate, zoneNum, this, this.Stencil, frame, _frames.ToArray(), info.PlateVariant.ZoneId);
        }
        
        /// <summary>
        /// Gets plate variant as a <see cref="PlateVariantFrameSpecification"/> for the specified plate number.
        /// </summary>
        [NotNull]
        private PlateVariantFrameSpecification GetBestFrameSpecification(string plate)
        {
            Verify.State.IsNotDisposed(this, _isDisposed);
            // This throws if nothing has been appended yet.
            Verify.State.IsTrue(_bestFrames.Count != 0, "Best frames buffer is empty.");
            // Lookup order: the composed number, then the best variant's text, then the plate
            // closest to the bottom.
            if (!_bestFrames.TryGetValue(plate, out var plateVariantFrameSpecification))
            {
                // for undefined plate case _bestVariant has a plate value corresponding to _bestFrames[0]
                string plateOfBestVariant = _bestVariant?.Variant.Variant.ToNumber() ?? string.Empty;
                if (!_bestFrames.TryGetValue(plateOfBestVariant, out plateVariantFrameSpecification))
                {
                    // choose the plate closest to the bottom
                    plateVariantFrameSpecification = _bestFrames.First().Value;
                    foreach (var value in _bestFrames.Values)
                    {
                        if (value.PlateVariant.IsCloserToBottomThan(plateVariantFrameSpecification.PlateVariant))
                        {
                            plateVariantFrameSpecification = value;
                        }
                    }
                }
            }

            return plateVariantFrameSpecification;
        }

        /// <summary>
        /// Returns a string that represents the instance.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}, {1}, zone: {2}, count: {3}, [{4}]",
                this.Stencil,
                BestVariant?.Variant.ToNumber() ?? "<no best>",
                BestVariant?.ZoneId ?? -1,
                this._variants.Count,
                BestVariant?.Variant.SymbolsRect);
        }

        /// <summary>
        /// The plate stencil for which all contained plate variants have been created using SR algorithm.
        /// </summary>
        [NotNull]
        public PlateStencil Stencil { get; }

        /// <summary>
        /// Gets the best line item for this stencil if at least one has been added.
        /// </summary>
        [CanBeNull]
        public PlateVariant BestVariant
        {
            get
            {
                Verify.State.IsNotDisposed(this, _isDisposed);
                return this._bestVariant?.Variant;
            }
        }

        /// <summary>
        /// Gets all appropriate plate variants recognized for this plate stencil.
        /// </summary>
        public IReadOnlyCollection<TimeStampVariant> Variants
        {
            get
            {
                Verify.State.IsNotDisposed(this, _isDisposed);
                return _variants.AsReadOnly();
            }
        }

        private readonly List<TimeStampVariant> _variants = new List<TimeStampVariant>();
        private readonly List<FrameData> _frames = new List<FrameData>();
        
        /// <summary>
        /// Holds the best frame for one plate text, together with its own user data reference.
        /// </summary>
        private sealed class PlateVariantFrameSpecification
        {
            /// <summary>
            /// Initializes best variant and frame data.
            /// </summary>
            private PlateVariantFrameSpecification()
            {
                // The reference is created once and reused by every Update, so Dispose always has
                // something to release.
                UserData = new Reference<object>();
            }

            public static PlateVariantFrameSpecification Create(PlateVariant plateVariant, FrameData frameData, IReadOnlyReference<object> userData = null)
            {
                PlateVariantFrameSpecification result = new PlateVariantFrameSpecification();
                result.Update(plateVariant, frameData, userData);
                return result;
            }

            /// <summary>
            /// Gets best plate number variant.
            /// </summary>
            [NotNull]
            public PlateVariant PlateVariant { get; private set; }

            /// <summary>
            /// Gets best frame of a video sequence.
            /// </summary>
            [NotNull]
            public FrameData FrameData { get; private set; }

            /// <summary>
            /// Gets custom user data.
            /// </summary>
            [NotNull]
            public Reference<object> UserData { get; }

            /// <summary>
            /// Updates current state using new plate variant, frame data, and reference to user data.
            /// </summary>
            public void Update(PlateVariant plateVariant, FrameData frameData, IReadOnlyReference<object> userData = null)
            {
                this.PlateVariant = plateVariant;
                this.FrameData = frameData;

                if (userData != null && userData.HasValue)
                {
                    userData.CopyTo(UserData);
                }
                else
                {
                    UserData.UnreferenceValue();
                }
            }
        }
    }
}
