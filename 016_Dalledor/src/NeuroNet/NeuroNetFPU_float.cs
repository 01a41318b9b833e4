/*
 * Runs a fully connected feed-forward neural network on float data through raw pointers, and
 * trains it by backpropagation with optional momentum. The constructor lays all layer outputs out
 * in one aligned block, so each layer reads the previous layer's outputs in place.
 * SetupInputAndOutput then points the first layer at the caller's input and the last layer at a
 * chosen output buffer. The two learn-cycle methods run a forward pass into a private scratch
 * output and measure the error against the target. When their trigger fires, they allocate the
 * training buffers once and walk the layers from last to first. Each backpropagation step adds its
 * error terms into a shared sigma buffer that the step for the layer before it then reads.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;

namespace Dalledor.NeuroNet;

#nullable enable

internal sealed class NeuroNetFPU_float : NeuroNetBase<float>
{
    /// <summary>
    /// One block for all layer output values, laid out by the constructor; the last layer's slot is
    /// replaced by SetupInputAndOutput.
    /// </summary>
    private readonly AlignedMemory m_Memory;
    /// <summary>
    /// Scratch buffer for the forward pass during training, so the target array passed as output is
    /// never overwritten; allocated on the first learn cycle and sized OutputsCount.
    /// </summary>
    private AlignedMemory m_OutputMemory;

    // выделяется по требованию
    private AlignedMemory m_SigmaData;
    /// <summary>
    /// Per-weight and per-bias deltas from the last momentum step, read back as mu times the
    /// previous delta.
    /// </summary>
    private AlignedMemory m_WeightsDelta;
    private AlignedMemory m_ActivitiesDelta;
    /// <summary>
    /// Set only after all three training buffers are laid out; it guards Dispose and makes
    /// AllocateTeachMemory do its work once.
    /// </summary>
    private bool m_TeachMemoryAllocated;

    /// <summary>
    /// Sums the neuron counts, then chains pointers: layer n's Inputs start where layer n-1's
    /// Outputs start, and its Outputs begin InputsNum floats later. The layout relies on each
    /// layer's InputsNum equalling the previous layer's Neurons. Example: layers of 3, 4 and 2
    /// neurons with inputs 5, 3 and 4 give 9 floats; layer 0 writes at 0, layer 1 reads 0..2 and
    /// writes at 3, and layer 2 reads 3..6 and writes at 7.
    /// </summary>
    public unsafe NeuroNetFPU_float(NeuroLayerData<float>[] layers) : base(layers)
    {
        int alignedSizeTotal = 0;
        for (int n = 0; n < layers.Length; n++)
            alignedSizeTotal += layers[n].Neurons;
        m_Memory = AlignedMemory.Allocate(alignedSizeTotal * sizeof(float), sizeof(float));

        float* pData = (float*)m_Memory.Pointer;
        _layers[0].Outputs = pData;
        for (int n = 1; n < _layers.Length; n++)
        {
            _layers[n].Inputs = pData;
            pData += _layers[n].Data.InputsNum;
            _layers[n].Outputs = pData;
        }
    }

    protected override void Dispose(bool disposing)
    {
        m_Memory.Dispose();
        m_OutputMemory.Dispose();
        if (m_TeachMemoryAllocated)
        {
            m_SigmaData.Dispose();
            m_WeightsDelta.Dispose();
            m_ActivitiesDelta.Dispose();
        }
        base.Dispose(disposing);
    }

    unsafe void AllocateTeachMemory()
    {
        if (m_TeachMemoryAllocated)
            return;

        try
        {
            // Sigma needs one slot per layer input; the weight and bias delta totals count layer
            // 0's share a second time on top of the sum over all layers.
            int alignedSigmaSizeTotal = 0, alignedDWSizeTotal = _layers[0].Data.Neurons * _layers[0].Data.InputsNum, alignedDASizeTotal = _layers[0].Data.Neurons;
            for (int i = 0; i < _layers.Length; i++)
            {
                alignedDASizeTotal += _layers[i].Data.Neurons;
                alignedSigmaSizeTotal += _layers[i].Data.InputsNum;
                alignedDWSizeTotal += _layers[i].Data.Neurons * _layers[i].Data.InputsNum;
            }
            m_SigmaData = AlignedMemory.Allocate(alignedSigmaSizeTotal * sizeof(float), sizeof(float));
            m_WeightsDelta = AlignedMemory.Allocate(alignedDWSizeTotal * sizeof(float), sizeof(float));
            m_ActivitiesDelta = AlignedMemory.Allocate(alignedDASizeTotal * sizeof(float), sizeof(float));

            float* pSigmaData = (float*)m_SigmaData.Pointer;
            float* pWeightsDelta = (float*)m_WeightsDelta.Pointer;
            float* pActivitiesDelta = (float*)m_ActivitiesDelta.Pointer;

            // Training buffers are handed out from the last layer backwards, so the delta arrays
            // follow backpropagation order.
            _layers[^1].TeachData.WeightsDelta = pWeightsDelta;
            _layers[^1].TeachData.ActivitiesDelta = pActivitiesDelta;

            // The last layer accumulates the error for its inputs at the start of the sigma block.
            _layers[^1].TeachData.PrevSigma = pSigmaData;

            pWeightsDelta += _layers[^1].Data.Neurons * _layers[^1].Data.InputsNum;
            pActivitiesDelta += _layers[^1].Data.Neurons;
            for (int n = _layers.Length - 2; n >= 0; n--)
            {
                // A layer's Sigma is exactly where the layer after it wrote its PrevSigma, so
                // errors flow backwards through shared memory; PrevSigma then moves past this
                // layer's Neurons slots for the layer before it.
                _layers[n].TeachData.Sigma = pSigmaData;
                _layers[n].TeachData.WeightsDelta = pWeightsDelta;
                _layers[n].TeachData.ActivitiesDelta = pActivitiesDelta;

                pSigmaData += _layers[n].Data.Neurons;
                pActivitiesDelta += _layers[n].Data.Neurons;
                pWeightsDelta += _layers[n].Data.Neurons * _layers[n].Data.InputsNum;

                _layers[n].TeachData.PrevSigma = pSigmaData;
            }
        }
        catch
        {
            // If any allocation fails, the buffers are released and the flag stays false, so a
            // later call tries again.
            m_SigmaData.Dispose();
            m_WeightsDelta.Dispose();
            m_ActivitiesDelta.Dispose();
            throw;
        }

        m_TeachMemoryAllocated = true;
    }

    /// <summary>
    /// Logistic sigmoid shifted down by 0.5, giving outputs in (-0.5, 0.5); an input of 0 maps to
    /// 0.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static float Activate(float val) => 1f / (1f + MathF.Exp(-val)) - .5f;

    /// <summary>
    /// Unshifted logistic sigmoid with outputs in (0, 1).
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static float ActivateFinal(float val) => 1f / (1f + MathF.Exp(-val));

    /// <summary>
    /// Takes an Activate output y, not the raw sum: undoing the shift gives s = y + 0.5 and the
    /// sigmoid slope s(1 - s). Example: y = 0 gives 0.5 * 0.5 = 0.25.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static float Derivative(float val) => (val + .5f) * (1f - (val + .5f));

    /// <summary>
    /// Points layer 0 at the caller's input and the last layer straight at the given output, so
    /// results land in place and no copy is needed.
    /// </summary>
    private protected unsafe override void SetupInputAndOutput(float* input, float* output, out bool outputCopyRequired)
    {
        _layers[0].Inputs = input;
        _layers[^1].Outputs = output;
        outputCopyRequired = false;
    }

    /// <summary>
    /// This implementation always reports outputCopyRequired as false, and copying is not
    /// supported.
    /// </summary>
    private protected unsafe override void CopyOutput(float* output)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Each neuron starts from its bias in Activities, adds the dot product of the inputs with its
    /// own weight row from WeightsArr, and applies Activate. Example: bias 0.1, inputs 1 and 2, and
    /// weights 0.5 and -0.25 give 0.1, and Activate(0.1) is about 0.025.
    /// </summary>
    private protected unsafe override void ProcessInternalLayer(ref NeuroLayer<float> layer)
    {
        float* pInput = layer.Inputs;
        float* pOutput = layer.Outputs;
        float* pActivity = layer.Data.Activities;
        float* pEndOutput = pOutput + layer.Data.Neurons;
        float* pEndInput = pInput + layer.Data.InputsNum;
        float** pWeights = layer.Data.WeightsArr;

        while (pOutput != pEndOutput)
        {
            float result = *pActivity++;
            float* v = pInput;
            float* w = *pWeights++;

            while (v != pEndInput)
                result += *v++ * *w++;
            *pOutput++ = Activate(result);
        }
    }

    /// <summary>
    /// Same weighted sum as ProcessInternalLayer, but with ActivateFinal, so outputs fall in (0,
    /// 1).
    /// </summary>
    private protected unsafe override void ProcessFinalLayer(ref NeuroLayer<float> layer)
    {
        float* pInput = layer.Inputs;
        float* pOutput = layer.Outputs;
        float* pActivity = layer.Data.Activities;
        float* pEndOutput = pOutput + layer.Data.Neurons;
        float* pEndInput = pInput + layer.Data.InputsNum;
        float** pWeights = layer.Data.WeightsArr;

        while (pOutput != pEndOutput)
        {
            float result = *pActivity++;
            float* v = pInput;
            float* w = *pWeights++;

            while (v != pEndInput)
                result += *v++ * *w++;
            *pOutput++ = ActivateFinal(result);
        }
    }

    /// <summary>
    /// Returns the summed squared error of this sample and trains only when that error exceeds
    /// maxDelta. The forward pass uses ProcessInternalLayer for every layer, including the last,
    /// which matches the shifted form Derivative expects during backpropagation.
    /// </summary>
    private protected unsafe override float LearnCycleCore(float* input, float* output, float maxDelta, float nu, float mu)
    {
        // Here output holds the targets, so the forward pass writes into a scratch buffer instead.
        if (default == (IntPtr)m_OutputMemory.Pointer)
            m_OutputMemory = AlignedMemory.Allocate(sizeof(float) * OutputsCount, sizeof(float));

        SetupInputAndOutput(input, (float*)m_OutputMemory.Pointer, out _);

        // прямое распространение
        for (int layerNum = 0; layerNum < _layers.Length; layerNum++)
        {
            // обработка слоя
            ProcessInternalLayer(ref _layers[layerNum]);
        }

        float mse = ComputeMSE(_layers[^1].Outputs, output, _layers[^1].Data.Neurons);
        if (mse > maxDelta)
        {
            AllocateTeachMemory();
            // Backpropagation adds into sigma with +=, so the buffer must start at zero every
            // cycle.
            m_SigmaData.Clear();

            // A nonzero mu selects the momentum overloads, which also store each delta; with mu
            // zero, the plain overloads skip the delta buffers.
            if (mu != 0)
            {
                BackpropagateLastLayer(ref _layers[^1], output, nu, mu);

                for (int layerNum = _layers.Length - 2; layerNum >= 1; layerNum--)
                    BackpropagateInternalLayer(ref _layers[layerNum], nu, mu);

                // With a single layer, layer 0 is the last layer and was already updated above, so
                // the first-layer step is skipped.
                if (_layers.Length > 1)
                    BackpropagateFirstLayer(ref _layers[0], nu, mu);
            }
            else
            {
                BackpropagateLastLayer(ref _layers[^1], output, nu);

                for (int layerNum = _layers.Length - 2; layerNum >= 1; layerNum--)
                    BackpropagateInternalLayer(ref _layers[layerNum], nu);

                if (_layers.Length > 1)
                    BackpropagateFirstLayer(ref _layers[0], nu);
            }
        }
        return mse;
    }

    /// <summary>
    /// Compares the index of the largest value in each array; ties keep the earliest index, and
    /// length must be at least 1. Example: output 0.2, 0.7, 0.1 against target 0, 0, 1 gives index
    /// 1 versus 2, so the result is true.
    /// </summary>
    static unsafe bool MaxOutputsDiffer(float* output, float* correct, int length)
    {
        float outMax = *output, correctMax = *correct;
        int outMaxIndex = 0, correctIndex = 0;
        for (int i = 1; i != length; i++)
        {
            float val = output[i];
            if (val > outMax)
            {
                outMax = val;
                outMaxIndex = i;
            }
            val = correct[i];
            if (val > correctMax)
            {
                correctMax = val;
                correctIndex = i;
            }
        }
        return outMaxIndex != correctIndex;
    }

    /// <summary>
    /// Same forward pass and training as LearnCycleCore, but it trains whenever the strongest
    /// output is in the wrong position, whatever the error size; the returned error is only
    /// reported.
    /// </summary>
    private protected unsafe override float LearnCycleSimplifiedCore(float* input, float* output, float nu, float mu)
    {
        if (default == (IntPtr)m_OutputMemory.Pointer)
            m_OutputMemory = AlignedMemory.Allocate(sizeof(float) * OutputsCount, sizeof(float));

        SetupInputAndOutput(input, (float*)m_OutputMemory.Pointer, out _);

        // прямое распространение
        for (int layerNum = 0; layerNum < _layers.Length; layerNum++)
        {
            // обработка слоя
            ProcessInternalLayer(ref _layers[layerNum]);
        }

        float mse = ComputeMSE(_layers[^1].Outputs, output, _layers[^1].Data.Neurons);

        if (MaxOutputsDiffer(_layers[^1].Outputs, output, _layers[^1].Data.Neurons))
        {
            AllocateTeachMemory();
            m_SigmaData.Clear();

            if (mu != 0)
            {
                BackpropagateLastLayer(ref _layers[^1], output, nu, mu);

                for (int layerNum = _layers.Length - 2; layerNum >= 1; layerNum--)
                    BackpropagateInternalLayer(ref _layers[layerNum], nu, mu);

                if (_layers.Length > 1)
                    BackpropagateFirstLayer(ref _layers[0], nu, mu);
            }
            else
            {
                BackpropagateLastLayer(ref _layers[^1], output, nu);

                for (int layerNum = _layers.Length - 2; layerNum >= 1; layerNum--)
                    BackpropagateInternalLayer(ref _layers[layerNum], nu);

                if (_layers.Length > 1)
                    BackpropagateFirstLayer(ref _layers[0], nu);
            }
        }
        return mse;
    }

    /// <summary>
    /// Sum of squared differences, not divided by size. Example: targets 1 and 0 with outputs 0.8
    /// and 0.1 give 0.04 + 0.01 = 0.05.
    /// </summary>
    private static unsafe float ComputeMSE(float* realoutput, float* correct, int size)
    {
        float* pEnd = realoutput + size;
        float diff, mse = 0;

        while (realoutput != pEnd)
        {
            diff = *correct++ - *realoutput++;
            mse += diff * diff;
        }
        return mse;
    }

    /// <summary>
    /// Momentum step for layer 0, whose error comes from Sigma as filled by layer 1. Each weight
    /// moves by -nu times slope times error times its input, plus mu times the previous delta,
    /// which is read before being overwritten. Nothing is passed further back, since no layer feeds
    /// this one.
    /// </summary>
    private static unsafe void BackpropagateFirstLayer(ref NeuroLayer<float> layer, float nu, float mu)
    {
        float* pOutput = layer.Outputs;
        float* pActivity = layer.Data.Activities;
        float* pEndOutput = pOutput + layer.Data.Neurons;
        float* pEndInput = layer.Inputs + layer.Data.InputsNum;
        float* pSigma = layer.TeachData.Sigma;
        float* pWeightsDelta = layer.TeachData.WeightsDelta;
        float* pActivitiesDelta = layer.TeachData.ActivitiesDelta;
        float* pEndInputX = layer.Inputs;
        float** pWeights = layer.Data.WeightsArr;

        while (pOutput != pEndOutput)
        {
            float sigma = (-nu) * Derivative(*pOutput) * (*pSigma++);
            pOutput++;

            float* x = pEndInputX;
            float* w = *pWeights++;
            while (x != pEndInput)
            {
                float weightsDelta = sigma * *x++ + mu * *pWeightsDelta;
                *pWeightsDelta++ = weightsDelta;
                *w++ += weightsDelta;
            }

            float actDelta = sigma + mu * *pActivitiesDelta;
            *pActivitiesDelta++ = actDelta;
            *pActivity++ += actDelta;
        }
    }

    /// <summary>
    /// derivative is the error gradient at this neuron, and sigma scales it by the -nu step size.
    /// Each weight is saved before its update, so the error sent to the previous layer through
    /// PrevSigma uses the weights of the forward pass.
    /// </summary>
    private static unsafe void BackpropagateInternalLayer(ref NeuroLayer<float> layer, float nu, float mu)
    {
        float* pOutput = layer.Outputs;
        float* pActivity = layer.Data.Activities;
        float* pEndOutput = pOutput + layer.Data.Neurons;
        float* pEndInput = layer.Inputs + layer.Data.InputsNum;
        float* pSigma = layer.TeachData.Sigma;
        float* pWeightsDelta = layer.TeachData.WeightsDelta;
        float* pActivitiesDelta = layer.TeachData.ActivitiesDelta;
        float* pEndInputX = layer.Inputs;
        float* pPrevSigma = layer.TeachData.PrevSigma;
        float** pWeights = layer.Data.WeightsArr;

        while (pOutput != pEndOutput)
        {
            float derivative = Derivative(*pOutput) * *pSigma++;
            pOutput++;
            float sigma = -nu * derivative;

            float* x = pEndInputX;
            float* v = pPrevSigma;
            float* w = *pWeights++;
            float weight;
            while (x != pEndInput)
            {
                // Read before the update below, so the error sent back uses the old weight.
                weight = *w;
                float weightsDelta = sigma * *x++ + mu * *pWeightsDelta;
                *w++ += weightsDelta;
                *pWeightsDelta++ = weightsDelta;

                *v++ += derivative * weight;
            }

            float actDelta = sigma + mu * *pActivitiesDelta;
            *pActivitiesDelta++ = actDelta;
            *pActivity++ += actDelta;
        }
    }

    /// <summary>
    /// Each output's error is its value minus the target; otherwise the update and the backward
    /// accumulation match BackpropagateInternalLayer.
    /// </summary>
    private static unsafe void BackpropagateLastLayer(ref NeuroLayer<float> layer, float* output, float nu, float mu)
    {
        float* pOutput = layer.Outputs;
        float* pActivity = layer.Data.Activities;
        float* pEndOutput = pOutput + layer.Data.Neurons;
        float* pEndInput = layer.Inputs + layer.Data.InputsNum;
        float* pWeightsDelta = layer.TeachData.WeightsDelta;
        float* pActivitiesDelta = layer.TeachData.ActivitiesDelta;
        float* pEndInputX = layer.Inputs;
        float* pPrevSigma = layer.TeachData.PrevSigma;
        float** pWeights = layer.Data.WeightsArr;

        while (pOutput != pEndOutput)
        {
            // Example: output 0.3 with target 0.5 gives slope 0.8 * 0.2 = 0.16 and error -0.2, so
            // derivative is -0.032.
            float derivative = Derivative(*pOutput) * (*pOutput - *output++);
            pOutput++;
            float sigma = (-nu) * derivative;

            float* x = pEndInputX;
            float* v = pPrevSigma;
            float* w = *pWeights++;
            float weight;
            while (x != pEndInput)
            {
                weight = *w;
                float weightsDelta = sigma * *x++ + mu * *pWeightsDelta;
                *pWeightsDelta++ = weightsDelta;
                *w++ += weightsDelta;

                *v++ += derivative * weight;
            }

            float actDelta = sigma + mu * *pActivitiesDelta;
            *pActivitiesDelta++ = actDelta;
            *pActivity++ += actDelta;
        }
    }

    /// <summary>
    /// Plain gradient step without momentum; WeightsDelta and ActivitiesDelta are neither read nor
    /// written.
    /// </summary>
    private static unsafe void BackpropagateFirstLayer(ref NeuroLayer<float> layer, float nu)
    {
        float* pOutput = layer.Outputs;
        float* pActivity = layer.Data.Activities;
        float* pEndOutput = pOutput + layer.Data.Neurons;
        float* pEndInput = layer.Inputs + layer.Data.InputsNum;
        float* pSigma = layer.TeachData.Sigma;
        float* pEndInputX = layer.Inputs;
        float** pWeights = layer.Data.WeightsArr;

        while (pOutput != pEndOutput)
        {
            float sigma = (-nu) * Derivative(*pOutput) * (*pSigma++);
            pOutput++;

            float* x = pEndInputX;
            float* w = *pWeights++;
            while (x != pEndInput)
                *w++ += sigma * *x++;

            *pActivity++ += sigma;
        }
    }

    /// <summary>
    /// Non-momentum form of the internal step; the old weight is still saved for the backward sum.
    /// </summary>
    private static unsafe void BackpropagateInternalLayer(ref NeuroLayer<float> layer, float nu)
    {
        float* pOutput = layer.Outputs;
        float* pActivity = layer.Data.Activities;
        float* pEndOutput = pOutput + layer.Data.Neurons;
        float* pEndInput = layer.Inputs + layer.Data.InputsNum;
        float* pSigma = layer.TeachData.Sigma;
        float* pEndInputX = layer.Inputs;
        float* pPrevSigma = layer.TeachData.PrevSigma;
        float** pWeights = layer.Data.WeightsArr;

        while (pOutput != pEndOutput)
        {
            float derivative = Derivative(*pOutput) * *pSigma++;
            pOutput++;
            float sigma = (-nu) * derivative;

            float* x = pEndInputX;
            float* v = pPrevSigma;
            float* w = *pWeights++;
            while (x != pEndInput)
            {
                float weight = *w;
                *w++ += sigma * *x++;
                *v++ += derivative * weight;
            }

            *pActivity++ += sigma;
        }
    }

    /// <summary>
    /// Non-momentum form of the last-layer step, with the same output-minus-target error.
    /// </summary>
    private static unsafe void BackpropagateLastLayer(ref NeuroLayer<float> layer, float* output, float nu)
    {
        float* pOutput = layer.Outputs;
        float* pActivity = layer.Data.Activities;
        float* pEndOutput = pOutput + layer.Data.Neurons;
        float* pEndInput = layer.Inputs + layer.Data.InputsNum;
        float* pEndInputX = layer.Inputs;
        float* pPrevSigma = layer.TeachData.PrevSigma;
        float** pWeights = layer.Data.WeightsArr;

        while (pOutput != pEndOutput)
        {
            float derivative = Derivative(*pOutput) * (*pOutput - *output++);
            pOutput++;
            float sigma = (-nu) * derivative;

            float* x = pEndInputX;
            float* v = pPrevSigma;
            float* w = *pWeights++;
            while (x != pEndInput)
            {
                float weight = *w;
                *w++ += sigma * *x++;
                *v++ += derivative * weight;
            }

            *pActivity++ += sigma;
        }
    }

    /// <summary>
    /// Shared factory instance that builds this float network.
    /// </summary>
    [NotNull]
    public static INeuroNetFactory<float> Factory { get; } = new FactoryImpl();

    sealed class FactoryImpl : INeuroNetFactory<float>
    {
        /// <summary>
        /// Asks for an alignment of 1 and reports support unconditionally.
        /// </summary>
        public int RequiredDataAlignment => 1;
        public bool IsSupported => true;

        /// <summary>
        /// Rejects null or disposed data before building the network from its layers.
        /// </summary>
        public INeuroNet<float> Create(NeuroData<float> data)
        {
            Verify.Argument.IsNotNull(data, nameof(data));
            Verify.Argument.IsFalse(data.IsDisposed, nameof(data), "Specified data is disposed.");

            return new NeuroNetFPU_float(data.Layers);
        }
    }
}
