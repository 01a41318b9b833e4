/*
 * Runs a fully connected sigmoid neuron network on doubles using 128-bit SSE2 vectors that hold
 * two values each, so neurons and inputs are handled in pairs, with a scalar lane-0 step for an
 * odd leftover. The constructor splits one aligned block into the first layer's input slot
 * followed by each layer's outputs, and each layer's outputs serve as the next layer's inputs. A
 * learning cycle places the input, runs every layer forward and measures the squared error against
 * the expected outputs. When a threshold test fires, it allocates three training buffers on first
 * use and walks the layers from last to first. Each backward step turns the layer's error into
 * per-neuron deltas, adds the weighted deltas into the error memory of the layer before it, then
 * updates activities and weights, optionally with momentum kept in the delta buffers. A nested
 * factory checks SSE2 support and data alignment before building a network.
 */
using System;
using System.Runtime.Intrinsics;
using System.Runtime.Intrinsics.X86;
using System.Runtime.CompilerServices;
using static System.Runtime.Intrinsics.Vector128;
using static System.Runtime.Intrinsics.X86.Sse2;

namespace Dalledor.NeuroNet;

/// <summary>Provides performance optimized implementation of the neuron network.</summary>
/// <remarks>This type uses SSE2 hardware instruction set.</remarks>
internal sealed unsafe class NeuroNetSSE2_double : NeuroNetBase<double>
{
    /// <summary>Gets instance of factory which produces neuron networks backed by this type.</summary>
    [NotNull]
    public static INeuroNetFactory<double> Factory { get; } = new FactoryImpl();

    /// <summary>Number of elements in the hardware vector.</summary>
    private const int VectorElements = 2;

    /// <summary>Required memory alignment for data.</summary>
    public const int RequiredDataAlignment = 16;

    /// <summary>Pointer to memory allocated for neurons and weights.</summary>
    private readonly AlignedMemory _memory;

    /// <summary>Pointer to memory allocated for delta rule data.</summary>
    private AlignedMemory _sigmadata, _weightsdelta, _activitiesdelta;

    /// <summary>Boolean flag that shows whether memory for delta rule data
    /// has been allocated.</summary>
    private bool _teachMemoryAllocated;
    
    /// <summary>Pointer to the beginning of the scratch memory for inputs.</summary>
    private readonly double* _inputPtr;

    /// <summary>Pointer to the beginning of the scratch memory for outputs.</summary>
    private readonly double* _outputPtr;

    /// <summary>Allocates memory block for specified layers.</summary>
    /// <param name="layers">Layers to allocate memory for.</param>
    /// <returns>Pointer to the reserved memory block.</returns>
    private static AlignedMemory AllocateMemory(NeuroLayerData<double>[] layers)
    {
        // Start with the first layer's inputs, padded via Utility.Align to whole two-double
        // vectors so every following slot begins on a 16-byte boundary; 3 inputs take 4 slots, for
        // example.
        var elementsCount = Utility.Align(layers[0].InputsNum, VectorElements);

        // Add one padded output slot per layer. The constructor sizes each later layer's input
        // slot from its InputsNum, so the offsets fit this total only when each layer's input
        // count equals the previous layer's neuron count. Example: 3 inputs, then layers of 5 and
        // 2 neurons, give 4 + 6 + 2 = 12 doubles.
        foreach (var layer in layers)
            elementsCount += Utility.Align(layer.Neurons, VectorElements);

        // Bytes are elements times 8, and the base is 16-byte aligned so the aligned loads and
        // stores used throughout can address any slot; the 12-element example takes 96 bytes.
        return AlignedMemory.Allocate(elementsCount * sizeof(double), RequiredDataAlignment);
    }

    /// <summary>Initializes a new instance of the <see cref="NeuroNetSSE2_double"/> class.</summary>
    /// <param name="layers">Layers to use in constructed neuron network.</param>
    /// <remarks>This constructor doesn't check whether SSE2 is supported by the system.</remarks>
    public NeuroNetSSE2_double(NeuroLayerData<double>[] layers) : base(layers)
    {
        Verify.Argument.IsNotNull(layers, nameof(layers));

        // This block holds every layer's inputs and outputs for the life of the instance and is
        // released in Dispose.
        _memory = AllocateMemory(layers);

        // If wiring the pointers throws, the block is freed before rethrowing, because Dispose is
        // never reached for an object whose constructor failed.
        try
        {
            // temp walks the block in doubles; every advance is a padded count, which keeps each
            // slot on a 16-byte boundary.
            var temp = (double*)_memory.Pointer;

            // The first slot doubles as scratch input, remembered in _inputPtr so
            // SetupInputAndOutput can copy unaligned caller input there.
            _layers[0].Inputs = _inputPtr = temp;
            temp += Utility.Align(_layers[0].Data.InputsNum, VectorElements);
            // Layer 0 writes just after its padded inputs; in the 3-input example it reads from
            // offset 0 and writes from offset 4.
            _layers[0].Outputs = temp;

            // Each later layer reads exactly where the previous one wrote, so layer i's Inputs
            // equals layer i-1's Outputs and the forward pass needs no copying. In the example
            // layer 1 reads at 4 and writes at 4 + 6 = 10.
            for (var i = 1; i < _layers.Length; i++)
            {
                _layers[i].Inputs = temp;
                temp += Utility.Align(_layers[i].Data.InputsNum, VectorElements);
                _layers[i].Outputs = temp;
            }

            // After the loop temp sits on the last layer's output slot; it becomes _outputPtr, the
            // aligned fallback for results and the buffer the learning cycles write into.
            _outputPtr = temp;
        }
        catch
        {
            _memory.Dispose();
            throw;
        }
    }

    /// <summary>Allocates memory for internal data for delta learning rule.</summary>
    private void AllocateTeachMemory()
    {
        // Training buffers are made once, on the first cycle that needs backpropagation, and
        // reused after that; the flag is set only after all three allocations and the pointer
        // wiring succeed.
        if (_teachMemoryAllocated) return;

        try
        {
            // The sums start from layer 0 and the loop then adds every layer, layer 0 included, so
            // layer 0's weight rows and padded neuron count appear twice in the totals.
            // inputsNumSum sizes the error buffer from the padded input counts of all layers.
            int
                inputsNumSum = 0,
                weightsNumSum = _layers[0].Data.Neurons * Utility.Align(_layers[0].Data.InputsNum, VectorElements),
                neuronsNumSum = Utility.Align(_layers[0].Data.Neurons, VectorElements);

            foreach (var t in _layers)
            {
                neuronsNumSum += Utility.Align(t.Data.Neurons, VectorElements);
                inputsNumSum += Utility.Align(t.Data.InputsNum, VectorElements);

                // A layer's delta rows are padded like its weight rows, so it needs Neurons times
                // the padded input count; the backward passes step through it with that same
                // stride.
                weightsNumSum += t.Data.Neurons * Utility.Align(t.Data.InputsNum, VectorElements);
            }

            // Padding the totals keeps each buffer a whole number of vectors. Example with 3
            // inputs and layers of 5 and 2 neurons: weights 20 + 20 + 12 = 52, neurons 6 + 6 + 2 =
            // 14, error terms 4 + 6 = 10 doubles.
            weightsNumSum = Utility.Align(weightsNumSum, VectorElements);
            neuronsNumSum = Utility.Align(neuronsNumSum, VectorElements);

            // _sigmadata receives the backpropagated error terms, _weightsdelta the previous
            // weight changes and _activitiesdelta the previous activity changes, the last two read
            // only by the momentum versions.
            _sigmadata = AlignedMemory.Allocate(inputsNumSum * sizeof(double), RequiredDataAlignment);
            _weightsdelta = AlignedMemory.Allocate(weightsNumSum * sizeof(double), RequiredDataAlignment);
            _activitiesdelta = AlignedMemory.Allocate(neuronsNumSum * sizeof(double), RequiredDataAlignment);

            // Zeroing gives a zero momentum term on the first update. Later only _sigmadata is
            // cleared again before each backward pass, so the two delta buffers carry their values
            // from one training step to the next.
            _sigmadata.Clear();
            _weightsdelta.Clear();
            _activitiesdelta.Clear();

            // The three cursors hand out consecutive regions, beginning with the last layer, which
            // matches the order the backward pass visits layers.
            var sigma = (double*)_sigmadata.Pointer;
            var weightstemp = (double*)_weightsdelta.Pointer;
            var activitiestemp = (double*)_activitiesdelta.Pointer;

            // The last layer takes the first regions; its PrevSigma, where it accumulates the
            // error for the layer before it, starts at the beginning of the error buffer.
            _layers[^1].TeachData.WeightsDelta = weightstemp;
            _layers[^1].TeachData.ActivitiesDelta = activitiestemp;
            _layers[^1].TeachData.PrevSigma = sigma;
            // Step past the last layer's delta rows: Neurons times padded inputs, for example 2 ×
            // 6 = 12 doubles for a 2-neuron layer fed by 5 inputs.
            weightstemp += _layers[^1].Data.Neurons * Utility.Align(_layers[^1].Data.InputsNum, VectorElements);
            activitiestemp += Utility.Align(_layers[^1].Data.Neurons, VectorElements);

            // Going back from the second-to-last layer, each layer's Sigma is the same memory as
            // the next layer's PrevSigma, so the errors a later layer adds during its backward
            // pass become this layer's input error. Layer 0 receives a Sigma but no PrevSigma
            // here; with a single layer this loop does not run.
            for (var i = _layers.Length - 2; i >= 0; i--)
            {
                ref var layer = ref _layers[i];

                _layers[i + 1].TeachData.PrevSigma = sigma;
                layer.TeachData.Sigma = sigma;
                layer.TeachData.WeightsDelta = weightstemp;
                layer.TeachData.ActivitiesDelta = activitiestemp;

                // Each error region is as long as this layer's padded neuron count, which equals
                // the padded input count of the layer after it.
                sigma += Utility.Align(layer.Data.Neurons, VectorElements);
                activitiestemp += Utility.Align(layer.Data.Neurons, VectorElements);
                weightstemp += layer.Data.Neurons * Utility.Align(layer.Data.InputsNum, VectorElements);
            }
        }
        catch
        {
            // Partial allocations are released before the exception propagates, and the flag stays
            // false so a later call tries again.
            _sigmadata.Dispose();
            _weightsdelta.Dispose();
            _activitiesdelta.Dispose();

            throw;
        }

        _teachMemoryAllocated = true;
    }

