/*
 * Implements a fully connected feed-forward neural net over doubles on unmanaged aligned memory,
 * trained one sample at a time by backpropagation. The constructor packs the layer activations
 * into one block so each layer reads its inputs where the previous layer writes. A learn cycle
 * points the first layer at the caller's input and runs every layer forward. It then measures the
 * squared error against the caller's target and, if training is triggered, updates layers from
 * last to first. Teach buffers are allocated on first need and chained so each layer's backward
 * error sums land directly in the buffer the layer below reads.
 */
using System;
using System.Runtime.CompilerServices;

namespace Dalledor.NeuroNet;

internal sealed class NeuroNetFPU_double : NeuroNetBase<double>
{
	/// <summary>
	/// Hides the base factory, so callers asking this class for a factory get FactoryImpl, which
	/// builds this net.
	/// </summary>
	[NotNull]
	public new static INeuroNetFactory<double> Factory { get; } = new FactoryImpl();

	// all allocated neuron's memory:
	private readonly AlignedMemory _memory;
	/// <summary>
	/// Holds the last layer's outputs during learn cycles, because the caller's output pointer then
	/// holds the target values; its Pointer stays null until the first learn cycle allocates it.
	/// </summary>
	private AlignedMemory _output_memory;

	/// <summary>
	/// Per-layer error sums, weight steps and bias steps used by backpropagation; these fields hold
	/// valid memory only while _teachMemoryAllocated is true.
	/// </summary>
	private AlignedMemory _sigmadata, _weightsdelta, _activitiesdelta;
	private bool _teachMemoryAllocated = false;


	public unsafe NeuroNetFPU_double(NeuroLayerData<double>[] layers)
		: base(layers)
	{
		// allocate all needed memory (according to all layers description):
		int neuronsNum = 0;
		for (int i = 0; i < layers.Length; i++)
			neuronsNum += layers[i].Neurons;

		// One double per neuron over all layers, aligned to the size of a double.
		_memory = AlignedMemory.Allocate(neuronsNum * sizeof(double), sizeof(double));

		// initialize layer views:
		double* mem = (double*)_memory.Pointer;
		_layers[0].Outputs = mem;

		for (int i = 1; i < _layers.Length; i++)
		{
			// Layer i reads from the address where layer i-1 starts writing, and layer i's own
			// outputs begin InputsNum doubles later, so the forward pass needs no copying between
			// layers.
			_layers[i].Inputs = mem;
			mem += _layers[i].Data.InputsNum;

			_layers[i].Outputs = mem;
		}
	}


	protected override void Dispose(bool disposing)
	{
		// neural net memory:
		_memory.Dispose();
		_output_memory.Dispose();

		// teach memory (if any):
		if (_teachMemoryAllocated)
		{
			// Disposed only when allocated, since these fields stay default until the first
			// training step.
			_sigmadata.Dispose();
			_weightsdelta.Dispose();
			_activitiesdelta.Dispose();
		}

		base.Dispose(disposing);
	}


