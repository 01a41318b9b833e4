namespace Dalledor.Video.IPConf
{
    /// <summary>
    /// Struct describing scanning progress.
    /// </summary>
    public struct AddressScanProgress
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AddressScanProgress" /> struct.
        /// </summary>
        /// <param name="processedAddresses">The number of processed addresses.</param>
        /// <param name="totalAddresses">The total number of addresses.</param>
        public AddressScanProgress(int processedAddresses, int totalAddresses)
        {
            // Values are stored as given. Processed goes from 0 up to total during a range scan.
            ProcessedAddresses = processedAddresses;
            TotalAddresses = totalAddresses;
        }

        /// <summary>
        /// Gets the number of processed addresses.
        /// </summary>
        public int ProcessedAddresses { get; }

        /// <summary>
        /// Gets the total number of addresses.
        /// </summary>
        public int TotalAddresses { get; }
    }
}
