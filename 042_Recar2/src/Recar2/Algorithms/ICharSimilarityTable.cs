namespace Recar2.Algorithms 
{
    /// <summary>
    /// Interface to get char similarity number
    /// </summary>
    public interface ICharSimilarityTable
    {
        /// <summary>
        /// Get similarity value between two chars
        /// </summary>
        /// <param name="char1">First char</param>
        /// <param name="char2">Second char</param>
        /// <returns>number between [0, 1]. 0 - no similarities, 1 - the same chars</returns>
        double this[char char1, char char2] { get; } 
    }
}
