/*
 * Presents a packet's native side-data array as a read-only list of PacketSideData values and adds
 * typed lookups for well-known entry kinds. The abstract base works only from Count and Pointer,
 * which the derived PacketSideDataCollection reads from its packet on every access, so the view
 * follows the packet's current array. Lookup scans the array linearly by type, and each TryGet
 * method pairs a side-data type with an Extract function that decodes that entry's payload into a
 * managed value.
 */
using FFmpeg;
using System.Collections;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Dalledor.FFmpeg;

public abstract unsafe partial class PacketSideDataCollectionBase : IReadOnlyList<PacketSideData>
{
    internal abstract AVPacketSideData* Pointer { get; }

    /// <summary>
    /// Payload decoders: blittable kinds are read straight from the data bytes, the others are
    /// built from a typed pointer to the native struct.
    /// </summary>
    private static class Extract
    {
        /// <summary>
        /// Reinterprets the start of the payload as T, so the entry must hold at least sizeof(T)
        /// bytes laid out as T.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static T GetBlittable<T>(AVPacketSideData* data) where T : unmanaged => *(T*)data->data;

        public static AudioServiceType AudioServiceType(AVPacketSideData* data)
            => GetBlittable<AudioServiceType>(data);

        public static ReplayGain ReplayGain(AVPacketSideData* data)
            => new((AVReplayGain*)data->data);

        public static DisplayMatrix DisplayMatrix(AVPacketSideData* data)
            => GetBlittable<DisplayMatrix>(data);

        public static Stereo3D Stereo3D(AVPacketSideData* data)
            => new((AVStereo3D*)data->data);

        public static SphericalMapping SphericalMapping(AVPacketSideData* data)
            => new((AVSphericalMapping*)data->data);

        public static ActiveFormatDescription ActiveFormatDescription(AVPacketSideData* data)
            => GetBlittable<ActiveFormatDescription>(data);

        public static ProducerReferenceTime ProducerReferenceTime(AVPacketSideData* data)
            => new((AVProducerReferenceTime*)data->data);

        public static int FallbackTrack(AVPacketSideData* data)
            => GetBlittable<int>(data);
    }

    internal PacketSideDataCollectionBase()
    {
    }

    public abstract int Count { get; }

    public PacketSideData this[int index]
    {
        get
        {
            // Count is read before Pointer, so on a disposed packet, whose Count is 0, the caller
            // gets an out-of-range error rather than ObjectDisposedException.
            var count = Count;

            if (index < 0)
                throw new ArgumentOutOfRangeException(nameof(index), "Index must be non-negative.");

            if (index >= count)
            {
                // An empty collection reports a bad index, the same as an index past the end.
                if (count <= 0)
                    throw new ArgumentOutOfRangeException(nameof(index), "Collection is empty.");

                throw new ArgumentOutOfRangeException(nameof(index), "Index must be less than element count.");
            }

            var ptr = Pointer;

            if (ptr is null)
                throw new ObjectDisposedException(GetType().Name);

            // Pointer arithmetic selects the entry; index 2 wraps the third AVPacketSideData in
            // the array.
            return new(ptr + index);
        }
    }

    public abstract PacketSideData Add(PacketSideDataType type, int size);

    /// <summary>
    /// Returns the first entry whose type matches, so with duplicate types the later ones are never
    /// found; an empty array returns null without reading Pointer, so a disposed packet yields null
    /// here instead of throwing.
    /// </summary>
    private AVPacketSideData* TryFindDataCore(AVPacketSideDataType type)
    {
        var count = Count;

        if (count is 0)
            return null;

        var ptr = Pointer;
        var end = ptr + count;

        for (; ptr != end; ptr++)
            if (ptr->type == type)
                return ptr;

        return null;
    }

    public bool Contains(PacketSideDataType type) => TryFindDataCore((AVPacketSideDataType)type) is not null;

    public bool TryFind(PacketSideDataType type, out PacketSideData data)
    {
        var ptr = TryFindDataCore((AVPacketSideDataType)type);

        if (ptr is null)
        {
            data = default;
            return false;
        }

        data = new(ptr);
        return true;
    }