    /// <summary>Sets input pointer to layer, and tries to properly set output layer.</summary>
    /// <param name="input">Pointer to the layers input.</param>
    /// <param name="output">Pointer to the layers output. Optional, can be <c>null</c>.</param>
    /// <param name="outputCopyRequired">Specifies whether it is needed to copy output data back to destination manually.</param>
    private protected override void SetupInputAndOutput(double* input, double* output, out bool outputCopyRequired)
    {
        // Aligned caller input is read in place. The forward pass reads at most InputsNum values
        // and uses a scalar load for an odd last one, so the caller's buffer needs no padding.
        if (Utility.IsAligned(input, RequiredDataAlignment))
        {
            _layers[0].Inputs = input;
        }
        else
        {
            // Unaligned input is copied into the padded scratch slot at the start of the block,
            // which meets the 16-byte requirement; exactly InputsCount doubles are copied.
            Buffer.MemoryCopy(input, _inputPtr, InputsCount * sizeof(double), InputsCount * sizeof(double));
            _layers[0].Inputs = _inputPtr;
        }

        // Output alignment decides whether the last layer writes straight into the destination or
        // into _outputPtr; in the second case the caller is told to run CopyOutput afterwards.
        outputCopyRequired = !Utility.IsAligned(output, RequiredDataAlignment);
        ref var layer = ref _layers[_layers.Length - 1];
        // Only the last layer's Outputs is redirected; inner layers keep their slots in the shared
        // block, so the chain between layers stays intact.
        layer.Outputs = outputCopyRequired ? _outputPtr : output;
    }

    /// <summary>Copies <see cref="_outputPtr"/> buffer content to <paramref name="output"/> pointer.</summary>
    /// <param name="output">Where to copy output data.</param>
    private protected override void CopyOutput(double* output) =>
        Buffer.MemoryCopy(_outputPtr, output, OutputsCount * sizeof(double), OutputsCount * sizeof(double));

    /// <summary>Makes one process cycle for one internal layer.</summary>
    /// <param name="layer">Layer to process.</param>
    private protected override void ProcessInternalLayer(ref NeuroLayer<double> layer)
    {
        // Each mask is 1 for an odd count: pairs of neurons and inputs go through full vectors and
        // the leftover one through lane-0 scalar instructions. Example: 5 neurons fed by 3 inputs
        // give two neuron pairs and one single neuron, each using one input vector plus one scalar
        // input.
        var neuronsIncompleteMask = layer.Data.Neurons & 1;
        var inputsIncompleteMask = layer.Data.InputsNum & 1;

        var input = layer.Inputs;
        var output = layer.Outputs;
        // Activities holds one value per neuron that is added to the weighted sum before the
        // sigmoid; it is read two at a time with aligned loads.
        var acts = layer.Data.Activities;
        // outputStart and inputStart mark where the paired loops stop, at the count rounded down
        // to even; with 5 neurons the pair loop covers the first 4.
        var outputStart = output + layer.Data.Neurons - neuronsIncompleteMask;
        var inputStart = input + layer.Data.InputsNum - inputsIncompleteMask;

        // WeightsArr is an array of per-neuron pointers, each to an aligned row of that neuron's
        // input weights, read here with aligned loads.
        var neuronWeights = layer.Data.WeightsArr;

        // Two neurons per pass, so one input load feeds two dot products and the two results fill
        // one output vector.
        while (output != outputStart)
        {
            var pWeights1 = *neuronWeights++;
            var pWeights2 = *neuronWeights++;

            // Each accumulator keeps two partial sums, one over even and one over odd input
            // positions, which are combined only after the loop.
            var accum1 = Create(0.0);
            var accum2 = Create(0.0);

            var temp = input;

            while (temp != inputStart)
            {
                var x = LoadAlignedVector128(temp);

                accum1 = Add(accum1, Multiply(x, LoadAlignedVector128(pWeights1)));
                accum2 = Add(accum2, Multiply(x, LoadAlignedVector128(pWeights2)));

                pWeights1 += VectorElements;
                pWeights2 += VectorElements;

                temp += VectorElements;
            }

            // Odd input count: the last input and weight are multiplied in lane 0 only, lane 1
            // stays as it was, and nothing past the end of the input or weight rows is read.
            if (inputsIncompleteMask != 0)
            {
                var x = LoadScalarVector128(temp);

                accum1 = AddScalar(accum1, MultiplyScalar(x, LoadScalarVector128(pWeights1)));
                accum2 = AddScalar(accum2, MultiplyScalar(x, LoadScalarVector128(pWeights2)));
            }

            // The activities are negated first so the next two subtractions build -(activity +
            // sum), the exponent of the sigmoid.
            var outs = Subtract(Vector128.Create(0.0), LoadAlignedVector128(acts));

            acts += VectorElements;

            // UnpackLow pairs lane 0 of both accumulators and UnpackHigh their lane 1, so
            // subtracting both folds each accumulator's partial sums into its own lane: lane 0 for
            // the first neuron, lane 1 for the second.
            outs = Subtract(outs, UnpackLow(accum1, accum2));
            outs = Subtract(outs, UnpackHigh(accum1, accum2));
            // SSE2 has no exponent instruction, so each lane is taken out, passed to Math.Exp and
            // packed back.
            outs = Vector128.Create(System.Math.Exp(outs.GetElement(0)), System.Math.Exp(outs.GetElement(1)));
            // 1 / (1 + e^-(activity + sum)) is the logistic sigmoid, between 0 and 1.
            outs = Divide(Vector128.Create(1.0), Add(Vector128.Create(1.0), outs));
            // Shifting by 0.5 stores inner outputs between -0.5 and 0.5. A zero total gives e^0 =
            // 1, then 1/2 = 0.5, then 0.0 after the shift; the backward passes add the 0.5 back to
            // recover the sigmoid.
            outs = Subtract(outs, Vector128.Create(0.5));

            // The output slot is aligned and padded, so the pair is stored in one write and the
            // pointer moves on by two neurons.
            StoreAligned(output, outs);

            output += VectorElements;
        }

        // Leftover neuron for an odd count: its row is the pointer after the pairs, and only lane
        // 0 of the result is meaningful.
        if (neuronsIncompleteMask != 0)
        {
            var accum = Create(0.0);

            var temp = input;
            var pWeights = *neuronWeights;

            while (temp != inputStart)
            {
                accum = Add(accum, Multiply(LoadAlignedVector128(temp), LoadAlignedVector128(pWeights)));

                pWeights += VectorElements;
                temp += VectorElements;
            }

            if (inputsIncompleteMask != 0)
            {
                accum = AddScalar(accum, MultiplyScalar(LoadScalarVector128(temp), LoadScalarVector128(pWeights)));
            }

            Vector128<double> outs = Create(0.0);
            // SubtractScalar keeps lane 1 of its first operand, so outs has zero in lane 1;
            // UnpackLow(accum, outs) and UnpackHigh(accum, outs) then bring accum's lane 0 and
            // lane 1 into lane 0, and the two subtractions total the dot product there.
            outs = SubtractScalar(Vector128.Create(0.0), LoadScalarVector128(acts));
            outs = SubtractScalar(outs, UnpackLow(accum, outs));
            outs = SubtractScalar(outs, UnpackHigh(accum, outs));
            // ToScalar takes lane 0 for Math.Exp, and CreateScalar puts the result back with lane
            // 1 zero.
            outs = CreateScalar(System.Math.Exp(outs.ToScalar()));
            outs = SubtractScalar(DivideScalar(CreateScalar(1.0), AddScalar(CreateScalar(1.0), outs)), CreateScalar(0.5));

            // StoreScalar writes one double, so the padding slot after an odd output count is left
            // untouched.
            StoreScalar(output, outs);
        }
    }

    /// <summary>Makes one process cycle for output layer.</summary>
    /// <param name="layer">Layer to process.</param>
    private protected override void ProcessFinalLayer(ref NeuroLayer<double> layer)
    {
        // Same pairing and scalar-tail scheme as ProcessInternalLayer; the difference is that
        // results stay plain sigmoid values between 0 and 1, with no 0.5 shift.
        var neuronsIncompleteMask = layer.Data.Neurons & 1;
        var inputsIncompleteMask = layer.Data.InputsNum & 1;

        var input = layer.Inputs;
        var output = layer.Outputs;
        var acts = layer.Data.Activities;
        var outputStart = output + layer.Data.Neurons - neuronsIncompleteMask;
        var inputStart = input + layer.Data.InputsNum - inputsIncompleteMask;

        // Weight rows are consumed two pointers per neuron pair, and the leftover neuron for an
        // odd count takes the next one.
        var neuronWeights = layer.Data.WeightsArr;

        while (output != outputStart)
        {
            var pWeights1 = *neuronWeights++;
            var pWeights2 = *neuronWeights++;

            var accum1 = Create(0.0);
            var accum2 = Create(0.0);

            var temp = input;

            while (temp != inputStart)
            {
                var x = LoadAlignedVector128(temp);

                accum1 = Add(accum1, Multiply(x, LoadAlignedVector128(pWeights1)));
                accum2 = Add(accum2, Multiply(x, LoadAlignedVector128(pWeights2)));

                pWeights1 += VectorElements;
                pWeights2 += VectorElements;

                temp += VectorElements;
            }

            if (inputsIncompleteMask != 0)
            {
                var x = LoadScalarVector128(temp);

                accum1 = AddScalar(accum1, MultiplyScalar(x, LoadScalarVector128(pWeights1)));
                accum2 = AddScalar(accum2, MultiplyScalar(x, LoadScalarVector128(pWeights2)));
            }

            var outs = Subtract(Vector128.Create(0.0), LoadAlignedVector128(acts));

            acts += VectorElements;

            outs = Subtract(outs, UnpackLow(accum1, accum2));
            outs = Subtract(outs, UnpackHigh(accum1, accum2));
            outs = Vector128.Create(System.Math.Exp(outs.GetElement(0)), System.Math.Exp(outs.GetElement(1)));
            // No shift here, so a zero total stores 0.5 rather than 0.0.
            outs = Divide(Vector128.Create(1.0), Add(Vector128.Create(1.0), outs));

            StoreAligned(output, outs);

            output += VectorElements;
        }

        if (neuronsIncompleteMask != 0)
        {
            var accum = Create(0.0);

            var temp = input;
            var pWeights = *neuronWeights;

            while (temp != inputStart)
            {
                accum = Add(accum, Multiply(LoadAlignedVector128(temp), LoadAlignedVector128(pWeights)));

                pWeights += VectorElements;
                temp += VectorElements;
            }

            if (inputsIncompleteMask != 0)
            {
                accum = AddScalar(accum, MultiplyScalar(LoadScalarVector128(temp), LoadScalarVector128(pWeights)));
            }

            Vector128<double> outs = Create(0.0);
            outs = SubtractScalar(Vector128.Create(0.0), LoadScalarVector128(acts));
            outs = SubtractScalar(outs, UnpackLow(accum, outs));
            outs = SubtractScalar(outs, UnpackHigh(accum, outs));
            outs = CreateScalar(System.Math.Exp(outs.ToScalar()));
            // Scalar sigmoid for the leftover neuron, again without the 0.5 shift.
            outs = DivideScalar(CreateScalar(1.0), AddScalar(CreateScalar(1.0), outs));

            StoreScalar(output, outs);
        }
    }

