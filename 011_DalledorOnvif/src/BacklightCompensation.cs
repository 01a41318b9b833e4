namespace Dalledor.Onvif
{
    /// <summary>
    /// Both properties are get-only with no constructor, so they always keep their defaults.
    /// </summary>
    public class BacklightCompensation
    {
        /// <summary>
        /// Operation mode
        /// </summary>
        public WideDynamicMode Mode { get; }

        /// <summary>
        /// Level parameter
        /// </summary>
        public float Level { get; }
    }
}
