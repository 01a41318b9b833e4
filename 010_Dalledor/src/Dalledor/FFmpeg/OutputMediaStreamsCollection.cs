using System.Collections;
using System.Collections.Generic;

namespace Dalledor.FFmpeg;

/// <summary>
/// Represents a collection of media streams contained in an output media stream container.
/// </summary>
public sealed partial class OutputMediaStreamsCollection : IReadOnlyList<OutputMediaStream>
{
    /// <summary>
    /// Streams are kept in creation order, so an index here matches the order in which streams were
    /// added to the owning context.
    /// </summary>
    private readonly List<OutputMediaStream> _streams;
    private readonly OutputContext _owner;

    internal OutputMediaStreamsCollection(OutputContext context)
    {
        _owner = context;
        _streams = new List<OutputMediaStream>();
    }

    /// <summary>
    /// Gets the element at the specified index.
    /// </summary>
    /// <param name="index">The zero-based index of the element to get.</param>
    /// <returns>The element at the specified index.</returns>
    /// <exception cref="ArgumentOutOfRangeException">index is not a valid index in the <see cref="OutputMediaStreamsCollection"/>.</exception>
    public OutputMediaStream this[int index] => _streams[index];

    /// <summary>
    /// Gets the number of elements contained in the collection.
    /// </summary>
    /// <returns>The number of elements contained in the <see cref="OutputMediaStreamsCollection"/>.</returns>
    public int Count => _streams.Count;

    /// <summary>
    /// Returns an enumerator that iterates through the <see cref="OutputMediaStreamsCollection"/>.
    /// </summary>
    /// <returns>A <see cref="List{T}.Enumerator"/> for the <see cref="OutputMediaStreamsCollection"/>.</returns>
    public List<OutputMediaStream>.Enumerator GetEnumerator() => _streams.GetEnumerator();

    IEnumerator<OutputMediaStream> IEnumerable<OutputMediaStream>.GetEnumerator() => GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
