using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using FFmpeg;
using System.Collections;
using System.Collections.Generic;
using static FFmpeg.AVFrameSideDataType;
using AVFrameSideDataNative = FFmpeg.AVFrameSideData;
using AVStereo3DNative = FFmpeg.AVStereo3D;
using AVReplayGainNative = FFmpeg.AVReplayGain;

namespace Dalledor.FFmpeg;

/// <summary>
/// Provides access to the additional data of an audio or a video <see cref="Frame"/>.
/// </summary>
public partial class FrameSideDataCollection : IReadOnlyList<FrameSideData>
{
    private readonly Frame _frame;

    internal FrameSideDataCollection(Frame frame)
    {
        _frame = frame;
    }

    /// <summary>
    /// Returns the number of elements in the collection.
    /// </summary>
    public unsafe int Count => _frame.IsDisposed ? 0 : _frame.Pointer->nb_side_data;

    /// <summary>
    /// Gets the element at the specified index.
    /// </summary>
    /// <param name="index">The zero-based index of the element to get.</param>
    /// <returns>The element at the specified index.</returns>
    /// <exception cref="ArgumentOutOfRangeException">index is not a valid index in the collection.</exception>
    public unsafe FrameSideData this[int index]
    {
        get
        {
            // Validation order: disposal first, then a negative index, then an index too large.
            Verify.State.IsNotDisposed(_frame, _frame.IsDisposed, "Frame is disposed.");
            int count = _frame.Pointer->nb_side_data;
            if (index < 0)
                throw new ArgumentOutOfRangeException(nameof(index), "Index must be non-negative.");
            if (index >= count)
            {
                // Any index on an empty collection gives ArgumentOutOfRangeException, the same as
                // an index past the end; for example index 0 with 0 items, or index 2 with 2 items.
                if (count <= 0)
                    throw new ArgumentOutOfRangeException(nameof(index), "Collection is empty.");
                throw new ArgumentOutOfRangeException(nameof(index), "Index must be less than element count.");
            }

            // The returned value wraps the native entry without copying it, so it is only valid
            // while the frame still holds this side data.
            return new FrameSideData(_frame.Pointer->side_data[index]);
        }
    }

    /// <summary>
    /// Determines whether the collection contains a side data of the specified type.
    /// </summary>
    public unsafe bool Contains(FrameSideDataType type)
        => TryFindDataCore((AVFrameSideDataType) type) != null;

    /// <summary>
    /// Tries to find the specified side data type in the collection.
    /// </summary>
    /// <param name="type">The type of side data to find.</param>
    /// <param name="data">When this method returns <c>true</c>, it contains the data
    /// found in the collection.</param>
    /// <returns><c>true</c> when specified type of side data was found;
    /// <c>false</c> otherwise.</returns>
    public unsafe bool TryFind(FrameSideDataType type, out FrameSideData data)
    {
        // Null means no side data of this type; data is set to default so callers get a defined
        // value on failure.
        var native = TryFindDataCore((AVFrameSideDataType) type);
        if (native == null)
        {
            data = default;
            return false;
        }

        data = new FrameSideData(native);
        return true;
    }

    /// <summary>
    /// Gets the <see cref="Stereo3D"/> value for the current <see cref="Frame"/>,
    /// if such data is present.
    /// </summary>
    /// <returns><c>true</c> when the mapping is found and value is set.</returns>
    public unsafe bool TryGetStereo3D(out Stereo3D stereo3D) =>
        TryGetDataCore<Stereo3D>(AV_FRAME_DATA_STEREO3D, &Extract.Stereo3D, out stereo3D);

    /// <summary>
    /// Gets the <see cref="ReplayGain"/> value for the current <see cref="Frame"/>,
    /// if such data is present.
    /// </summary>
    /// <returns><c>true</c> when the mapping is found and value is set.</returns>
    public unsafe bool TryGetReplayGain(out ReplayGain replayGain) =>
        TryGetDataCore<ReplayGain>(AV_FRAME_DATA_REPLAYGAIN, &Extract.ReplayGain, out replayGain);

    /// <summary>
    /// Gets the <see cref="DisplayMatrix"/> value for the current <see cref="Frame"/>,
    /// if such data is present.
    /// </summary>
    /// <returns><c>true</c> when the mapping is found and value is set.</returns>
    public unsafe bool TryGetDisplayMatrix(out DisplayMatrix displayMatrix) =>
        TryGetDataCore<DisplayMatrix>(AV_FRAME_DATA_DISPLAYMATRIX, &Extract.DisplayMatrix, out displayMatrix);

