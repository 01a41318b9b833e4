using Dalledor.Primitives;

namespace Recar2.Algorithms
{
    /// <summary>
    /// Represents a specific location to be used for recognition of a plate number on a car image.
    /// DecisionAlg groups variants by it (named apart from 030's LocalizationZone, the recognition zone).
    /// </summary>
    public sealed class DecisionZone
    {
        /// <summary>
        /// Initializes a new localization zone.
        /// </summary>
        public DecisionZone(int id, Rectangle rect)
        {
            // The rectangle can be changed later, but the identifier cannot.
            Id = id;
            Rect = rect;
        }

        /// <summary>
        /// Creates a string representation of the type.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}: {1}", Id, Rect);
        }

        /// <summary>
        /// Gets an identifier of the zone.
        /// </summary>
        public int Id { get; }

        /// <summary>
        /// Gets or sets geometrical boundaries of the localization zone within a car image.
        /// </summary>
        public Rectangle Rect { get; set; }
    }
}
