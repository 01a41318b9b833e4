using System;
using System.IO;

namespace Dalledor.NeuroNet
{
    /// <summary>
    /// Represents a neuro network data.
    /// </summary>
    /// <typeparam name="T">Type of the underlying data. Can be <see cref="float"/> or <see cref="double"/> type.</typeparam>
    public class NeuroData<T> : ICloneable, IDisposable where T : unmanaged
    {
        private readonly AlignedMemory _weights;
        private readonly AlignedMemory _activities;
        private readonly AlignedMemory _indexers;

        /// <summary>
        /// Loads a new instance of the <see cref="NeuroData{T}"/> type from a file.
        /// </summary>
        /// <param name="fileName">A name or the path to the file that contains a data in the specified format.</param>
        /// <param name="format">Optional format of a data to be loaded.
        /// If not specified, a format is detected from file name extension.</param>
        /// <returns>Newly created instance of <see cref="NeuroData{T}"/> data.</returns>
        /// <exception cref="FileNotFoundException">Specified file is not found.</exception>
        /// <exception cref="IOException">An I/O error has occurred.</exception>
        /// <exception cref="InvalidDataException">Data has invalid format and can't be loaded.</exception>
        public static NeuroData<T> LoadFromFile(string fileName, IStorageFormat? format = default)
        {
            if (format is null)
            {
                // Detect format by file name extension
                format = StorageFormats.FromFileNameExtension(Path.GetExtension(fileName));
            }
            
            using var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);

            return LoadFromStream(stream, format);
        }

        /// <summary>
        /// Loads a new instance of the <see cref="NeuroData{T}"/> type from a stream.
        /// </summary>
        /// <param name="stream">A stream that provides reading data.</param>
        /// <param name="format">Format of data to read. Also determine the type parameter
        /// of the <see cref="NeuroData{T}"/> to create.</param>
        /// <returns>Newly created instance of <see cref="NeuroData{T}"/> data.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="stream"/> is <see langword="null"/> reference.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="format"/> is <see langword="null"/> reference.</exception>
        /// <exception cref="IOException">An I/O error has occurred.</exception>
        /// <exception cref="InvalidDataException">Data has invalid or unsupported format and can't be loaded.</exception>
        public static NeuroData<T> LoadFromStream(Stream stream, IStorageFormat format)
        {
            Verify.Argument.IsNotNull(stream, nameof(stream));
            Verify.Argument.IsNotNull(format, nameof(format));

            var reader = format.CreateReader(stream);
            NeuroData<T> data;
            try
            {
                // The reader's layer sizes go into the constructor with 16-byte alignment, and
                // size errors from it are reported as bad data.
                data = new NeuroData<T>(reader.ReadNeuronsCount(), 16);
            }
            catch (Exception e) when (e is OverflowException || e is ArgumentOutOfRangeException)
            {
                throw new InvalidDataException("Data has invalid layer sizes.", e);
            }

            try
            {
                // The layers array type picks the reader overload, because T is generic here while
                // the reader takes concrete float or double layers.
                switch (data.Layers)
                {
                    case NeuroLayerData<double>[] doubleLayers:
                        reader.ReadData(doubleLayers);
                        break;
                    case NeuroLayerData<float>[] floatLayers:
                        reader.ReadData(floatLayers);
                        break;
                    default:
                        throw new NotSupportedException("Specified data type is not supported.");
                }
            }
            catch
            {
                data.Dispose();
                throw;
            }

            return data;
        }

        /// <summary>
        /// Releases the resources used by the current instance of the <see cref="NeuroData{T}"/> class.
        /// </summary>
        ~NeuroData()
        {
            Dispose(false);
        }

        /// <summary>
        /// Layers of the neuro network.
        /// </summary>
        [NotNull]
        public NeuroLayerData<T>[] Layers { get; }

        /// <summary>
        /// The memory data alignment.
        /// </summary>
        public int DataAlignment { get; }

        /// <summary>
        /// Copies only the sizes; the pointers are rebuilt by Initialize so they point into the
        /// clone's own memory, not the source's.
        /// </summary>
        private static NeuroLayerData<T>[] CopyLayers(NeuroLayerData<T>[] layers)
        {
            var result = new NeuroLayerData<T>[layers.Length];
            for (int i = 0; i < layers.Length; i++)
            {
                result[i].InputsNum = layers[i].InputsNum;
                result[i].Neurons = layers[i].Neurons;
            }

            return result;
        }

        private static NeuroLayerData<T>[] CreateLayers(int[] layers)
        {
            // N sizes describe N - 1 layers: entry i is the layer's inputs and entry i + 1 its
            // neurons. For example, { 4, 8, 2 } gives layers 4→8 and 8→2.
            var result = new NeuroLayerData<T>[layers.Length - 1];
            for (int i = 0; i < layers.Length - 1; i++)
            {
                result[i].InputsNum = layers[i];
                result[i].Neurons = layers[i + 1];
            }

            return result;
        }