    /// <summary>Computes Mean-Square Error value for two arrays of doubles.</summary>
    /// <param name="realoutput">Real output pointer.</param>
    /// <param name="correct">Desired output pointer.</param>
    /// <param name="size">Length of output array.</param>
    /// <returns>The Mean-Square Error between two arrays.</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static double ComputeMSE(double* realoutput, double* correct, int size)
    {
        // Pairs are summed with aligned loads on both arrays, then one scalar step covers an odd
        // size.
        var sizeIncompleteMask = size & 1;
        var realoutputend = realoutput + (size - sizeIncompleteMask);

        var accum = Create(0.0);

        while (realoutput != realoutputend)
        {
            var diff = LoadAlignedVector128(realoutput);
            // correct minus real, then squared, so the sign of the difference does not matter.
            diff = Subtract(LoadAlignedVector128(correct), diff);
            diff = Multiply(diff, diff);

            accum = Add(accum, diff);

            realoutput += VectorElements;
            correct += VectorElements;
        }

        if (sizeIncompleteMask != 0)
        {
            // The scalar loads zero lane 1 and the scalar operations keep lane 1 of their first
            // operand, so the tail difference has zero in lane 1 and the full Add leaves accum's
            // lane 1 unchanged.
            var diff = LoadScalarVector128(realoutput);
            diff = SubtractScalar(LoadScalarVector128(correct), diff);
            diff = MultiplyScalar(diff, diff);

            accum = Add(accum, diff);
        }

        // The result is the plain sum of squared differences, not divided by size. Example: real
        // (0.2, -0.1, 0.3) against zeros gives 0.04 + 0.01 from the pair and 0.09 from the tail,
        // 0.14 in all.
        return accum.GetElement(0) + accum.GetElement(1);
    }

    /// <summary>Computes Mean-Square Error value for two arrays of doubles.</summary>
    /// <param name="realoutput">Real output pointer.</param>
    /// <param name="correct">Desired output pointer.</param>
    /// <param name="size">Length of output array.</param>
    /// <returns>The Mean-Square Error between two arrays.</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static double ComputeMSE_unaligned(double* realoutput, double* correct, int size)
    {
        // Same as ComputeMSE except that correct is read with unaligned loads, for expected-output
        // buffers not on a 16-byte boundary; realoutput, the network's output slot, is still read
        // with aligned loads.
        var sizeIncompleteMask = size & 1;
        var realoutputend = realoutput + (size - sizeIncompleteMask);

        var accum = Create(0.0);

        while (realoutput != realoutputend)
        {
            var diff = LoadAlignedVector128(realoutput);
            diff = Subtract(LoadVector128(correct), diff);
            diff = Multiply(diff, diff);

            accum = Add(accum, diff);

            realoutput += VectorElements;
            correct += VectorElements;
        }

        if (sizeIncompleteMask != 0)
        {
            var diff = LoadScalarVector128(realoutput);
            diff = SubtractScalar(LoadScalarVector128(correct), diff);
            diff = MultiplyScalar(diff, diff);

            accum = Add(accum, diff);
        }

        return accum.GetElement(0) + accum.GetElement(1);
    }

    /// <summary>Performs backpropagation on first layer of the network.</summary>
    /// <param name="layer">Layer to backpropagate.</param>
    /// <param name="nu">Training coefficient #1.</param>
    /// <param name="mu">Training coefficient #2.</param>
    private static void BackpropagateFirstLayer(ref NeuroLayer<double> layer, double nu, double mu)
    {
        // Both lanes hold -nu, so multiplying a delta by it yields a descent step.
        var nuhalf = Vector128.Create(-nu, -nu);
        // mu scales the previous change kept in the delta buffers, adding momentum to each update.
        var vmu = Vector128.Create(mu, mu);

        var inputsNumCurrentLayer = layer.Data.InputsNum;
        var neuronsIncompleteMask = layer.Data.Neurons & 1;
        var inputsIncompleteMask = inputsNumCurrentLayer & 1;

        var output = layer.Outputs;
        var acts = layer.Data.Activities;
        var outputStart = output + layer.Data.Neurons - neuronsIncompleteMask;
        var inputStart = layer.Inputs + inputsNumCurrentLayer - inputsIncompleteMask;

        // Sigma holds this layer's error terms, added up by the next layer's backward pass through
        // its PrevSigma, so the later layers must have run first.
        var sigma = layer.TeachData.Sigma;

        // Previous weight changes, one padded row per neuron in the same order as the weight rows;
        // previous activity changes, one per neuron.
        var weights = layer.TeachData.WeightsDelta;
        var temps = layer.TeachData.ActivitiesDelta;
        var inputStartTemp = layer.Inputs;
        var neuronWeights = layer.Data.WeightsArr;

        while (output != outputStart)
        {
            // Outputs were stored shifted by -0.5, so adding 0.5 recovers the sigmoid value s.
            var sig = Add(LoadAlignedVector128(output), Vector128.Create(0.5));

            // delta = s(1 - s) × error, the sigmoid derivative times the propagated error; s = 0.5
            // with error 0.2 gives 0.25 × 0.2 = 0.05. Multiplying by -nu makes the step, -0.005
            // for nu = 0.1.
            var mult = Multiply(sig, Multiply(Subtract(Vector128.Create(1.0), sig), LoadAlignedVector128(sigma)));
            mult = Multiply(nuhalf, mult);

            output += VectorElements;
            sigma += VectorElements;

            var tempActs = LoadAlignedVector128(temps);
            var acc = LoadAlignedVector128(acts);

            // The activity change is the step plus mu times the previous change; it is stored for
            // the next cycle and added to the activity. With step -0.005, mu 0.5 and a previous
            // change of -0.002 the new change is -0.006.
            tempActs = Add(mult, Multiply(vmu, tempActs));
            acc = Add(acc, tempActs);

            StoreAligned(temps, tempActs);
            StoreAligned(acts, acc);

            temps += VectorElements;
            acts += VectorElements;

            // Shuffle with control 0 copies lane 0 into both lanes and control 3 copies lane 1,
            // giving each neuron's step broadcast for the per-input loop.
            sig = Shuffle(mult, mult, 0b00000000);
            mult = Shuffle(mult, mult, 0b00000011);

            var pInputStartTemp = inputStartTemp;

            var pNeuronWeights1 = *neuronWeights++;
            var pNeuronWeights2 = *neuronWeights++;

            var pWeights1 = weights;
            // Delta rows advance by the padded input count, InputsNum plus 1 when odd, the same
            // stride used to size the buffer; with 3 inputs rows lie 4 doubles apart.
            weights += inputsNumCurrentLayer + inputsIncompleteMask;
            var pWeights2 = weights;
            weights += inputsNumCurrentLayer + inputsIncompleteMask;

            // Per input pair: change = step × input + mu × previous change, stored back as the new
            // previous change and added to the weight. The inputs are the ones chosen by
            // SetupInputAndOutput for the forward pass, and no error is passed further back from
            // the first layer.
            while (pInputStartTemp != inputStart)
            {
                var pNeuronWeights1vec = LoadAlignedVector128(pNeuronWeights1);
                var pNeuronWeights2vec = LoadAlignedVector128(pNeuronWeights2);
                var pWeights1vec = LoadAlignedVector128(pWeights1);
                var pInputsvec = LoadAlignedVector128(pInputStartTemp);

                var mult1 = Add(Multiply(sig, pInputsvec), Multiply(vmu, pWeights1vec));
                var mult2 = Add(Multiply(mult, pInputsvec), Multiply(vmu, LoadAlignedVector128(pWeights2)));

                var neur1 = Add(pNeuronWeights1vec, mult1);
                var neur2 = Add(pNeuronWeights2vec, mult2);

                StoreAligned(pWeights1, mult1);
                StoreAligned(pWeights2, mult2);

                StoreAligned(pNeuronWeights1, neur1);
                StoreAligned(pNeuronWeights2, neur2);

                pInputStartTemp += VectorElements;
                pNeuronWeights1 += VectorElements;
                pNeuronWeights2 += VectorElements;
                pWeights1 += VectorElements;
                pWeights2 += VectorElements;
            }

            // Odd input count: the last weight of each row is updated in lane 0 only.
            if (inputsIncompleteMask != 0)
            {
                var pNeuronWeights1smd = LoadScalarVector128(pNeuronWeights1);
                var pNeuronWeights2smd = LoadScalarVector128(pNeuronWeights2);
                var pWeights1smd = LoadScalarVector128(pWeights1);
                var pInputsvec = LoadScalarVector128(pInputStartTemp);

                var mult1 = AddScalar(MultiplyScalar(sig, pInputsvec), MultiplyScalar(vmu, pWeights1smd));
                var mult2 = AddScalar(MultiplyScalar(mult, pInputsvec), MultiplyScalar(vmu, LoadScalarVector128(pWeights2)));

                var neur1 = AddScalar(pNeuronWeights1smd, mult1);
                var neur2 = AddScalar(pNeuronWeights2smd, mult2);

                StoreScalar(pWeights1, mult1);
                StoreScalar(pWeights2, mult2);

                StoreScalar(pNeuronWeights1, neur1);
                StoreScalar(pNeuronWeights2, neur2);
            }
        }

        // Leftover neuron for an odd count, the scalar form of the same update; its weight row and
        // delta row come after the paired ones.
        if (neuronsIncompleteMask != 0)
        {
            var sig = AddScalar(LoadScalarVector128(output), CreateScalar(0.5));

            var mult = MultiplyScalar(sig, MultiplyScalar(SubtractScalar(CreateScalar(1.0), sig), LoadScalarVector128(sigma)));
            mult = MultiplyScalar(nuhalf, mult);

            var tempActs = LoadScalarVector128(temps);
            var acc = LoadScalarVector128(acts);

            tempActs = AddScalar(mult, MultiplyScalar(vmu, tempActs));
            acc = AddScalar(acc, tempActs);

            StoreScalar(temps, tempActs);
            StoreScalar(acts, acc);

            // The scalar step is broadcast so the vector input loop can use it in both lanes.
            sig = Shuffle(mult, mult, 0b00000000);

            var pInputStartTemp = inputStartTemp;

            var pNeuronWeights1 = *neuronWeights;

            var pWeights1 = weights;

            while (pInputStartTemp != inputStart)
            {
                var pNeuronWeights1vec = LoadAlignedVector128(pNeuronWeights1);
                var pWeights1vec = LoadAlignedVector128(pWeights1);
                var pInputsvec = LoadAlignedVector128(pInputStartTemp);

                var mult1 = Add(Multiply(sig, pInputsvec), Multiply(vmu, pWeights1vec));

                var neur1 = Add(pNeuronWeights1vec, mult1);

                StoreAligned(pWeights1, mult1);

                StoreAligned(pNeuronWeights1, neur1);

                pInputStartTemp += VectorElements;
                pNeuronWeights1 += VectorElements;
                pWeights1 += VectorElements;
            }

            if (inputsIncompleteMask != 0)
            {
                var pNeuronWeights1smd = LoadScalarVector128(pNeuronWeights1);
                var pWeights1smd = LoadScalarVector128(pWeights1);
                var pInputsvec = LoadScalarVector128(pInputStartTemp);

                var mult1 = AddScalar(MultiplyScalar(sig, pInputsvec), MultiplyScalar(vmu, pWeights1smd));

                var neur1 = AddScalar(pNeuronWeights1smd, mult1);

                StoreScalar(pWeights1, mult1);

                StoreScalar(pNeuronWeights1, neur1);
            }
        }
    }

