/*
 * Runs a layered network over typed unmanaged buffers and leaves the arithmetic to derived classes
 * through abstract hooks. Public span and pointer overloads check sizes and disposal, pin spans
 * with fixed, and hand raw pointers to private cores. A forward pass first calls
 * SetupInputAndOutput, then steps through _layers in order, and calls CopyOutput only when setup
 * reported that results must be copied into the caller's buffer. Learning cycles go straight to
 * the derived LearnCycleCore or LearnCycleSimplifiedCore. Disposal runs once, guarded by
 * IsDisposed.
 */
using System;

namespace Dalledor.NeuroNet
{
    internal abstract class NeuroNetBase<T> : INeuroNet<T>, IDisposable where T : unmanaged
    {
        /// <summary>
        /// Holds one entry per layer, filled by the constructor from the given layer data. The
        /// cores take entries by ref, so derived classes act on the array element itself and not on
        /// a copy.
        /// </summary>
        private protected readonly NeuroLayer<T>[] _layers;

        /// <summary>
        /// Called first in both forward passes. It sets outputCopyRequired to tell the pass whether
        /// CopyOutput must move results into output after the last layer.
        /// </summary>
        private protected abstract unsafe void SetupInputAndOutput(T* input, T* output, out bool outputCopyRequired);

        private protected abstract unsafe void CopyOutput(T* output);

        private protected abstract void ProcessInternalLayer(ref NeuroLayer<T> layer);

        private protected abstract void ProcessFinalLayer(ref NeuroLayer<T> layer);

        private protected abstract unsafe T LearnCycleCore(T* input, T* output, T maxDelta, T nu, T mu);

        private protected abstract unsafe T LearnCycleSimplifiedCore(T* input, T* output, T nu, T mu);

        /// <summary>
        /// Needs at least one layer: InputsCount comes from the first entry's InputsNum and
        /// OutputsCount from the last entry's Neurons, so a single layer supplies both.
        /// </summary>
        private protected NeuroNetBase(NeuroLayerData<T>[] layers)
        {
            Verify.Argument.IsNotNull(layers, nameof(layers));

            _layers = new NeuroLayer<T>[layers.Length];
            for (int i = 0; i < layers.Length; i++)
            {
                _layers[i].Data = layers[i];
            }

            InputsCount = layers[0].InputsNum;
            OutputsCount = layers[layers.Length - 1].Neurons;
        }

        ~NeuroNetBase()
        {
            Dispose(false);
        }

        public int InputsCount { get; }

        public int OutputsCount { get; }

        /// <summary>
        /// Every layer except the last goes through ProcessInternalLayer, and the last goes through
        /// ProcessFinalLayer. With one layer the loop runs zero times and only ProcessFinalLayer
        /// runs.
        /// </summary>
        private unsafe void PropagateCore(T* input, T* output)
        {
            SetupInputAndOutput(input, output, out bool outputCopyRequired);

            for (int layer = 0; layer < _layers.Length - 1; layer++)
            {
                ProcessInternalLayer(ref _layers[layer]);
            }

            // Process the last layer with external output
            ProcessFinalLayer(ref _layers[_layers.Length - 1]);

            if (outputCopyRequired)
            {
                CopyOutput(output);
            }
        }

        /// <summary>
        /// Unlike PropagateCore, every layer including the last goes through ProcessInternalLayer,
        /// and ProcessFinalLayer is never called.
        /// </summary>
        private unsafe void PropagatePureCore(T* input, T* output)
        {
            SetupInputAndOutput(input, output, out bool outputCopyRequired);

            for (int layer = 0; layer < _layers.Length; layer++)
            {
                ProcessInternalLayer(ref _layers[layer]);
            }

            if (outputCopyRequired)
            {
                CopyOutput(output);
            }
        }