	/// <summary>
	/// Sizes the three teach buffers from the layer shapes, then hands out slices walking from the
	/// last layer down to the first; runs at most once per instance.
	/// </summary>
	private unsafe void AllocateTeachMemory()
	{
		if (!_teachMemoryAllocated)
		{
			try
			{
				int prewsigmaDataLen = 0;
				int weightsDeltaDataLen = _layers[0].Data.Neurons * _layers[0].Data.InputsNum;
				int activitiesDeltaDataLen = _layers[0].Data.Neurons;

				for (int i = 0; i < _layers.Length; i++)
				{
					activitiesDeltaDataLen += _layers[i].Data.Neurons;
					// The sigma buffer gets one double per layer input, because a layer's inputs
					// are exactly where the layer below keeps its error sums.
					prewsigmaDataLen += _layers[i].Data.InputsNum;
					weightsDeltaDataLen +=
						_layers[i].Data.Neurons * _layers[i].Data.InputsNum;
				}

				_sigmadata = AlignedMemory.Allocate(prewsigmaDataLen * sizeof(double), sizeof(double));
				_weightsdelta = AlignedMemory.Allocate(weightsDeltaDataLen * sizeof(double), sizeof(double));
				_activitiesdelta = AlignedMemory.Allocate(activitiesDeltaDataLen * sizeof(double), sizeof(double));

				double* sigma_mem = (double*)_sigmadata.Pointer;
				double* weightsdelta_mem = (double*)_weightsdelta.Pointer;
				double* activitiesdelta_mem = (double*)_activitiesdelta.Pointer;

				// The last layer gets no Sigma, since its error comes from the target; its
				// PrevSigma starts at the beginning of the sigma buffer.
				_layers[^1].TeachData.WeightsDelta = weightsdelta_mem;
				_layers[^1].TeachData.ActivitiesDelta = activitiesdelta_mem;
				_layers[^1].TeachData.PrevSigma = sigma_mem;

				weightsdelta_mem += _layers[^1].Data.Neurons * _layers[^1].Data.InputsNum;
				activitiesdelta_mem += _layers[^1].Data.Neurons;

				for (int i = _layers.Length - 2; i >= 0; i--)
				{
					// Layer i's Sigma is the same address as layer i+1's PrevSigma, so what layer
					// i+1 accumulates backward becomes layer i's error without a copy; PrevSigma
					// then moves past layer i's neurons for layer i-1 to fill.
					_layers[i].TeachData.Sigma = sigma_mem;
					_layers[i].TeachData.WeightsDelta = weightsdelta_mem;
					_layers[i].TeachData.ActivitiesDelta = activitiesdelta_mem;

					sigma_mem += _layers[i].Data.Neurons;
					activitiesdelta_mem += _layers[i].Data.Neurons;
					weightsdelta_mem += _layers[i].Data.Neurons * _layers[i].Data.InputsNum;

					_layers[i].TeachData.PrevSigma = sigma_mem;
				}
			}
			catch
			{
				// On failure all three buffers are disposed before rethrowing and the flag stays
				// false, so a later call retries the whole allocation.
				_sigmadata.Dispose();
				_weightsdelta.Dispose();
				_activitiesdelta.Dispose();

				throw;
			}

			_teachMemoryAllocated = true;
		}
	}


	/// <summary>
	/// Reads input and writes the final output in place through the given pointers, which is why it
	/// reports that no copy is needed.
	/// </summary>
	private protected override unsafe void SetupInputAndOutput(double* input, double* output, out bool outputCopyRequired)
	{
		_layers[0].Inputs = input;
		_layers[^1].Outputs = output;

		outputCopyRequired = false;
	}

	/// <summary>
	/// SetupInputAndOutput always reports that no copy is required, so this override throws instead
	/// of copying.
	/// </summary>
	private protected override unsafe void CopyOutput(double* output)
	{
		throw new NotSupportedException();
	}