    /// <summary>Performs backpropagation on internal layer of the network.</summary>
    /// <param name="layer">Layer to backpropagate.</param>
    /// <param name="nu">Training coefficient #1.</param>
    /// <param name="mu">Training coefficient #2.</param>
    private static void BackpropagateInternalLayer(ref NeuroLayer<double> layer, double nu, double mu)
    {
        // Same update as the first layer, plus the error passed back to the layer before through
        // PrevSigma.
        var nuhalf = Vector128.Create(-nu, -nu);
        var vmu = Vector128.Create(mu, mu);

        var inputsNumCurrentLayer = layer.Data.InputsNum;
        var neuronsIncompleteMask = layer.Data.Neurons & 1;
        var inputsIncompleteMask = inputsNumCurrentLayer & 1;

        var output = layer.Outputs;
        var acts = layer.Data.Activities;
        var outputStart = output + layer.Data.Neurons - neuronsIncompleteMask;
        var inputStart = layer.Inputs + inputsNumCurrentLayer - inputsIncompleteMask;

        var sigma = layer.TeachData.Sigma;

        var weights = layer.TeachData.WeightsDelta;
        var temps = layer.TeachData.ActivitiesDelta;
        var inputStartTemp = layer.Inputs;
        var sigmaprev = layer.TeachData.PrevSigma;
        var neuronWeights = layer.Data.WeightsArr;

        while (output != outputStart)
        {
            var sig = Add(LoadAlignedVector128(output), Vector128.Create(0.5));

            // mult1 and mult2 broadcast the two unscaled deltas before mult is scaled by -nu; the
            // error passed back needs the deltas without the learning rate.
            var mult = Multiply(sig, Multiply(Subtract(Vector128.Create(1.0), sig), LoadAlignedVector128(sigma)));
            var mult1 = Shuffle(mult, mult, 0b00000000);
            var mult2 = Shuffle(mult, mult, 0b00000011);

            mult = Multiply(nuhalf, mult);

            output += VectorElements;
            sigma += VectorElements;

            var tempActs = LoadAlignedVector128(temps);
            var acc = LoadAlignedVector128(acts);

            tempActs = Add(mult, Multiply(vmu, tempActs));
            acc = Add(acc, tempActs);

            StoreAligned(temps, tempActs);
            StoreAligned(acts, acc);

            temps += VectorElements;
            acts += VectorElements;

            sig = Shuffle(mult, mult, 0b00000000);
            mult = Shuffle(mult, mult, 0b00000011);

            var pInputStartTemp = inputStartTemp;
            // PrevSigma restarts for each neuron pair, so every pair adds its contribution onto
            // the same previous-layer error slots.
            var pSigmaPrev = sigmaprev;

            var pNeuronWeights1 = *neuronWeights++;
            var pNeuronWeights2 = *neuronWeights++;

            var pWeights1 = weights;
            weights += inputsNumCurrentLayer + inputsIncompleteMask;

            var pWeights2 = weights;
            weights += inputsNumCurrentLayer + inputsIncompleteMask;

            // Before the weights change, delta × weight for both neurons is added into PrevSigma,
            // the previous layer's Sigma, so the error uses the weights from the forward pass.
            // PrevSigma starts at zero because _sigmadata is cleared before every backward pass.
            while (pInputStartTemp != inputStart)
            {
                var pNeuronWeights1vec = LoadAlignedVector128(pNeuronWeights1);
                var pNeuronWeights2vec = LoadAlignedVector128(pNeuronWeights2);
                var pWeights1vec = LoadAlignedVector128(pWeights1);
                var pInputsvec = LoadAlignedVector128(pInputStartTemp);
                var pSigmaPrevvec = LoadAlignedVector128(pSigmaPrev);

                var res = Add(pSigmaPrevvec, Multiply(mult1, pNeuronWeights1vec));
                res = Add(res, Multiply(mult2, pNeuronWeights2vec));

                StoreAligned(pSigmaPrev, res);

                // Inputs here are the previous layer's shifted outputs; the change is step × input
                // plus mu × previous change, as in the first layer.
                var mult1smd = Add(Multiply(sig, pInputsvec), Multiply(vmu, pWeights1vec));
                var mult2smd = Add(Multiply(mult, pInputsvec), Multiply(vmu, LoadAlignedVector128(pWeights2)));

                var neur1 = Add(pNeuronWeights1vec, mult1smd);
                var neur2 = Add(pNeuronWeights2vec, mult2smd);

                StoreAligned(pWeights1, mult1smd);
                StoreAligned(pWeights2, mult2smd);

                StoreAligned(pNeuronWeights1, neur1);
                StoreAligned(pNeuronWeights2, neur2);

                pInputStartTemp += VectorElements;
                pNeuronWeights1 += VectorElements;
                pNeuronWeights2 += VectorElements;
                pWeights1 += VectorElements;
                pWeights2 += VectorElements;
                pSigmaPrev += VectorElements;
            }

            // Odd input count: error and weight update for the last input in lane 0 only.
            if (inputsIncompleteMask != 0)
            {
                var pNeuronWeights1smd = LoadScalarVector128(pNeuronWeights1);
                var pNeuronWeights2smd = LoadScalarVector128(pNeuronWeights2);
                var pWeights1smd = LoadScalarVector128(pWeights1);
                var pInputsvec = LoadScalarVector128(pInputStartTemp);
                var pSigmaPrevvec = LoadScalarVector128(pSigmaPrev);

                var res = AddScalar(pSigmaPrevvec, MultiplyScalar(mult1, pNeuronWeights1smd));
                res = AddScalar(res, MultiplyScalar(mult2, pNeuronWeights2smd));

                StoreScalar(pSigmaPrev, res);

                var mult1smd = AddScalar(MultiplyScalar(sig, pInputsvec), MultiplyScalar(vmu, pWeights1smd));
                var mult2smd = AddScalar(MultiplyScalar(mult, pInputsvec), MultiplyScalar(vmu, LoadScalarVector128(pWeights2)));

                var neur1 = AddScalar(pNeuronWeights1smd, mult1smd);
                var neur2 = AddScalar(pNeuronWeights2smd, mult2smd);

                StoreScalar(pWeights1, mult1smd);
                StoreScalar(pWeights2, mult2smd);

                StoreScalar(pNeuronWeights1, neur1);
                StoreScalar(pNeuronWeights2, neur2);
            }
        }

        // Leftover neuron for an odd count: one broadcast delta feeds the error passed back, and
        // the scaled step feeds the updates.
        if (neuronsIncompleteMask != 0)
        {
            var sig = AddScalar(LoadScalarVector128(output), CreateScalar(0.5));

            var mult = MultiplyScalar(sig, MultiplyScalar(SubtractScalar(CreateScalar(1.0), sig), LoadScalarVector128(sigma)));
            var mult1 = Shuffle(mult, mult, 0b00000000);

            mult = MultiplyScalar(nuhalf, mult);

            var tempActs = LoadScalarVector128(temps);
            var acc = LoadScalarVector128(acts);

            tempActs = AddScalar(mult, MultiplyScalar(vmu, tempActs));
            acc = AddScalar(acc, tempActs);

            StoreScalar(temps, tempActs);
            StoreScalar(acts, acc);

            sig = Shuffle(mult, mult, 0b00000000);

            var pInputStartTemp = inputStartTemp;
            var pSigmaPrev = sigmaprev;

            var pNeuronWeights1 = *neuronWeights;

            var pWeights1 = weights;

            while (pInputStartTemp != inputStart)
            {
                var pNeuronWeights1vec = LoadAlignedVector128(pNeuronWeights1);
                var pWeights1vec = LoadAlignedVector128(pWeights1);
                var pInputsvec = LoadAlignedVector128(pInputStartTemp);
                var pSigmaPrevvec = LoadAlignedVector128(pSigmaPrev);

                // Only one neuron contributes here, so a single product is added into each
                // PrevSigma element.
                var mult1smd = Multiply(mult1, pNeuronWeights1vec);

                var res = Add(pSigmaPrevvec, mult1smd);

                StoreAligned(pSigmaPrev, res);

                mult1smd = Add(Multiply(sig, pInputsvec), Multiply(vmu, pWeights1vec));

                var neur1 = Add(pNeuronWeights1vec, mult1smd);

                StoreAligned(pWeights1, mult1smd);

                StoreAligned(pNeuronWeights1, neur1);

                pInputStartTemp += VectorElements;
                pNeuronWeights1 += VectorElements;
                pWeights1 += VectorElements;
                pSigmaPrev += VectorElements;
            }

            if (inputsIncompleteMask != 0)
            {
                var pNeuronWeights1smd = LoadScalarVector128(pNeuronWeights1);
                var pWeights1smd = LoadScalarVector128(pWeights1);
                var pInputsvec = LoadScalarVector128(pInputStartTemp);
                var pSigmaPrevvec = LoadScalarVector128(pSigmaPrev);

                var mult1smd = MultiplyScalar(mult1, pNeuronWeights1smd);

                var res = AddScalar(pSigmaPrevvec, mult1smd);

                StoreScalar(pSigmaPrev, res);

                mult1smd = AddScalar(MultiplyScalar(sig, pInputsvec), MultiplyScalar(vmu, pWeights1smd));

                var neur1 = AddScalar(pNeuronWeights1smd, mult1smd);

                StoreScalar(pWeights1, mult1smd);

                StoreScalar(pNeuronWeights1, neur1);
            }
        }
    }