    /// <summary>
    /// Each typed getter hands TryGetDataCore the native type tag together with the address of its
    /// matching extractor.
    /// </summary>
    public bool TryGetAudioServiceType(out AudioServiceType audioServiceType)
        => TryGetDataCore(AVPacketSideDataType.AV_PKT_DATA_AUDIO_SERVICE_TYPE, &Extract.AudioServiceType,
            out audioServiceType);

    public bool TryGetReplayGain(out ReplayGain replayGain)
        => TryGetDataCore(AVPacketSideDataType.AV_PKT_DATA_REPLAYGAIN, &Extract.ReplayGain, out replayGain);

    public bool TryGetDisplayMatrix(out DisplayMatrix displayMatrix)
        => TryGetDataCore(AVPacketSideDataType.AV_PKT_DATA_DISPLAYMATRIX, &Extract.DisplayMatrix, out displayMatrix);

    public bool TryGetStereo3D(out Stereo3D stereo3D)
        => TryGetDataCore(AVPacketSideDataType.AV_PKT_DATA_STEREO3D, &Extract.Stereo3D, out stereo3D);

    public bool TryGetSphericalMapping(out SphericalMapping sphericalMapping)
        => TryGetDataCore(AVPacketSideDataType.AV_PKT_DATA_SPHERICAL, &Extract.SphericalMapping, out sphericalMapping);

    public bool TryGetActiveFormatDescription(out ActiveFormatDescription activeFormatDescription) =>
        TryGetDataCore(AVPacketSideDataType.AV_PKT_DATA_AFD, &Extract.ActiveFormatDescription,
            out activeFormatDescription);

    public bool TryGetProducerReferenceTime(out ProducerReferenceTime producerReferenceTime) => TryGetDataCore(
        AVPacketSideDataType.AV_PKT_DATA_PRFT, &Extract.ProducerReferenceTime, out producerReferenceTime);

    public bool TryGetFallbackTrack(out int index) =>
        TryGetDataCore(AVPacketSideDataType.AV_PKT_DATA_FALLBACK_TRACK, &Extract.FallbackTrack, out index);

    public Enumerator GetEnumerator() => new(this);

    IEnumerator<PacketSideData> IEnumerable<PacketSideData>.GetEnumerator() => GetEnumerator();
    
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    [EditorBrowsable(EditorBrowsableState.Never)]
    public struct Enumerator : IEnumerator<PacketSideData>
    {
        private int _index;

        internal Enumerator(PacketSideDataCollectionBase collection)
        {
            Collection = collection;
            _index = 0;
        }

        private PacketSideDataCollectionBase Collection { get; }

        object IEnumerator.Current => Current;

        public PacketSideData Current { get; private set; }

        public bool MoveNext()
        {
            // Count is re-read on every step, so the bound follows the collection as it changes;
            // at the end Current is cleared to default.
            if (_index >= Collection.Count)
            {
                Current = default;
                return false;
            }

            // Pointer is also re-read each step rather than cached, and the index moves on only
            // after the entry has been taken.
            Current = new(Collection.Pointer + _index++);
            return true;
        }

        public void Reset()
        {
            // Only the index is reset; Current keeps its last value until the next MoveNext.
            _index = 0;
        }

        public void Dispose()
        {
        }
    }
}

public sealed unsafe partial class PacketSideDataCollection : PacketSideDataCollectionBase
{
    internal PacketSideDataCollection(Packet packet)
    {
        Packet = packet;
    }

    private Packet Packet { get; }

    public override int Count
    {
        // A disposed packet has a null pointer and reports zero entries instead of throwing.
        get
        {
            var ptr = Packet.Pointer;
            return ptr is not null ? ptr->side_data_elems : 0;
        }
    }

    internal override AVPacketSideData* Pointer
    {
        get
        {
            // Unlike Count, this throws when the packet is disposed.
            Verify.State.IsNotDisposed(Packet, Packet.IsDisposed, "Packet is disposed.");
            return Packet.Pointer is var ptr && ptr is not null ? ptr->side_data : null;
        }
    }
}
