namespace Recar2.Algorithms
{
    /// <summary>
    /// Values shared across the recognition algorithms.
    /// </summary>
    public static class CommonConstants
    {
        /// <summary>
        /// Frame rate assumed by the algorithms.
        /// </summary>
        public const int FPS = 25;

        /// <summary>
        /// Any unknown symbol on a plate should be represented as this character on the plate number.
        /// </summary>
        /// <remarks>
        /// This is a substitute for a missed or unrecognized symbol, OR the whole plate number,
        /// if it cannot be identified as a known stencil.
        /// When the symbol sequence does not match any stencil (or the type of the plate is unknown),
        /// the recognition result becomes fully-masked. For example, "#".
        /// When we know the stencil, but some symbol is not recognized, masked symbols appear on the corresponding positions.
        /// For example, "AC1#".
        /// </remarks>
        public static readonly string UnrecognizedSymbol = "#";

        /// <summary>
        /// Unknown symbol on a plate should be represented as this character on the plate number.
        /// </summary>
        public static readonly string UndefinedSymbol = "?";
    }
}