    /// <summary>Performs backpropagation on last layer of the network.</summary>
    /// <param name="layer">Layer to backpropagate.</param>
    /// <param name="output">Pointer to the expected output data.</param>
    /// <param name="nu">Training coefficient #1.</param>
    /// <param name="mu">Training coefficient #2.</param>
    private static void BackpropagateLastLayer(ref NeuroLayer<double> layer, double* output, double nu, double mu)
    {
        // Same update and error pass as the internal layer, except that the error comes from the
        // expected outputs instead of Sigma.
        var nuhalf = Vector128.Create(-nu, -nu);
        var vmu = Vector128.Create(mu, mu);

        var inputsNumCurrentLayer = layer.Data.InputsNum;
        var neuronsIncompleteMask = layer.Data.Neurons & 1;
        var inputsIncompleteMask = inputsNumCurrentLayer & 1;

        var acts = layer.Data.Activities;
        var outputStart = layer.Outputs + layer.Data.Neurons - neuronsIncompleteMask;
        var inputStart = layer.Inputs + inputsNumCurrentLayer - inputsIncompleteMask;

        var weights = layer.TeachData.WeightsDelta;
        var temps = layer.TeachData.ActivitiesDelta;
        var inputStartTemp = layer.Inputs;
        var sigmaprev = layer.TeachData.PrevSigma;
        var neuronWeights = layer.Data.WeightsArr;

        var outputs = layer.Outputs;

        while (outputs != outputStart)
        {
            var outputsLoaded = LoadAlignedVector128(outputs);
            var sig = Add(outputsLoaded, Vector128.Create(0.5));

            // The error is the stored, shifted output minus the expected value, which is loaded
            // unaligned because that buffer comes from the caller. Example: stored 0.3 gives s =
            // 0.8; expected 0.5 gives delta = 0.8 × 0.2 × (0.3 - 0.5) = -0.032.
            var mult = Multiply(sig, Multiply(Subtract(Vector128.Create(1.0), sig), Subtract(outputsLoaded, LoadVector128(output))));
            var mult1 = Shuffle(mult, mult, 0b00000000);
            var mult2 = Shuffle(mult, mult, 0b00000011);

            mult = Multiply(nuhalf, mult);

            outputs += VectorElements;
            // The expected-output pointer advances two elements per pair and is read with unaligned
            // loads in this loop, so it needs no particular alignment.
            output += VectorElements;

            var tempActs = LoadAlignedVector128(temps);
            var acc = LoadAlignedVector128(acts);

            tempActs = Add(mult, Multiply(vmu, tempActs));
            acc = Add(acc, tempActs);

            StoreAligned(temps, tempActs);
            StoreAligned(acts, acc);

            temps += VectorElements;
            acts += VectorElements;

            // Broadcast each neuron's scaled step for the per-input loop, as in the other backward
            // passes.
            sig = Shuffle(mult, mult, 0b00000000);
            mult = Shuffle(mult, mult, 0b00000011);

            var pInputStartTemp = inputStartTemp;
            var pSigmaPrev = sigmaprev;

            var pNeuronWeights1 = *neuronWeights++;
            var pNeuronWeights2 = *neuronWeights++;

            var pWeights1 = weights;
            weights += inputsNumCurrentLayer + inputsIncompleteMask;

            var pWeights2 = weights;
            weights += inputsNumCurrentLayer + inputsIncompleteMask;

            while (pInputStartTemp != inputStart)
            {
                var pNeuronWeights1vec = LoadAlignedVector128(pNeuronWeights1);
                var pNeuronWeights2vec = LoadAlignedVector128(pNeuronWeights2);
                var pWeights1vec = LoadAlignedVector128(pWeights1);
                var pInputsvec = LoadAlignedVector128(pInputStartTemp);
                var pSigmaPrevvec = LoadAlignedVector128(pSigmaPrev);

                // Old weights times the unscaled deltas go into PrevSigma before those weights are
                // changed.
                var res = Add(pSigmaPrevvec, Multiply(mult1, pNeuronWeights1vec));
                res = Add(res, Multiply(mult2, pNeuronWeights2vec));

                StoreAligned(pSigmaPrev, res);

                var mult1smd = Add(Multiply(sig, pInputsvec), Multiply(vmu, pWeights1vec));
                var mult2smd = Add(Multiply(mult, pInputsvec), Multiply(vmu, LoadAlignedVector128(pWeights2)));

                var neur1 = Add(pNeuronWeights1vec, mult1smd);
                var neur2 = Add(pNeuronWeights2vec, mult2smd);

                StoreAligned(pWeights1, mult1smd);
                StoreAligned(pWeights2, mult2smd);

                StoreAligned(pNeuronWeights1, neur1);
                StoreAligned(pNeuronWeights2, neur2);

                pInputStartTemp += VectorElements;
                pNeuronWeights1 += VectorElements;
                pNeuronWeights2 += VectorElements;
                pWeights1 += VectorElements;
                pWeights2 += VectorElements;
                pSigmaPrev += VectorElements;
            }

            if (inputsIncompleteMask != 0)
            {
                var pNeuronWeights1smd = LoadScalarVector128(pNeuronWeights1);
                var pNeuronWeights2smd = LoadScalarVector128(pNeuronWeights2);
                var pWeights1smd = LoadScalarVector128(pWeights1);
                var pInputsvec = LoadScalarVector128(pInputStartTemp);
                var pSigmaPrevvec = LoadScalarVector128(pSigmaPrev);

                var res = AddScalar(pSigmaPrevvec, MultiplyScalar(mult1, pNeuronWeights1smd));
                res = AddScalar(res, MultiplyScalar(mult2, pNeuronWeights2smd));

                StoreScalar(pSigmaPrev, res);

                var mult1smd = AddScalar(MultiplyScalar(sig, pInputsvec), MultiplyScalar(vmu, pWeights1smd));
                var mult2smd = AddScalar(MultiplyScalar(mult, pInputsvec), MultiplyScalar(vmu, LoadScalarVector128(pWeights2)));

                var neur1 = AddScalar(pNeuronWeights1smd, mult1smd);
                var neur2 = AddScalar(pNeuronWeights2smd, mult2smd);

                StoreScalar(pWeights1, mult1smd);
                StoreScalar(pWeights2, mult2smd);

                StoreScalar(pNeuronWeights1, neur1);
                StoreScalar(pNeuronWeights2, neur2);
            }
        }

        // Odd last neuron: the expected value is read with a scalar load, so nothing past the end
        // of the caller's buffer is read.
        if (neuronsIncompleteMask != 0)
        {
            var outputsLoaded = LoadScalarVector128(outputs);
            var sig = AddScalar(outputsLoaded, CreateScalar(0.5));

            // Scalar delta for the leftover neuron; mult1 keeps it unscaled for the error passed
            // back.
            var mult = MultiplyScalar(sig, MultiplyScalar(SubtractScalar(CreateScalar(1.0), sig), SubtractScalar(outputsLoaded, LoadScalarVector128(output))));
            var mult1 = Shuffle(mult, mult, 0b00000000);

            mult = MultiplyScalar(nuhalf, mult);

            var tempActs = LoadScalarVector128(temps);
            var acc = LoadScalarVector128(acts);

            tempActs = AddScalar(mult, MultiplyScalar(vmu, tempActs));
            acc = AddScalar(acc, tempActs);

            StoreScalar(temps, tempActs);
            StoreScalar(acts, acc);

            sig = Shuffle(mult, mult, 0b00000000);

            var pInputStartTemp = inputStartTemp;
            var pSigmaPrev = sigmaprev;

            var pNeuronWeights1 = *neuronWeights;

            var pWeights1 = weights;

            while (pInputStartTemp != inputStart)
            {
                var pNeuronWeights1vec = LoadAlignedVector128(pNeuronWeights1);
                var pWeights1vec = LoadAlignedVector128(pWeights1);
                var pInputsvec = LoadAlignedVector128(pInputStartTemp);
                var pSigmaPrevvec = LoadAlignedVector128(pSigmaPrev);

                var mult1smd = Multiply(mult1, pNeuronWeights1vec);

                var res = Add(pSigmaPrevvec, mult1smd);

                StoreAligned(pSigmaPrev, res);

                mult1smd = Add(Multiply(sig, pInputsvec), Multiply(vmu, pWeights1vec));

                var neur1 = Add(pNeuronWeights1vec, mult1smd);

                StoreAligned(pWeights1, mult1smd);

                StoreAligned(pNeuronWeights1, neur1);

                pInputStartTemp += VectorElements;
                pNeuronWeights1 += VectorElements;
                pWeights1 += VectorElements;
                pSigmaPrev += VectorElements;
            }

            if (inputsIncompleteMask != 0)
            {
                var pNeuronWeights1smd = LoadScalarVector128(pNeuronWeights1);
                var pWeights1smd = LoadScalarVector128(pWeights1);
                var pInputsvec = LoadScalarVector128(pInputStartTemp);
                var pSigmaPrevvec = LoadScalarVector128(pSigmaPrev);

                var mult1smd = MultiplyScalar(mult1, pNeuronWeights1smd);

                var res = AddScalar(pSigmaPrevvec, mult1smd);

                StoreScalar(pSigmaPrev, res);

                mult1smd = AddScalar(MultiplyScalar(sig, pInputsvec), MultiplyScalar(vmu, pWeights1smd));

                var neur1 = AddScalar(pNeuronWeights1smd, mult1smd);

                StoreScalar(pWeights1, mult1smd);

                StoreScalar(pNeuronWeights1, neur1);
            }
        }
    }