	/// <summary>
	/// Here output holds the target values; the forward pass writes into _output_memory instead,
	/// and the returned error is computed before any weights change.
	/// </summary>
	private protected override unsafe double LearnCycleCore(double* input, double* output, double maxDelta, double nu, double mu)
	{
		// Let's allocate output memory once:
		if (_output_memory.Pointer == null)
			_output_memory = AlignedMemory.Allocate(sizeof(double) * OutputsCount, sizeof(double));

		// Let's setup "output" buffer and "outputCopyRequired":
		SetupInputAndOutput(input, (double*)_output_memory.Pointer, out bool _);

		// Run input through all the layers:
		for (int i = 0; i < _layers.Length; i++)
			ProcessInternalLayer(ref _layers[i]);

		// calculate neiro net error:
		double mse = ComputeMSE(_layers[^1].Outputs, output, _layers[^1].Data.Neurons);

		// Only a sample whose error exceeds maxDelta trains the net; otherwise the weights stay
		// untouched.
		if (mse > maxDelta)
		{
			AllocateTeachMemory();
			// The backward passes add into the sigma sums with +=, so they must start at zero each
			// cycle. The weight and bias step buffers are not cleared, which lets the mu versions
			// carry the last step forward.
			_sigmadata.Clear();

			if (mu != 0)
			{	// with residual = inertia: 

				// The last layer must go first because it fills the error sums that layer n-2
				// reads as its Sigma.
				BackpropagateLastLayer(ref _layers[^1], output, nu, mu);

				for (int i = _layers.Length - 2; i >= 1; i--)
					BackpropagateInternalLayer(ref _layers[i], nu, mu);

				// With a single layer, layer 0 is the last layer and was already updated above.
				if (_layers.Length > 1)
					BackpropagateFirstLayer(ref _layers[0], nu, mu);
			}
			else
			{	// without residual = inertia: 

				BackpropagateLastLayer(ref _layers[^1], output, nu);

				for (int i = _layers.Length - 2; i >= 1; i--)
					BackpropagateInternalLayer(ref _layers[i], nu);

				if (_layers.Length > 1)
					BackpropagateFirstLayer(ref _layers[0], nu);
			}
		}

		return mse;
	}


	/// <summary>
	/// Compares the index of the largest value in each array; a tie keeps the first index because
	/// of the strict &gt;. For example, output {0.1, 0.4, 0.4} gives index 1 and correct {0, 0, 1}
	/// gives index 2, so the result is true. The length must be at least 1.
	/// </summary>
	private static unsafe bool MaxOutputsDiffer(double* output, double* correct, int length)
	{
		double max_output = *output;
		double max_correct = *correct;

		int idx_output = 0, idx_correct = 0;
		for (int i = 1; i != length; i++)
		{
			double val = output[i];
			if (val > max_output)
			{
				max_output = val;
				idx_output = i;
			}

			val = correct[i];
			if (val > max_correct)
			{
				max_correct = val;
				idx_correct = i;
			}
		}

		return idx_output != idx_correct;
	}


	/// <summary>
	/// Same as LearnCycleCore, but trains only when the largest output sits at a different index
	/// from the largest target value; it still returns the squared error.
	/// </summary>
	private protected override unsafe double LearnCycleSimplifiedCore(double* input, double* output, double nu, double mu)
	{
		// Let's allocate output memory once:
		if (_output_memory.Pointer == null)
			_output_memory = AlignedMemory.Allocate(sizeof(double) * OutputsCount, sizeof(double));

		// Let's setup "output" buffer and "outputCopyRequired":
		SetupInputAndOutput(input, (double*)_output_memory.Pointer, out bool _);

		// Run input through all the layers:
		for (int i = 0; i < _layers.Length; i++)
			ProcessInternalLayer(ref _layers[i]);

		// calculate neiro net error:
		double mse = ComputeMSE(_layers[^1].Outputs, output, _layers[^1].Data.Neurons);

		if (MaxOutputsDiffer(_layers[^1].Outputs, output, _layers[^1].Data.Neurons))
		{
			AllocateTeachMemory();
			_sigmadata.Clear();

			if (mu != 0)
			{	// with residual = inertia: 

				BackpropagateLastLayer(ref _layers[^1], output, nu, mu);

				for (int i = _layers.Length - 2; i >= 1; i--)
					BackpropagateInternalLayer(ref _layers[i], nu, mu);

				if (_layers.Length > 1)
					BackpropagateFirstLayer(ref _layers[0], nu, mu);
			}
			else
			{	// without residual = inertia: 

				BackpropagateLastLayer(ref _layers[^1], output, nu);

				for (int i = _layers.Length - 2; i >= 1; i--)
					BackpropagateInternalLayer(ref _layers[i], nu);

				if (_layers.Length > 1)
					BackpropagateFirstLayer(ref _layers[0], nu);
			}
		}

		return mse;
	}


