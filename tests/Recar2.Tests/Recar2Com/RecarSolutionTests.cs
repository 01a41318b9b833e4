using System;
using System.IO;
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.IPL;
using Dalledor.Video;
using Recar2.Algorithms;
using Recar2.Algorithms.Preprocessing;
using Recar2.Com;
using Recar2.Core;
using Xunit;

namespace Recar2.Tests.Recar2Com
{
	// Behind the licence check: a recognition as VideoCore hands it on (a DecisionContext in
	// NumberRecognizedEventArgs) and as a COM caller reads it from VideoCoreCom's NumberRecognized.
	public class RecarSolutionTests
	{
		[Fact]
		public void TheCallerReadsThePlateAndSavingWithoutAFrameImageWritesNothing()
		{
			var corners = new[] { new Dalledor.Primitives.Point(10, 10), new Dalledor.Primitives.Point(50, 10), new Dalledor.Primitives.Point(50, 20), new Dalledor.Primitives.Point(10, 20) };
			var decision = new Decision(new Plate("A123BC77", "RU", corners), new FrameInfo(), 0, Algorithms.MovementDirection.Up, 0.9);
			var file = Path.Combine(Path.GetTempPath(), "recar2-com-" + Guid.NewGuid().ToString("N") + ".jpeg");

			using (var decisionReference = Reference.FromInstance(decision))
			using (var noImage = new Reference<ImageData>())
			using (var context = Reference.FromInstance(new DecisionContext(decisionReference, MovementDirection.BottomUp, noImage, new Recar2.Tests.Recar2Core.TestVideoChannel(2))))
			{
				var solution = new RecarSolution(new NumberRecognizedEventArgs(1, context), string.Empty);

				Assert.Equal("A123BC77", solution.Number);
				Assert.Equal("RU", solution.NumberType);
				Assert.Equal(2, solution.CameraId);
				Assert.Equal((int)MovementDirection.BottomUp, solution.MovementDirection);

				solution.SaveImageToFile(file);
				Assert.False(File.Exists(file));
			}
		}
	}
}
