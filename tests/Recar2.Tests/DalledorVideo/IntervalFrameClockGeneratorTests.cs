using System;
using System.Threading;
using Dalledor.Video;
using Xunit;

namespace Recar2.Tests.DalledorVideo
{
	public class IntervalFrameClockGeneratorTests
	{
		[Fact]
		public void GeneratorStopsAndStartsAgainAfterAStepHandlerFailed()
		{
			var generator = new IntervalFrameClockGenerator { Interval = 1 };
			using (var failed = new ManualResetEventSlim())
			using (var stepped = new ManualResetEventSlim())
			{
				EventHandler failing = (s, e) => { failed.Set(); throw new InvalidOperationException("frame failed"); };
				generator.Step += failing;
				generator.Start();
				Assert.True(failed.Wait(TimeSpan.FromSeconds(10)));
				// The failure ends the generator's thread, which closes its exit event.
				Thread.Sleep(200);

				generator.Stop();
				generator.Step -= failing;
				generator.Step += (s, e) => stepped.Set();
				generator.Start();

				Assert.True(stepped.Wait(TimeSpan.FromSeconds(10)));
				generator.Dispose();
				Assert.False(generator.Running);
			}
		}
	}
}
