namespace Recar2.Algorithms
{
    /// <summary>
    /// Outcome of comparing two plates.
    /// </summary>
    public readonly struct SimilarityResult
    {
        public SimilarityResult(bool isSimilarity, double similarityValue = double.NaN)
        {
            IsSimilarity = isSimilarity;
            // Without an explicit value, the result is 1 when similar and 0 when not.
            SimilarityValue = double.IsNaN(similarityValue) ? (IsSimilarity ? 1 : 0) : similarityValue;
        }


        /// <summary>
        /// Indicates whether both plates are sufficiently similar.
        /// </summary>
        public bool IsSimilarity { get; }


        /// <summary>
        /// The similarity value in the range 0-1, where 1 is completely identical values and 0 is completely different (no shared symbols).
        /// </summary>
        public double SimilarityValue { get; }


        public override string ToString()
            => $"{nameof(IsSimilarity)}: {IsSimilarity}, value: {SimilarityValue}";
    }
}
