/*
 * Reads a neural network stored as a flat run of doubles from a stream it consumes in order, so
 * ReadNeuronsCount is read before ReadData. ReadNeuronsCount returns the layer count and the
 * neuron count of each layer. ReadData then fills caller-allocated layers: it skips the input
 * block, reads the activities of every layer, then every neuron's weights, and discards two
 * trailing doubles. The double overload copies raw bytes straight into layer memory, while the
 * float overload converts each value. A stream that ends early raises InvalidDataException.
 */
using System;
using System.Buffers;
using System.Buffers.Binary;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;

namespace Dalledor.NeuroNet;


/// <summary>
/// Reader of neural network in binary RCN format.</summary>
internal sealed class RCNReader : IStorageReader
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RCNReader" /> class.</summary>
    /// <param name="stream">A data stream.</param>
    public RCNReader(Stream stream)
    {
        Verify.Argument.IsNotNull(stream);
        Verify.Argument.IsTrue(stream.CanRead, nameof(stream), "Readable stream is required.");

        _stream = stream;
        // One double's worth of scratch space, shared by ReadDouble and the non-seeking path of
        // Skip.
        _buffer = new byte[sizeof(double)];
    }

    #region IStorageReader

    public int[] ReadNeuronsCount()
    {
        // Counts are stored as doubles, and the cast truncates any fraction.
        var layersNum = (int)ReadDouble();

        if (layersNum <= 0)
            throw new InvalidDataException();

        // Each remaining count needs 8 bytes, so 3 layers need at least 24 bytes left; this check
        // runs only on seekable streams.
        if (_stream.CanSeek && layersNum > (_stream.Length - _stream.Position) / sizeof(double))
            throw new InvalidDataException();

        var neuronsPertLayer = new int[layersNum];

        for (var i = 0; i < neuronsPertLayer.Length; i++)
        {
            var neurons = (int)ReadDouble();

            if (neurons <= 0)
                throw new InvalidDataException();

            neuronsPertLayer[i] = neurons;
        }

        return neuronsPertLayer;
    }

    public unsafe void ReadData(NeuroLayerData<double>[] layers)
    {
        // Skips InputsNum doubles, so 4 inputs skip 32 bytes; layers must hold at least one
        // element.
        Skip(layers[0].InputsNum * sizeof(double));

        for (var i = 0; i < layers.Length; i++)
        {
            // The stored bytes land unchanged in Activities, so the file's double layout must
            // match memory.
            var ptr = (byte*)layers[i].Activities;
            var count = sizeof(double) * layers[i].Neurons;

            Read(ptr, count); // Read neuroLayer.Activities
        }

        for (var l = 0; l < layers.Length; l++)
        {
            for (var i = 0; i < layers[l].Neurons; i++)
            {
                var ptr = (byte*)layers[l].WeightsArr[i];
                var count = sizeof(double) * layers[l].InputsNum;

                Read(ptr, count); // Read neuroLayer.WeightsArr[i]
            }
        }

        // Two trailing doubles are read only to consume them.
        ReadDouble();
        ReadDouble();
    }

    public unsafe void ReadData(NeuroLayerData<float>[] layers)
    {
        Skip(layers[0].InputsNum * sizeof(double));

        for (var i = 0; i < layers.Length; i++)
        {
            for (var j = 0; j < layers[i].Neurons; j++)
                layers[i].Activities[j] = (float)ReadDouble();
        }

        for (var l = 0; l < layers.Length; l++)
        {
            for (var i = 0; i < layers[l].Neurons; i++)
            {
                for (var j = 0; j < layers[l].InputsNum; j++)
                    ((float*)layers[l].WeightsArr[i])[j] = (float)ReadDouble();
            }
        }

        ReadDouble();
        ReadDouble();
    }

    #endregion

    private double ReadDouble()
    {
        var offset = 0;
        var count = sizeof(double);

        do
        {
            var size = _stream.Read(_buffer, offset, count);

            if (size == 0)
                throw new InvalidDataException();

            count -= size;
            offset += size;
        }
        while (count > 0);

        // BitConverter decodes in the machine's byte order.
        return BitConverter.ToDouble(_buffer, 0);
    }

    private void Skip(int count)
    {
        if (count > 0)
        {
            if (_stream.CanSeek)
            {
                _stream.Seek(count, SeekOrigin.Current);
                return;
            }

            do
            {
                // Without seeking, bytes are read and dropped in chunks of at most 8.
                var size = _stream.Read(_buffer, 0, System.Math.Min(count, _buffer.Length));

                if (size == 0)
                    throw new InvalidDataException();

                count -= size;
            }
            while (count > 0);
        }
    }

    private unsafe void Read(byte* ptr, int count)
    {
        do
        {
            var size = _stream.Read(new(ptr, count));

            // A zero-byte read while bytes are still owed means the data is truncated.
            if (size == 0 && count > 0)
                throw new InvalidDataException();

            count -= size;
            ptr += size;
        }
        while (count > 0);
    }

    private readonly Stream _stream;
    private readonly byte[] _buffer;
}