	/// <summary>
	/// For each neuron, starts from its value in Activities, which acts as a bias, and adds the dot
	/// product of the inputs with that neuron's weight row. WeightsArr holds one row pointer per
	/// neuron.
	/// </summary>
	private protected override unsafe void ProcessInternalLayer(ref NeuroLayer<double> layer)
	{
		double* input = layer.Inputs;
		double* output = layer.Outputs;

		double* sigmaptr = layer.Data.Activities;

		double* _outputEnd = output + layer.Data.Neurons;
		double* _inputEnd = input + layer.Data.InputsNum;
		double** _checked_wptr = layer.Data.WeightsArr;

		while (output != _outputEnd)
		{
			double sigma = *sigmaptr++;

			double* inp = input;

			double* weight = *_checked_wptr++;
			while (inp != _inputEnd)
				sigma += (*inp++) * (*weight++);

			*output++ = Activate(sigma);
		}
	}


	/// <summary>
	/// Identical to ProcessInternalLayer except that outputs use the unshifted sigmoid, in the
	/// range 0 to 1.
	/// </summary>
	private protected override unsafe void ProcessFinalLayer(ref NeuroLayer<double> layer)
	{
		double* input = layer.Inputs;
		double* output = layer.Outputs;

		double* sigmaptr = layer.Data.Activities;

		double* _outputEnd = output + layer.Data.Neurons;
		double* _inputEnd = input + layer.Data.InputsNum;
		double** _checked_wptr = layer.Data.WeightsArr;

		while (output != _outputEnd)
		{
			double sigma = *sigmaptr++;

			double* inp = input;

			double* weight = *_checked_wptr++;
			while (inp != _inputEnd)
				sigma += (*inp++) * (*weight++);

			*output++ = ActivateFinal(sigma);
		}
	}


	/// <summary>
	/// Returns the sum of squared differences, not divided by size. For example, outputs {0.1,
	/// -0.2} against targets {0.3, 0.2} give 0.04 + 0.16 = 0.2.
	/// </summary>
	private static unsafe double ComputeMSE(double* realoutput, double* correct, int size)
	{
		double* realoutput_end = realoutput + size;
		double value = 0;

		while (realoutput != realoutput_end)
		{
			double delta = *correct++ - *realoutput++;
			value += delta * delta;
		}

		return value;
	}


	/// <summary>
	/// Updates the first layer from its Sigma sums; nothing is propagated further down. Each weight
	/// and bias step adds mu times the step stored from the previous training cycle.
	/// </summary>
	private static unsafe void BackpropagateFirstLayer(ref NeuroLayer<double> layer, double nu, double mu)
	{
		double* outp = layer.Outputs;
		double* sigmaptr = layer.Data.Activities;

		double* _outputEnd = outp + layer.Data.Neurons;
		double* _inputEnd = layer.Inputs + layer.Data.InputsNum;
		double* _sigma = layer.TeachData.Sigma;
		double* _wdelta = layer.TeachData.WeightsDelta;
		double* _pdelta = layer.TeachData.ActivitiesDelta;

		double* inp_src = layer.Inputs;
		double** _checked_wptr = layer.Data.WeightsArr;

		while (outp != _outputEnd)
		{
			double odelta = ((-nu) * Derivative(*outp++)) * *_sigma++;

			double* inp = inp_src;

			double* checked_wptr = *_checked_wptr++;

			while (inp != _inputEnd)
			{
				double wdelta = odelta * *inp++ + mu * *_wdelta;

				*_wdelta++ = wdelta;
				*checked_wptr++ += wdelta;
			}

			double pdelta = odelta + mu * *_pdelta;

			*_pdelta++ = pdelta;
			*sigmaptr++ += pdelta;
		}
	}