    /// <summary>Performs backpropagation on first layer of the network.</summary>
    /// <param name="layer">Layer to backpropagate.</param>
    /// <param name="nu">Training coefficient.</param>
    private static void BackpropagateFirstLayer(ref NeuroLayer<double> layer, double nu)
    {
        // Plain gradient step without momentum: activities move by -nu × delta and weights by -nu
        // × delta × input, and no delta buffers are read or written.
        var nuhalf = Vector128.Create(-nu, -nu);

        var inputsNumCurrentLayer = layer.Data.InputsNum;
        var neuronsIncompleteMask = layer.Data.Neurons & 1;
        var inputsIncompleteMask = inputsNumCurrentLayer & 1;

        var output = layer.Outputs;
        var acts = layer.Data.Activities;
        var outputStart = output + layer.Data.Neurons - neuronsIncompleteMask;
        var inputStart = layer.Inputs + inputsNumCurrentLayer - inputsIncompleteMask;

        var sigma = layer.TeachData.Sigma;

        var inputStartTemp = layer.Inputs;
        var neuronWeights = layer.Data.WeightsArr;

        while (output != outputStart)
        {
            var sig = Add(LoadAlignedVector128(output), Vector128.Create(0.5));

            // Same delta as the momentum version: s(1 - s) times this layer's accumulated error,
            // then scaled by -nu.
            var mult = Multiply(sig, Multiply(Subtract(Vector128.Create(1.0), sig), LoadAlignedVector128(sigma)));
            mult = Multiply(nuhalf, mult);

            output += VectorElements;
            sigma += VectorElements;

            var tempActs = LoadAlignedVector128(acts);

            // Without momentum the scaled step goes straight into the activity.
            tempActs = Add(tempActs, mult);

            StoreAligned(acts, tempActs);

            acts += VectorElements;

            sig = Shuffle(mult, mult, 0b00000000);
            mult = Shuffle(mult, mult, 0b00000011);

            var pInputStartTemp = inputStartTemp;

            var pNeuronWeights1 = *neuronWeights++;
            var pNeuronWeights2 = *neuronWeights++;

            // Each weight gets step × input added; as the first layer, nothing is passed further
            // back.
            while (pInputStartTemp != inputStart)
            {
                var pNeuronWeights1vec = LoadAlignedVector128(pNeuronWeights1);
                var pNeuronWeights2vec = LoadAlignedVector128(pNeuronWeights2);
                var pInputsvec = LoadAlignedVector128(pInputStartTemp);

                var mult1 = Multiply(sig, pInputsvec);
                var mult2 = Multiply(mult, pInputsvec);

                var neur1 = Add(pNeuronWeights1vec, mult1);
                var neur2 = Add(pNeuronWeights2vec, mult2);

                StoreAligned(pNeuronWeights1, neur1);
                StoreAligned(pNeuronWeights2, neur2);

                pInputStartTemp += VectorElements;
                pNeuronWeights1 += VectorElements;
                pNeuronWeights2 += VectorElements;
            }

            if (inputsIncompleteMask != 0)
            {
                var pNeuronWeights1smd = LoadScalarVector128(pNeuronWeights1);
                var pNeuronWeights2smd = LoadScalarVector128(pNeuronWeights2);
                var pInputsvec = LoadScalarVector128(pInputStartTemp);

                var mult1 = MultiplyScalar(sig, pInputsvec);
                var mult2 = MultiplyScalar(mult, pInputsvec);

                var neur1 = AddScalar(pNeuronWeights1smd, mult1);
                var neur2 = AddScalar(pNeuronWeights2smd, mult2);

                StoreScalar(pNeuronWeights1, neur1);
                StoreScalar(pNeuronWeights2, neur2);
            }
        }

        // Leftover neuron for an odd count with the same scalar update.
        if (neuronsIncompleteMask != 0)
        {
            var sig = AddScalar(LoadScalarVector128(output), CreateScalar(0.5));

            var mult = MultiplyScalar(sig, MultiplyScalar(SubtractScalar(CreateScalar(1.0), sig), LoadScalarVector128(sigma)));
            mult = MultiplyScalar(nuhalf, mult);

            var tempActs = LoadScalarVector128(acts);

            tempActs = AddScalar(tempActs, mult);

            StoreScalar(acts, tempActs);

            sig = Shuffle(mult, mult, 0b00000000);

            var pInputStartTemp = inputStartTemp;

            var pNeuronWeights1 = *neuronWeights;

            while (pInputStartTemp != inputStart)
            {
                var pNeuronWeights1vec = LoadAlignedVector128(pNeuronWeights1);
                var pInputsvec = LoadAlignedVector128(pInputStartTemp);

                var mult1 = Multiply(sig, pInputsvec);

                var neur1 = Add(pNeuronWeights1vec, mult1);

                StoreAligned(pNeuronWeights1, neur1);

                pInputStartTemp += VectorElements;
                pNeuronWeights1 += VectorElements;
            }

            if (inputsIncompleteMask != 0)
            {
                var pNeuronWeights1smd = LoadScalarVector128(pNeuronWeights1);
                var pInputsvec = LoadScalarVector128(pInputStartTemp);

                var mult1 = MultiplyScalar(sig, pInputsvec);

                var neur1 = AddScalar(pNeuronWeights1smd, mult1);

                StoreScalar(pNeuronWeights1, neur1);
            }
        }
    }

