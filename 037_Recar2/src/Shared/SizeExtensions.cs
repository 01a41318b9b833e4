namespace Recar2.Shared
{
    /// <summary>
    /// Byte counts shown in megabytes, as the work reports write them.
    /// </summary>
    internal static class SizeExtensions
    {
        private const double BytesPerMegabyte = 1024d * 1024d;

        /// <summary>
        /// The byte count in megabytes (1 Mb = 1,048,576 bytes).
        /// </summary>
        public static double Mb(this long bytes)
        {
            return bytes / BytesPerMegabyte;
        }
    }
}