	/// <summary>
	/// The error term is the activation slope times the Sigma that the layer above accumulated. The
	/// term is spread back into PrevSigma, weighted by each weight as it was before this update.
	/// </summary>
	private static unsafe void BackpropagateInternalLayer(ref NeuroLayer<double> layer, double nu, double mu)
	{
		double* outp = layer.Outputs;
		double* sigmaptr = layer.Data.Activities;

		double* _outputEnd = outp + layer.Data.Neurons;
		double* _inputEnd = layer.Inputs + layer.Data.InputsNum;
		double* _sigma = layer.TeachData.Sigma;
		double* _wdelta = layer.TeachData.WeightsDelta;
		double* _pdelta = layer.TeachData.ActivitiesDelta;

		double* inp_src = layer.Inputs;
		double* prev_sigma_src = layer.TeachData.PrevSigma;
		double** _checked_wptr = layer.Data.WeightsArr;

		while (outp != _outputEnd)
		{
			double sigma_head = Derivative(*outp++) * *_sigma++;

			double odelta = (-nu) * sigma_head;

			double* inp = inp_src;
			double* prev_sigma = prev_sigma_src;

			double* checked_wptr = *_checked_wptr++;

			while (inp != _inputEnd)
			{
				// The weight is read before it is updated, so the error goes back through the same
				// weight the forward pass used.
				double chk_w = *checked_wptr;
				double wdelta = odelta * *inp++ + mu * *_wdelta;

				*_wdelta++ = wdelta;
				*checked_wptr++ += wdelta;

				*prev_sigma++ += sigma_head * chk_w;
			}

			double pdelta = odelta + mu * *_pdelta;

			*_pdelta++ = pdelta;
			*sigmaptr++ += pdelta;
		}
	}


	/// <summary>
	/// The error term is slope times (output − target); for example, output 0.2 gives slope 0.7 ×
	/// 0.3 = 0.21, and target 0.5 gives −0.063. With nu 0.1, odelta is 0.0063, and an input of 0.4
	/// raises its weight by 0.00252 plus the momentum part.
	/// </summary>
	private static unsafe void BackpropagateLastLayer(ref NeuroLayer<double> layer, double* output, double nu, double mu)
	{
		double* outp = layer.Outputs;
		double* sigmaptr = layer.Data.Activities;

		double* _outputEnd = outp + layer.Data.Neurons;
		double* _inputEnd = layer.Inputs + layer.Data.InputsNum;
		double* _wdelta = layer.TeachData.WeightsDelta;
		double* _pdelta = layer.TeachData.ActivitiesDelta;

		double* inp_src = layer.Inputs;
		double* prev_sigma_src = layer.TeachData.PrevSigma;
		double** _checked_wptr = layer.Data.WeightsArr;

		while (outp != _outputEnd)
		{
			double sigma_head = Derivative(*outp) * (*outp - *output++);

			outp++;

			double odelta = (-nu) * sigma_head;

			double* inp = inp_src;
			double* prev_sigma = prev_sigma_src;

			double* checked_wptr = *_checked_wptr++;

			while (inp != _inputEnd)
			{
				double chk_w = *checked_wptr;
				double wdelta = odelta * *inp++ + mu * *_wdelta;

				*_wdelta++ = wdelta;
				*checked_wptr++ += wdelta;

				*prev_sigma++ += sigma_head * chk_w;
			}

			double pdelta = odelta + mu * *_pdelta;

			*_pdelta++ = pdelta;
			*sigmaptr++ += pdelta;
		}
	}


	/// <summary>
	/// Without momentum, the step buffers are neither read nor written; each weight moves by odelta
	/// times its input.
	/// </summary>
	private static unsafe void BackpropagateFirstLayer(ref NeuroLayer<double> layer, double nu)
	{
		double* outp = layer.Outputs;
		double* sigmaptr = layer.Data.Activities;

		double* _outputEnd = outp + layer.Data.Neurons;
		double* _inputEnd = layer.Inputs + layer.Data.InputsNum;
		double* _sigma = layer.TeachData.Sigma;

		double* inp_src = layer.Inputs;
		double** _checked_wptr = layer.Data.WeightsArr;

		while (outp != _outputEnd)
		{
			double odelta = ((-nu) * Derivative(*outp++)) * *_sigma++;

			double* inp = inp_src;

			double* checked_wptr = *_checked_wptr++;

			while (inp != _inputEnd)
				*checked_wptr++ += odelta * *inp++;

			*sigmaptr++ += odelta;
		}
	}


