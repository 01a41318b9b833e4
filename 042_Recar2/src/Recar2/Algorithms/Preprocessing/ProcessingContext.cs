using System.Threading;

using Dalledor;
using Dalledor.Primitives;


namespace Recar2.Algorithms.Preprocessing
{
    /// <summary>
    /// Settings for one processing request; the size limits and intermediate data can be changed
    /// while it runs.
    /// </summary>
    public class ProcessingContext
    {
        public ProcessingContext(string requester, ProcessingStrategy strategy, CancellationToken cancellationToken)
        {
            Requester = requester;
            Strategy = strategy;
            CancellationToken = cancellationToken;
        }


        public string Requester { get; }


        public ProcessingStrategy Strategy { get; }


        /// <summary>
        /// Gets or sets additional processing results.
        /// </summary>
        [CanBeNull]
        public IIntermediateAlgorithmData IntermediateData { get; set; }


        /// <summary>
        /// Gets or sets the detection minimum plate size.
        /// </summary>
        public Size MinPlateSize { get; set; }


        /// <summary>
        /// Gets or sets the detection maximum plate size.
        /// </summary>
        public Size MaxPlateSize { get; set; }


        public CancellationToken CancellationToken { get; }
    }
}