        private NeuroData(NeuroData<T> other)
        {
            Layers = CopyLayers(other.Layers);
            DataAlignment = other.DataAlignment;
            try
            {
                _activities = other._activities.Clone();
                _weights = other._weights.Clone();
                // Indexers are reallocated rather than cloned, because they hold pointers into the
                // other instance's blocks; Initialize fills them again.
                _indexers = AlignedMemory.Allocate(other._indexers.Count, IntPtr.Size);

                Initialize(DataAlignment);
            }
            catch
            {
                _activities.Dispose();
                _weights.Dispose();
                _indexers.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NeuroData{T}"/> class.
        /// </summary>
        /// <param name="layers">Numbers of inputs for each neuro network layer.
        /// Last value stands for neuro network outputs.</param>
        /// <param name="alignment">Memory alignment.</param>
        public NeuroData(int[] layers, int alignment)
        {
            Layers = CreateLayers(layers);

            int activitiesCount = 0;
            int weightsCount = 0;
            int indexersCount = 0;

            for (int i = 0; i < Layers.Length; i++)
            {
                /*
                 * Directly calculate necessary memory size
                 * (need to adjust layers parameters as well while aligned memory block initialization):
                 * - Layer activities count (neurons count aligned by preferred token count);
                 * - Layer weights count (useful weights + bias multiplied by aligned neurons count);
                 * - Layer indexers (count of neurons, as indexers are arrays of pointers);
                 */
                if (Layers[i].Neurons < 0 || Layers[i].InputsNum < 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(layers), "Layer sizes must not be negative.");
                }

                // Counts are rounded up to alignment / 8 elements, the element count that fits one
                // aligned block at 8 bytes each. With alignment 16 that is 2, so 5 inputs become
                // 6.
                int alignedNeurons = Utility.Align(Layers[i].Neurons, alignment / 8);
                int alignedInputs = Utility.Align(Layers[i].InputsNum, alignment / 8);
                // If rounding up wraps past int.MaxValue it gives a smaller value, and this
                // comparison turns that into OverflowException.
                if (alignedNeurons < Layers[i].Neurons || alignedInputs < Layers[i].InputsNum)
                {
                    throw new OverflowException("Layer sizes are too large.");
                }

                activitiesCount = checked(activitiesCount + alignedNeurons);
                // Each neuron gets one weight row padded to the aligned input count, so every row
                // starts on an aligned address.
                weightsCount = checked(weightsCount + Layers[i].Neurons * alignedInputs);
                indexersCount = checked(indexersCount + Layers[i].Neurons);
            }

            try
            {
                // Sizes are counted at 8 bytes per element whatever T is, so float data gets at
                // least the space it needs.
                _activities = AlignedMemory.Allocate(checked(activitiesCount * 8), alignment);
                _weights = AlignedMemory.Allocate(checked(weightsCount * 8), alignment);
                // Holds one row pointer per neuron across all layers, aligned to pointer size.
                _indexers = AlignedMemory.Allocate(checked(indexersCount * IntPtr.Size), IntPtr.Size);

                Initialize(alignment);
            }
            catch
            {
                _activities.Dispose();
                _weights.Dispose();
                _indexers.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Slices the three blocks into per-layer views. It must match the sizing in the
        /// constructor, or the pointers run past the allocations.
        /// </summary>
        private unsafe void Initialize(int alignment)
        {
            T* dataWeightsPtr = (T*)_weights.Pointer;
            T* dataActivityPtr = (T*)_activities.Pointer;
            T** dataIndexerPtr = (T**)_indexers.Pointer;

            for (int layer = 0; layer < Layers.Length; layer++)
            {
                Layers[layer].Activities = dataActivityPtr;
                Layers[layer].WeightsArr = dataIndexerPtr;

                T* tempptr = dataWeightsPtr;
                for (int n = 0; n < Layers[layer].Neurons; n++)
                {
                    Layers[layer].WeightsArr[n] = tempptr;
                    // The row stride must equal the alignedInputs used in sizing, or row pointers
                    // drift out of their space.
                    tempptr += Utility.Align(Layers[layer].InputsNum, alignment / 8);
                }

                // Activities advance by the same alignment / 8 multiple that the constructor
                // reserved per layer.
                dataActivityPtr += Utility.Align(Layers[layer].Neurons, alignment / 8);
                dataWeightsPtr += Layers[layer].Neurons * Utility.Align(Layers[layer].InputsNum, alignment / 8);
                dataIndexerPtr += Layers[layer].Neurons;
            }
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public NeuroData<T> Clone()
        {
            return new NeuroData<T>(this);
        }

        object ICloneable.Clone() => Clone();

        /// <summary>
        /// Gets value indicating whether the instance is disposed.
        /// </summary>
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="NeuroData{T}"/> and optionally releases the managed resources. 
        /// </summary>
        /// <param name="disposing"><see langword="true"/> to release both managed and unmanaged resources;
        /// <see langword="false"/> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            _weights.Dispose();
            _activities.Dispose();
            _indexers.Dispose();
        }

        /// <summary>
        /// Releases all resources used by the <see cref="NeuroData{T}"/> class. 
        /// </summary>
        public void Dispose()
        {
            // The flag makes Dispose idempotent, so calling it twice never frees the native blocks
            // twice.
            if (!IsDisposed)
            {
                Dispose(true);
                GC.SuppressFinalize(this);
                IsDisposed = true;
            }
        }
    }
}