	/// <summary>
	/// Like the mu version, but it updates weights directly and still pushes the error down through
	/// the old weights.
	/// </summary>
	private static unsafe void BackpropagateInternalLayer(ref NeuroLayer<double> layer, double nu)
	{
		double* outp = layer.Outputs;
		double* sigmaptr = layer.Data.Activities;

		double* _outputEnd = outp + layer.Data.Neurons;
		double* _inputEnd = layer.Inputs + layer.Data.InputsNum;
		double* _sigma = layer.TeachData.Sigma;

		double* inp_src = layer.Inputs;
		double* prev_sigma_src = layer.TeachData.PrevSigma;
		double** _checked_wptr = layer.Data.WeightsArr;

		while (outp != _outputEnd)
		{
			double sigma_head = Derivative(*outp++) * *_sigma++;

			double odelta = (-nu) * sigma_head;

			double* inp = inp_src;
			double* prev_sigma = prev_sigma_src;

			double* checked_wptr = *_checked_wptr++;

			while (inp != _inputEnd)
			{
				double chkW = *checked_wptr;

				*checked_wptr++ += odelta * *inp++;

				*prev_sigma++ += sigma_head * chkW;
			}

			*sigmaptr++ += odelta;
		}
	}


	/// <summary>
	/// Like the mu version, but it applies the plain step odelta × input to each weight and odelta
	/// to the bias.
	/// </summary>
	private static unsafe void BackpropagateLastLayer(ref NeuroLayer<double> layer, double* output, double nu)
	{
		double* outp = layer.Outputs;
		double* sigmaptr = layer.Data.Activities;

		double* _outputEnd = outp + layer.Data.Neurons;
		double* _inputEnd = layer.Inputs + layer.Data.InputsNum;

		double* inp_src = layer.Inputs;
		double* prev_sigma_src = layer.TeachData.PrevSigma;
		double** _checked_wptr = layer.Data.WeightsArr;

		while (outp != _outputEnd)
		{
			double sigma_head = Derivative(*outp) * (*outp - *output++);

			outp++;

			double odelta = (-nu) * sigma_head;

			double* inp = inp_src;
			double* prev_sigma = prev_sigma_src;

			double* checked_wptr = *_checked_wptr++;

			while (inp != _inputEnd)
			{
				double chkW = *checked_wptr;

				*checked_wptr++ += odelta * *inp++;

				*prev_sigma++ += sigma_head * chkW;
			}

			*sigmaptr++ += odelta;
		}
	}


	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static double Activate(double val)
	{	// sigmoid shifted by -0.5
		// The range is −0.5 to 0.5, and Activate(0) is 0.
		return 1.0d / (1.0d + System.Math.Exp(-val)) - 0.5d;
	}


	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static double ActivateFinal(double val)
	{	// sigmoid
		// The range is 0 to 1, and ActivateFinal(0) is 0.5.
		return 1.0d / (1.0d + System.Math.Exp(-val));
	}


	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static double Derivative(double val)
	{
		// Takes an Activate output y, restores the sigmoid value s = y + 0.5, and returns s(1 −
		// s); for example, y = 0 gives 0.25.
		return (val + 0.5d) * (1.0d - (val + 0.5d));
	}


	/// <summary>
	/// Reports an alignment of 1 and is always supported.
	/// </summary>
	private sealed class FactoryImpl : INeuroNetFactory<double>
	{
		public int RequiredDataAlignment => 1;

		public bool IsSupported => true;

		public INeuroNet<double> Create(NeuroData<double> data)
		{
			// Rejects null or disposed data before building a net from its layers.
			Verify.Argument.IsNotNull(data, nameof(data));
			Verify.Argument.IsFalse(data.IsDisposed, nameof(data), "Specified data is disposed.");

			return new NeuroNetFPU_double(data.Layers);
		}
	}
}