    /// <summary>Performs backpropagation on internal layer of the network.</summary>
    /// <param name="layer">Layer to backpropagate.</param>
    /// <param name="nu">Training coefficient.</param>
    private static void BackpropagateInternalLayer(ref NeuroLayer<double> layer, double nu)
    {
        // Same flow as the momentum version without stored changes: errors go into PrevSigma using
        // the old weights, then step × input is added to each weight.
        var nuhalf = Vector128.Create(-nu, -nu);

        var inputsNumCurrentLayer = layer.Data.InputsNum;
        var neuronsIncompleteMask = layer.Data.Neurons & 1;
        var inputsIncompleteMask = inputsNumCurrentLayer & 1;

        var output = layer.Outputs;
        var acts = layer.Data.Activities;
        var outputStart = output + layer.Data.Neurons - neuronsIncompleteMask;
        var inputStart = layer.Inputs + inputsNumCurrentLayer - inputsIncompleteMask;

        var sigma = layer.TeachData.Sigma;

        var inputStartTemp = layer.Inputs;
        var sigmaprev = layer.TeachData.PrevSigma;
        var neuronWeights = layer.Data.WeightsArr;

        while (output != outputStart)
        {
            var sig = Add(LoadAlignedVector128(output), Vector128.Create(0.5));

            var mult = Multiply(sig, Multiply(Subtract(Vector128.Create(1.0), sig), LoadAlignedVector128(sigma)));
            // Unscaled deltas are broadcast before mult is scaled, since the error passed back
            // must not include -nu.
            var mult1 = Shuffle(mult, mult, 0b00000000);
            var mult2 = Shuffle(mult, mult, 0b00000011);

            mult = Multiply(nuhalf, mult);

            output += VectorElements;
            sigma += VectorElements;

            var tempActs = LoadAlignedVector128(acts);

            tempActs = Add(tempActs, mult);

            StoreAligned(acts, tempActs);

            acts += VectorElements;

            sig = Shuffle(mult, mult, 0b00000000);
            mult = Shuffle(mult, mult, 0b00000011);

            var pInputStartTemp = inputStartTemp;
            var pSigmaPrev = sigmaprev;

            var pNeuronWeights1 = *neuronWeights++;
            var pNeuronWeights2 = *neuronWeights++;

            while (pInputStartTemp != inputStart)
            {
                var pNeuronWeights1vec = LoadAlignedVector128(pNeuronWeights1);
                var pNeuronWeights2vec = LoadAlignedVector128(pNeuronWeights2);
                var pInputsvec = LoadAlignedVector128(pInputStartTemp);
                var pSigmaPrevvec = LoadAlignedVector128(pSigmaPrev);

                // Error for the previous layer from the weights before this update.
                var res = Add(pSigmaPrevvec, Multiply(mult1, pNeuronWeights1vec));
                res = Add(res, Multiply(mult2, pNeuronWeights2vec));
                StoreAligned(pSigmaPrev, res);

                var mult1smd = Multiply(sig, pInputsvec);
                var mult2smd = Multiply(mult, pInputsvec);

                var neur1 = Add(pNeuronWeights1vec, mult1smd);
                var neur2 = Add(pNeuronWeights2vec, mult2smd);

                StoreAligned(pNeuronWeights1, neur1);
                StoreAligned(pNeuronWeights2, neur2);

                pInputStartTemp += VectorElements;
                pNeuronWeights1 += VectorElements;
                pNeuronWeights2 += VectorElements;
                pSigmaPrev += VectorElements;
            }

            if (inputsIncompleteMask != 0)
            {
                var pNeuronWeights1smd = LoadScalarVector128(pNeuronWeights1);
                var pNeuronWeights2smd = LoadScalarVector128(pNeuronWeights2);
                var pInputsvec = LoadScalarVector128(pInputStartTemp);
                var pSigmaPrevvec = LoadScalarVector128(pSigmaPrev);

                var res = AddScalar(pSigmaPrevvec, MultiplyScalar(mult1, pNeuronWeights1smd));
                res = AddScalar(res, MultiplyScalar(mult2, pNeuronWeights2smd));
                StoreScalar(pSigmaPrev, res);

                var mult1smd = MultiplyScalar(sig, pInputsvec);
                var mult2smd = MultiplyScalar(mult, pInputsvec);

                var neur1 = AddScalar(pNeuronWeights1smd, mult1smd);
                var neur2 = AddScalar(pNeuronWeights2smd, mult2smd);

                StoreScalar(pNeuronWeights1, neur1);
                StoreScalar(pNeuronWeights2, neur2);
            }
        }

        if (neuronsIncompleteMask != 0)
        {
            // Leftover neuron for an odd count: single-neuron error pass and update in scalar
            // form.
            var sig = AddScalar(LoadScalarVector128(output), CreateScalar(0.5));

            var mult = MultiplyScalar(sig, MultiplyScalar(SubtractScalar(CreateScalar(1.0), sig), LoadScalarVector128(sigma)));
            var mult1 = Shuffle(mult, mult, 0b00000000);

            mult = MultiplyScalar(nuhalf, mult);

            var tempActs = LoadScalarVector128(acts);

            tempActs = AddScalar(tempActs, mult);

            StoreScalar(acts, tempActs);

            sig = Shuffle(mult, mult, 0b00000000);

            var pInputStartTemp = inputStartTemp;
            var pSigmaPrev = sigmaprev;

            var pNeuronWeights1 = *neuronWeights;

            while (pInputStartTemp != inputStart)
            {
                var pNeuronWeights1vec = LoadAlignedVector128(pNeuronWeights1);
                var pInputsvec = LoadAlignedVector128(pInputStartTemp);
                var pSigmaPrevvec = LoadAlignedVector128(pSigmaPrev);

                var mult1smd = Multiply(mult1, pNeuronWeights1vec);
                var res = Add(pSigmaPrevvec, mult1smd);
                StoreAligned(pSigmaPrev, res);

                mult1smd = Multiply(sig, pInputsvec);

                var neur1 = Add(pNeuronWeights1vec, mult1smd);

                StoreAligned(pNeuronWeights1, neur1);

                pInputStartTemp += VectorElements;
                pNeuronWeights1 += VectorElements;
                pSigmaPrev += VectorElements;
            }

            if (inputsIncompleteMask != 0)
            {
                var pNeuronWeights1smd = LoadScalarVector128(pNeuronWeights1);
                var pInputsvec = LoadScalarVector128(pInputStartTemp);
                var pSigmaPrevvec = LoadScalarVector128(pSigmaPrev);

                var mult1smd = MultiplyScalar(mult1, pNeuronWeights1smd);
                var res = AddScalar(pSigmaPrevvec, mult1smd);
                StoreScalar(pSigmaPrev, res);

                mult1smd = MultiplyScalar(sig, pInputsvec);

                var neur1 = AddScalar(pNeuronWeights1smd, mult1smd);

                StoreScalar(pNeuronWeights1, neur1);
            }
        }
    }

    /// <summary>Performs backpropagation on last layer of the network.</summary>
    /// <param name="layer">Layer to backpropagate.</param>
    /// <param name="output">Pointer to the expected output data.</param>
    /// <param name="nu">Training coefficient.</param>
    private static void BackpropagateLastLayer(ref NeuroLayer<double> layer, double* output, double nu)
    {
        // Create with one argument puts -nu in both lanes, the same value the other versions build
        // with two arguments.
        var nuhalf = Vector128.Create(-nu);

        var inputsNumCurrentLayer = layer.Data.InputsNum;
        var neuronsIncompleteMask = layer.Data.Neurons & 1;
        var inputsIncompleteMask = inputsNumCurrentLayer & 1;

        var acts = layer.Data.Activities;
        var outputStart = layer.Outputs + layer.Data.Neurons - neuronsIncompleteMask;
        var inputStart = layer.Inputs + inputsNumCurrentLayer - inputsIncompleteMask;

        var inputStartTemp = layer.Inputs;
        var sigmaprev = layer.TeachData.PrevSigma;
        var neuronWeights = layer.Data.WeightsArr;

        var outputs = layer.Outputs;

        while (outputs != outputStart)
        {
            var outputsLoaded = LoadAlignedVector128(outputs);
            var sig = Add(outputsLoaded, Vector128.Create(0.5));

            // Delta from the shifted output minus the expected value, loaded unaligned, as in the
            // momentum version.
            var mult = Multiply(sig, Multiply(Subtract(Vector128.Create(1.0), sig), Subtract(outputsLoaded, LoadVector128(output))));
            var mult1 = Shuffle(mult, mult, 0b00000000);
            var mult2 = Shuffle(mult, mult, 0b00000011);

            mult = Multiply(nuhalf, mult);

            outputs += VectorElements;
            output += VectorElements;

            // Without momentum the step is added straight to the activities.
            var tempActs = LoadAlignedVector128(acts);

            tempActs = Add(tempActs, mult);

            StoreAligned(acts, tempActs);

            acts += VectorElements;

            sig = Shuffle(mult, mult, 0b00000000);
            mult = Shuffle(mult, mult, 0b00000011);

            var pInputStartTemp = inputStartTemp;
            var pSigmaPrev = sigmaprev;

            var pNeuronWeights1 = *neuronWeights++;
            var pNeuronWeights2 = *neuronWeights++;

            while (pInputStartTemp != inputStart)
            {
                var pNeuronWeights1vec = LoadAlignedVector128(pNeuronWeights1);
                var pNeuronWeights2vec = LoadAlignedVector128(pNeuronWeights2);
                var pInputsvec = LoadAlignedVector128(pInputStartTemp);
                var pSigmaPrevvec = LoadAlignedVector128(pSigmaPrev);

                // Both neurons' deltas times their old weights are added into the previous layer's
                // error.
                var res = Add(pSigmaPrevvec, Multiply(mult1, pNeuronWeights1vec));
                res = Add(res, Multiply(mult2, pNeuronWeights2vec));
                StoreAligned(pSigmaPrev, res);

                var mult1smd = Multiply(sig, pInputsvec);
                var mult2smd = Multiply(mult, pInputsvec);

                var neur1 = Add(pNeuronWeights1vec, mult1smd);
                var neur2 = Add(pNeuronWeights2vec, mult2smd);

                StoreAligned(pNeuronWeights1, neur1);
                StoreAligned(pNeuronWeights2, neur2);

                pInputStartTemp += VectorElements;
                pNeuronWeights1 += VectorElements;
                pNeuronWeights2 += VectorElements;
                pSigmaPrev += VectorElements;
            }

            if (inputsIncompleteMask != 0)
            {
                var pNeuronWeights1smd = LoadScalarVector128(pNeuronWeights1);
                var pNeuronWeights2smd = LoadScalarVector128(pNeuronWeights2);
                var pInputsvec = LoadScalarVector128(pInputStartTemp);
                var pSigmaPrevvec = LoadScalarVector128(pSigmaPrev);

                var res = AddScalar(pSigmaPrevvec, MultiplyScalar(mult1, pNeuronWeights1smd));
                res = AddScalar(res, MultiplyScalar(mult2, pNeuronWeights2smd));
                StoreScalar(pSigmaPrev, res);

                var mult1smd = MultiplyScalar(sig, pInputsvec);
                var mult2smd = MultiplyScalar(mult, pInputsvec);

                var neur1 = AddScalar(pNeuronWeights1smd, mult1smd);
                var neur2 = AddScalar(pNeuronWeights2smd, mult2smd);

                StoreScalar(pNeuronWeights1, neur1);
                StoreScalar(pNeuronWeights2, neur2);
            }
        }

        if (neuronsIncompleteMask != 0)
        {
            // Scalar load of the leftover output; the expected value is also read as a single
            // double.
            var outputsLoaded = LoadScalarVector128(outputs);
            var sig = AddScalar(outputsLoaded, CreateScalar(0.5));

            var mult = MultiplyScalar(sig, MultiplyScalar(SubtractScalar(CreateScalar(1.0), sig), SubtractScalar(outputsLoaded, LoadScalarVector128(output))));
            var mult1 = Shuffle(mult, mult, 0b00000000);

            mult = MultiplyScalar(nuhalf, mult);

            var tempActs = LoadScalarVector128(acts);

            tempActs = AddScalar(tempActs, mult);

            StoreScalar(acts, tempActs);

            sig = Shuffle(mult, mult, 0b00000000);

            var pInputStartTemp = inputStartTemp;
            var pSigmaPrev = sigmaprev;

            var pNeuronWeights1 = *neuronWeights;

            while (pInputStartTemp != inputStart)
            {
                var pNeuronWeights1vec = LoadAlignedVector128(pNeuronWeights1);
                var pInputsvec = LoadAlignedVector128(pInputStartTemp);
                var pSigmaPrevvec = LoadAlignedVector128(pSigmaPrev);

                var mult1smd = Multiply(mult1, pNeuronWeights1vec);
                var res = Add(pSigmaPrevvec, mult1smd);
                StoreAligned(pSigmaPrev, res);

                mult1smd = Multiply(sig, pInputsvec);

                var neur1 = Add(pNeuronWeights1vec, mult1smd);

                StoreAligned(pNeuronWeights1, neur1);

                pInputStartTemp += VectorElements;
                pNeuronWeights1 += VectorElements;
                pSigmaPrev += VectorElements;
            }

            if (inputsIncompleteMask != 0)
            {
                var pNeuronWeights1smd = LoadScalarVector128(pNeuronWeights1);
                var pInputsvec = LoadScalarVector128(pInputStartTemp);
                var pSigmaPrevvec = LoadScalarVector128(pSigmaPrev);

                var mult1smd = MultiplyScalar(mult1, pNeuronWeights1smd);
                var res = AddScalar(pSigmaPrevvec, mult1smd);
                StoreScalar(pSigmaPrev, res);

                mult1smd = MultiplyScalar(sig, pInputsvec);

                var neur1 = AddScalar(pNeuronWeights1smd, mult1smd);

                StoreScalar(pNeuronWeights1, neur1);
            }
        }
    }