        /// <summary>
        /// Spans may be longer than InputsCount and OutputsCount but not shorter. The checks come
        /// before pinning, so the core only receives pointers to at least that many elements.
        /// </summary>
        public unsafe void Propagate(ReadOnlySpan<T> input, Span<T> output)
        {
            Verify.Argument.IsTrue(input.Length >= InputsCount, nameof(input), "Invalid input size.");
            Verify.Argument.IsTrue(output.Length >= OutputsCount, nameof(output), "Invalid output size.");
            Verify.State.IsNotDisposed(this, IsDisposed);

            fixed (T* inputPtr = input)
            fixed (T* outputPtr = output)
            {
                PropagateCore(inputPtr, outputPtr);
            }
        }

        public unsafe void PropagatePure(ReadOnlySpan<T> input, Span<T> output)
        {
            Verify.Argument.IsTrue(input.Length >= InputsCount, nameof(input), "Invalid input size.");
            Verify.Argument.IsTrue(output.Length >= OutputsCount, nameof(output), "Invalid output size.");
            Verify.State.IsNotDisposed(this, IsDisposed);

            fixed (T* inputPtr = input)
            fixed (T* outputPtr = output)
            {
                PropagatePureCore(inputPtr, outputPtr);
            }
        }

        /// <summary>
        /// Here output is read-only: it supplies expected values to LearnCycleCore, and the
        /// returned T is whatever that core computes.
        /// </summary>
        public unsafe T LearnCycle(ReadOnlySpan<T> input, ReadOnlySpan<T> output, T maxDelta, T nu, T mu)
        {
            Verify.Argument.IsTrue(input.Length >= InputsCount, nameof(input), "Invalid input size.");
            Verify.Argument.IsTrue(output.Length >= OutputsCount, nameof(output), "Invalid output size.");
            Verify.State.IsNotDisposed(this, IsDisposed);

            fixed (T* inputPtr = input)
            fixed (T* outputPtr = output)
            {
                return LearnCycleCore(inputPtr, outputPtr, maxDelta, nu, mu);
            }
        }

        public unsafe T LearnCycleSimplified(ReadOnlySpan<T> input, ReadOnlySpan<T> output, T nu, T mu)
        {
            Verify.Argument.IsTrue(input.Length >= InputsCount, nameof(input), "Invalid input size.");
            Verify.Argument.IsTrue(output.Length >= OutputsCount, nameof(output), "Invalid output size.");
            Verify.State.IsNotDisposed(this, IsDisposed);

            fixed (T* inputPtr = input)
            fixed (T* outputPtr = output)
            {
                return LearnCycleSimplifiedCore(inputPtr, outputPtr, nu, mu);
            }
        } 

        /// <summary>
        /// The pointer overloads skip the size checks, so the caller must supply at least
        /// InputsCount input and OutputsCount output elements; only the disposed check remains.
        /// </summary>
        public unsafe void Propagate(T* input, T* output)
        {
            Verify.State.IsNotDisposed(this, IsDisposed);

            PropagateCore(input, output);
        }

        public unsafe void PropagatePure(T* input, T* output)
        {
            Verify.State.IsNotDisposed(this, IsDisposed);

            PropagatePureCore(input, output);
        }
        
        public unsafe T LearnCycle(T* input, T* output, T maxDelta, T nu, T mu)
        {
            Verify.State.IsNotDisposed(this, IsDisposed);

            return LearnCycleCore(input, output, maxDelta, nu, mu);
        }

        public unsafe T LearnCycleSimplified(T* input, T* output, T nu, T mu)
        {
            Verify.State.IsNotDisposed(this, IsDisposed);

            return LearnCycleSimplifiedCore(input, output, nu, mu);
        }
        
        /// <summary>
        /// Gets value indicating whether the instance is disposed.
        /// </summary>
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="NeuroNetBase{T}"/> and optionally releases the managed resources. 
        /// </summary>
        /// <param name="disposing"><see langword="true"/> to release both managed and unmanaged resources;
        /// <see langword="false"/> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Releases all resources used by the <see cref="NeuroNetBase{T}"/> class. 
        /// </summary>
        public void Dispose()
        {
            // Repeat calls do nothing. If Dispose(true) throws, neither SuppressFinalize nor the
            // IsDisposed update runs, so the instance still counts as undisposed.
            if (!IsDisposed)
            {
                Dispose(true);
                GC.SuppressFinalize(this);
                IsDisposed = true;
            }
        }
    }
}
