using System;
using System.IO;
using Dalledor.Modeling;
using Xunit;

namespace Recar2.Tests.DalledorModeling
{
	public class ModelProcessorTests
	{
		// One input, one output, two sample points at 2 and 0; the input is halved first.
		private static Model CreateModel() =>
			new Model(1, 1, 2, new[] { 0.5 }, new[] { 2.0, 0.0 }, new[] { 1.0, 2.0 }, kt: 1, kn: 3, sm: 1e-8);

		[Fact]
		public void LoadedModelSumsTheWeightedKernelOfEverySamplePoint()
		{
			// As vehicle detection joins it: the model is read back with ModelSerializer, then run.
			var stream = new MemoryStream();
			new ModelSerializer().Save(CreateModel(), stream);
			stream.Position = 0;
			var processor = new ModelProcessor(new ModelSerializer().Load(stream));

			var output = new double[1];
			processor.Process(new[] { 4.0 }, output);

			// Input 4 is normalized to 2: at point 2 the distance is 0, giving kn = 3 (weight 1);
			// at point 0, r² = 4 gives 4·ln(4/1) + 3 (weight 2).
			Assert.Equal(3 + 2 * (4 * Math.Log(4) + 3), output[0], 10);
		}

		[Fact]
		public void SegmentsAreReadAndWrittenAtTheirOffsets()
		{
			var processor = new ModelProcessor(CreateModel());
			var input = new[] { 9.0, 4.0 };
			var output = new[] { -1.0, -1.0 };

			processor.Process(new ArraySegment<double>(input, 1, 1), new ArraySegment<double>(output, 1, 1));

			Assert.Equal(-1.0, output[0]);
			Assert.Equal(3 + 2 * (4 * Math.Log(4) + 3), output[1], 10);
		}

		[Fact]
		public void ShortInputIsRejected()
		{
			var processor = new ModelProcessor(CreateModel());

			Assert.Throws<ArgumentException>(() => processor.Process(new double[0], new double[1]));
		}
	}
}