    /// <summary>Performs fast check whether positions of maximum values differ in the specified arrays.</summary>
    /// <param name="output">First input array.</param>
    /// <param name="correct">Second input array.</param>
    /// <param name="length">Length of both input arrays.</param>
    /// <returns>true if maximums of the input arrays are at different positions; othervise, false.</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static bool MaxOutputsDiffer(double* output, double* correct, int length)
    {
        // Both arrays are scanned in one loop; strict > keeps the first index among equal maxima,
        // and a length of 1 gives false.
        var maxOut = *output;
        var maxCorr = *correct;

        var maxIndexOut = 0;
        var maxIndexCorr = 0;

        for (var i = 1; i < length; i++)
        {
            var currOut = output[i];

            if (currOut > maxOut)
            {
                maxOut = currOut;
                maxIndexOut = i;
            }

            currOut = correct[i];

            if (currOut > maxCorr)
            {
                maxCorr = currOut;
                maxIndexCorr = i;
            }
        }

        // Example: output (0.1, 0.4, 0.4) peaks at index 1 and correct (0, 0, 1) at index 2, so
        // the result is true.
        return maxIndexOut != maxIndexCorr;
    }

    /// <summary>Performs learning algorithm for one step with minimization of learning error.</summary>
    /// <param name="input">Inputs for the neuron network to learn.</param>
    /// <param name="output">Expected outputs of the neuron network that are used in learning.</param>
    /// <param name="maxDelta">Desired delta, that serves as criteria of breaking the learning procedure.</param>
    /// <param name="nu">Learning coefficient #1.</param>
    /// <param name="mu">Learning coefficient #2.</param>
    /// <returns>Delta value of current learning cycle.</returns>
    private protected override double LearnCycleCore(double* input, double* output, double maxDelta, double nu, double mu)
    {
        double learnErrorDelta;

        // _outputPtr is aligned, so the last layer keeps writing into the internal slot and
        // outputCopyRequired comes back false; the results stay in place for the error and the
        // backward pass.
        SetupInputAndOutput(input, _outputPtr, out var outputCopyRequired);

        // Every layer, the last included, goes through ProcessInternalLayer, so all outputs are
        // stored shifted by -0.5, the form the backward passes undo by adding 0.5.
        for (var layerIndex = 0; layerIndex < _layers.Length; layerIndex++)
        {
            ProcessInternalLayer(ref _layers[layerIndex]);
        }

        // The expected outputs come from the caller and may be unaligned, so their alignment
        // selects the error routine; the network outputs are aligned either way. The error
        // compares the shifted outputs with the expected values.
        learnErrorDelta = !Utility.IsAligned(output, RequiredDataAlignment) ? ComputeMSE_unaligned(_layers[_layers.Length - 1].Outputs, output, _layers[_layers.Length - 1].Data.Neurons) :
            ComputeMSE(_layers[_layers.Length - 1].Outputs, output, _layers[_layers.Length - 1].Data.Neurons);

        // Backpropagation runs only when the summed squared error exceeds maxDelta; otherwise
        // weights stay unchanged and the error is just returned.
        if (learnErrorDelta > maxDelta)
        {
            // Training buffers are allocated on first need, and the error buffer is zeroed because
            // every backward pass adds into it.
            AllocateTeachMemory();
            _sigmadata.Clear();

            // A zero mu selects the versions that skip the stored changes entirely.
            if (mu != 0)
            {
                // Order matters: last layer first, internal layers from back to front, then layer
                // 0, since each pass fills the Sigma that the layer before it reads. With one
                // layer only this last-layer pass runs.
                BackpropagateLastLayer(ref _layers[_layers.Length - 1], output, nu, mu);

                for (var layerIndex = _layers.Length - 2; layerIndex >= 1; layerIndex--)
                {
                    BackpropagateInternalLayer(ref _layers[layerIndex], nu, mu);
                }

                if (_layers.Length > 1)
                    BackpropagateFirstLayer(ref _layers[0], nu, mu);
            }
            else
            {
                BackpropagateLastLayer(ref _layers[_layers.Length - 1], output, nu);

                for (var layerIndex = _layers.Length - 2; layerIndex >= 1; layerIndex--)
                {
                    BackpropagateInternalLayer(ref _layers[layerIndex], nu);
                }

                if (_layers.Length > 1)
                    BackpropagateFirstLayer(ref _layers[0], nu);
            }
        }

        return learnErrorDelta;
    }

    /// <summary>Performs learning algorithm for one step without minimization of learning error.</summary>
    /// <param name="input">Inputs for the neuron network to learn.</param>
    /// <param name="output">Expected outputs of the neuron network that are used in learning.</param>
    /// <param name="nu">Learning coefficient #1.</param>
    /// <param name="mu">Learning coefficient #2.</param>
    /// <returns>Delta value of current learning cycle.</returns>
    private protected override double LearnCycleSimplifiedCore(double* input, double* output, double nu, double mu)
    {
        double learnErrorDelta;

        // Same forward pass and error measure as LearnCycleCore.
        SetupInputAndOutput(input, _outputPtr, out var outputCopyRequired);

        for (var layerIndex = 0; layerIndex < _layers.Length; layerIndex++)
        {
            ProcessInternalLayer(ref _layers[layerIndex]);
        }

        learnErrorDelta = !Utility.IsAligned(output, RequiredDataAlignment) ? ComputeMSE_unaligned(_layers[_layers.Length - 1].Outputs, output, _layers[_layers.Length - 1].Data.Neurons) :
            ComputeMSE(_layers[_layers.Length - 1].Outputs, output, _layers[_layers.Length - 1].Data.Neurons);

        // The trigger here is the position of the largest value: weights change only when the
        // network's largest output and the largest expected value sit at different indexes. The
        // error is still returned but plays no part in the decision.
        if (MaxOutputsDiffer(_layers[_layers.Length - 1].Outputs, output, _layers[_layers.Length - 1].Data.Neurons))
        {
            AllocateTeachMemory();
            _sigmadata.Clear();

            // Same backward order and mu switch as LearnCycleCore.
            if (mu != 0)
            {
                BackpropagateLastLayer(ref _layers[_layers.Length - 1], output, nu, mu);

                for (var layerIndex = _layers.Length - 2; layerIndex >= 1; layerIndex--)
                {
                    BackpropagateInternalLayer(ref _layers[layerIndex], nu, mu);
                }

                if (_layers.Length > 1)
                    BackpropagateFirstLayer(ref _layers[0], nu, mu);
            }
            else
            {
                BackpropagateLastLayer(ref _layers[_layers.Length - 1], output, nu);

                for (var layerIndex = _layers.Length - 2; layerIndex >= 1; layerIndex--)
                {
                    BackpropagateInternalLayer(ref _layers[layerIndex], nu);
                }

                if (_layers.Length > 1)
                    BackpropagateFirstLayer(ref _layers[0], nu);
            }
        }

        return learnErrorDelta;
    }

    /// <summary>Disposes unmanaged data or disposes all managed data, including unmanaged.</summary>
    /// <param name="disposing">Specified whether to dispose all managed data, or just unmanaged.</param>
    protected override void Dispose(bool disposing)
    {
        // The main block is freed unconditionally; the training buffers only when
        // AllocateTeachMemory finished.
        _memory.Dispose();

        if (_teachMemoryAllocated)
        {
            _sigmadata.Dispose();
            _weightsdelta.Dispose();
            _activitiesdelta.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Factory which instantiates objects of type <see cref="NeuroNetSSE2_double"/>.
    /// </summary>
    private sealed class FactoryImpl : INeuroNetFactory<double>
    {
        /// <inheritdoc/>
        public int RequiredDataAlignment => NeuroNetSSE2_double.RequiredDataAlignment;

        /// <inheritdoc/>
        public bool IsSupported => Sse2.IsSupported;

        /// <inheritdoc/>
        public INeuroNet<double> Create(NeuroData<double> data)
        {
            // The checks run in order: data present, not disposed, alignment a multiple of 16 so
            // the aligned loads on weights and activities are valid, and SSE2 available.
            Verify.Argument.IsNotNull(data, nameof(data));
            Verify.Argument.IsFalse(data.IsDisposed, nameof(data), "Specified data is disposed.");
            Verify.Argument.IsTrue(data.DataAlignment % RequiredDataAlignment == 0, nameof(data), "Data is not aligned properly.");
            // Unlike the constructor, Create refuses to build the network when SSE2 is
            // unavailable.
            Verify.State.IsTrue(IsSupported, "SSE2 support is required.");

            // The network is built from data.Layers.
            return new NeuroNetSSE2_double(data.Layers);
        }
    }
}
