namespace Recar2.Algorithms
{
    using Dalledor;
    using System;

    /// <summary>
    /// Represents a time stamped <see cref="PlateVariant"/>.
    /// </summary>
    public sealed class TimeStampVariant : IComparable<TimeStampVariant>
    {
        /// <summary>
        /// Initializes a new variant.
        /// </summary>
        public TimeStampVariant(PlateVariant variant, DateTime timestamp)
        {
            Verify.Argument.IsNotNull(variant, nameof(variant));
            Variant = variant;
            Timestamp = timestamp;
        }

        /// <summary>
        /// Converts the value to the plate variant.
        /// </summary>
        public static implicit operator PlateVariant(TimeStampVariant variant) => variant?.Variant;

        /// <summary>
        /// Compares this instance to another one.
        /// </summary>
        public int CompareTo(TimeStampVariant other)
        {
            // Ordering is by timestamp only; different variants with the same time compare as
            // equal.
            Verify.Argument.IsNotNull(other, nameof(other));
            return this.Timestamp.CompareTo(other.Timestamp);
        }

        /// <summary>
        /// Converts this variant to a text.
        /// </summary>
        public string ToText()
        {
            return this.Variant.Variant.ToNumber();
        }

        /// <summary>
        /// Creates a text representation of the value.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}, {1:HH:mm:ss.ff}", Variant, Timestamp);
        }

        /// <summary>
        /// Gets a plate variant.
        /// </summary>
        public PlateVariant Variant { get; }

        /// <summary>
        /// Gets a timestamp when the frame corresponding to <see cref="Variant"/> has been photographed.
        /// </summary>
        /// <remarks>
        /// Not all frames are photographed by real camera thus sycronization is needed. 
        /// </remarks>
        public DateTime Timestamp { get; }

        /// <summary>
        /// Gets a stencil corresponding to the containing <see cref="PlateVariant"/>.
        /// </summary>
        public PlateStencil Stencil => this.Variant.Variant.Stencil;
    }
}