    /// <summary>
    /// Gets the <see cref="SphericalMapping"/> value for the current <see cref="Frame"/>,
    /// if such data is present.
    /// </summary>
    /// <returns><c>true</c> when the mapping is found and value is set.</returns>
    public unsafe bool TryGetSphericalMapping(out SphericalMapping sphericalMapping) =>
        TryGetDataCore<SphericalMapping>(AV_FRAME_DATA_SPHERICAL, &Extract.SphericalMapping, out sphericalMapping);

    /// <summary>
    /// Gets the <see cref="ActiveFormatDescription"/> value for the current <see cref="Frame"/>,
    /// if such data is present.
    /// </summary>
    /// <returns><c>true</c> when the mapping is found and value is set.</returns>
    public unsafe bool TryGetActiveFormatDescription(out ActiveFormatDescription activeFormatDescription) =>
        TryGetDataCore<ActiveFormatDescription>(AV_FRAME_DATA_AFD, &Extract.ActiveFormatDescription, out activeFormatDescription);

    /// <summary>
    /// Returns an enumerator that iterates through the collection.
    /// </summary>
    /// <returns>A <see cref="IEnumerator{T}"/> for the collection.</returns>
    public unsafe Enumerator GetEnumerator()
    {
        Verify.State.IsNotDisposed(_frame, _frame.IsDisposed, "Frame is disposed.");
        return new Enumerator(_frame.Pointer);
    }

    IEnumerator<FrameSideData> IEnumerable<FrameSideData>.GetEnumerator() => GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    private static class Extract
    {
        /// <summary>
        /// Reinterprets the raw payload as T; this is only correct when T has exactly the native
        /// layout of the stored structure.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static unsafe T GetBlittable<T>(AVFrameSideDataNative* data)
            where T : unmanaged => *(T*) data->data;

        public static unsafe AudioServiceType AudioServiceType(AVFrameSideDataNative* data)
            => GetBlittable<AudioServiceType>(data);

        /// <summary>
        /// The structured types are built from the typed native pointer rather than copied as raw
        /// bytes.
        /// </summary>
        public static unsafe ReplayGain ReplayGain(AVFrameSideDataNative* data)
            => new(((AVReplayGainNative*) data->data));

        public static unsafe DisplayMatrix DisplayMatrix(AVFrameSideDataNative* data)
            => GetBlittable<DisplayMatrix>(data);

        public static unsafe Stereo3D Stereo3D(AVFrameSideDataNative* data)
            => new(((AVStereo3DNative*) data->data));

        public static unsafe SphericalMapping SphericalMapping(AVFrameSideDataNative* data)
            => new(((AVSphericalMapping*) data->data));

        public static unsafe ActiveFormatDescription ActiveFormatDescription(AVFrameSideDataNative* data)
            => GetBlittable<ActiveFormatDescription>(data);
        
        public static unsafe ProducerReferenceTime ProducerReferenceTime(AVFrameSideDataNative* data)
            => new(((AVProducerReferenceTime*) data->data));
    }

    /// <summary>
    /// Enumerates the elements of a <see cref="FrameSideDataCollection"/>.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public struct Enumerator : IEnumerator<FrameSideData>
    {
        /// <summary>
        /// Holds the native frame directly, so the enumerator is not checked for disposal and must
        /// not be used after the frame is disposed.
        /// </summary>
        private readonly unsafe AVFrame* _frame;
        private FrameSideData _current;
        private int _index;

        internal unsafe Enumerator(AVFrame* frame)
        {
            _frame = frame;
            _index = 0;
            _current = default;
        }

        /// <summary>
        /// Gets the current element in the collection.
        /// </summary>
        public FrameSideData Current => _current;

        object IEnumerator.Current => Current;

        /// <inheritdoc/>
        public unsafe bool MoveNext()
        {
            // Reads the count on every step, so entries added or removed during iteration change
            // what is returned.
            if (_index >= _frame->nb_side_data)
            {
                _current = default;
                return false;
            }

            // The index is advanced after reading, so after n successful steps it equals n.
            _current = new(_frame->side_data[_index++]);
            return true;
        }

        /// <inheritdoc/>
        public void Reset()
        {
            // Only the index is reset; Current keeps its old value until the next MoveNext.
            _index = 0;
        }

        /// <inheritdoc/>
        public void Dispose()
        {
        }
    }
}
