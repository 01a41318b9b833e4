using System;
using System.IO;
using Dalledor.NeuroNet;
using Xunit;

namespace Recar2.Tests.DalledorNeuroNet
{
	public class NeuroNetTests
	{
		// An RCN stream is a run of doubles: the count of sizes, the sizes (inputs, then each
		// layer's neurons), the input activities (skipped), each layer's biases, each neuron's
		// weight row, and two trailing values.
		private static MemoryStream CreateRcn(params double[] values)
		{
			var stream = new MemoryStream();
			var writer = new BinaryWriter(stream);
			foreach (double value in values)
				writer.Write(value);
			stream.Position = 0;
			return stream;
		}

		// 2 inputs -> 2 hidden -> 1 output.
		private static MemoryStream CreateSmallNetwork() => CreateRcn(
			3, 2, 2, 1,
			0, 0,
			0.5, -0.25,
			0.1,
			1, -1,
			0.5, 2,
			2, -3,
			0, 0);

		[Fact]
		public void LoadedNetworkPropagatesThroughShiftedHiddenSigmoidsAndFinalSigmoid()
		{
			// As the symbol recognizer joins it: the data is read from its RCN resource, a network
			// is created for it, and the input is propagated.
			using NeuroData<double> data = NeuroData<double>.LoadFromStream(CreateSmallNetwork(), StorageFormats.RCN);
			using INeuroNet<double> net = NeuroNet.Create(data);

			var output = new double[1];
			net.Propagate(new[] { 1.0, 0.5 }, output);

			// Hidden: s(0.5 + 1 - 0.5) - 0.5 = s(1) - 0.5 = 0.2310585786300049 and
			// s(-0.25 + 0.5 + 1) - 0.5 = s(1.25) - 0.5 = 0.2772998611746911;
			// output: s(0.1 + 2 * 0.23105... - 3 * 0.27729...) = s(-0.26978...) = 0.43296050984903833.
			Assert.Equal(2, net.InputsCount);
			Assert.Equal(1, net.OutputsCount);
			Assert.Equal(0.43296050984903833, output[0], 12);
		}

		[Fact]
		public void SingleLayerNetworkLearnsTowardsTheExpectedOutput()
		{
			// 2 inputs -> 1 output, the only layer being both first and last.
			using NeuroData<double> data = NeuroData<double>.LoadFromStream(CreateRcn(2, 2, 1, 0, 0, 0.1, 1, -1, 0, 0), StorageFormats.RCN);
			using INeuroNet<double> net = NeuroNet.Create(data);

			double first = net.LearnCycle(new[] { 1.0, 0.5 }, new[] { 0.4 }, 0, 1, 0);
			double second = net.LearnCycle(new[] { 1.0, 0.5 }, new[] { 0.4 }, 0, 1, 0);

			Assert.True(second < first, $"{second} !< {first}");
		}

		[Fact]
		public void TruncatedWeightsAreRejectedAsInvalidData()
		{
			// The stream ends inside the second neuron's weight row.
			var stream = CreateRcn(3, 2, 2, 1, 0, 0, 0.5, -0.25, 0.1, 1, -1, 0.5);

			Assert.Throws<InvalidDataException>(() => NeuroData<double>.LoadFromStream(stream, StorageFormats.RCN));
		}
	}
}
