using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.IPL;
using Dalledor.Video;
using Recar2.Algorithms.Preprocessing;
using Recar2.Core;
using Recar2.Models;
using Xunit;

namespace Recar2.Tests.Recar2Core
{
	using Recar2.Algorithms; // inside the namespace: the types the phases take, not the older ones in Recar2

	// Recognition begins behind the licence check: the unit is made as the Kernel makes it for a
	// channel, with the channel's configuration and the kernel's decision helper, here without
	// plate models or OpenVINO models (none came with the parts).
	public class ProcessUnitTests
	{
		internal sealed class NoModels : IModelProvider, IStencilWeightsProvider, IOpenVinoModelsProvider
		{
			public IEnumerable<Model> PlateModels => Enumerable.Empty<Model>();
			public Dalledor.Modeling.Model NoiseModelData => null;
			public IReadOnlyDictionary<PlateStencilData, double> Weights => new Dictionary<PlateStencilData, double>();
			public OpenVinoModel GetModel(string id) => null;
			public IEnumerable<OpenVinoModel> GetModels() => Enumerable.Empty<OpenVinoModel>();
			public IEnumerable<string> GetIdModels() => Enumerable.Empty<string>();
			public float GetWeight(string id) => 0;
		}

		[Fact]
		public void FramesOfTheChannelStreamGoThroughTheUnitsQueueAndCalc()
		{
			var channel = new TestVideoChannel(1);
			var configuration = new ProcessUnitConfiguration(channel.Mode);
			var models = new NoModels();
			var unit = new ProcessUnitFactory(new ProcessUnitInitParameters(channel)
			{
				Configuration = configuration,
				DecisionHelper = new DecisionHelperFactory(new DecisionHelperConfiguration(), null).Create(),
				ModelProvider = models,
				StencilWeightsProvider = models,
				OpenVinoModelsProvider = models
			}).Create();
			// A tablet channel takes motion from the camera's trigger, which VideoChannel hands on.
			unit.SetMotionState(true);

			var allocator = new ImageDataAllocator(new ImageDataAllocatorParameters());
			var stream = new ImageSourceSubscriptions(allocator);
			var motion = new ManualResetEventSlim();
			unit.MotionDetected += (s, e) => { if (e.HaveMotion) motion.Set(); };
			unit.Images = stream;
			unit.Initialize();
			unit.Start();
			try
			{
				// A grey frame with one band of plate-like strokes.
				var data = Enumerable.Repeat((byte)128, 640 * 480).ToArray();
				for (int y = 300; y < 320; y++)
					for (int x = 250; x < 370; x++)
						data[y * 640 + x] = (byte)((x / 4) % 2 == 0 ? 20 : 235);
				var frame = new Matrix(640, 480, data);
				using (var image = frame.LockData())
				using (var reference = Reference.FromInstance(image))
				{
					stream.Publish(reference, new MetadataContainer());
				}

				Assert.True(motion.Wait(TimeSpan.FromSeconds(20)));
			}
			finally
			{
				// As the channel detaches and drops it.
				unit.Images = null;
				unit.Deinit();
				unit.Dispose();
			}
		}

		[Fact]
		public void AFullFrameQueueDropsTheOldestFrame()
		{
			// When recognition lags behind the camera, the unit's queue keeps the newest frames.
			using (var queue = new FrameQueue(2))
			using (var frame = new Reference<ProcessUnitFrameData>())
			{
				var start = DateTimeOffset.Now;
				Assert.Equal(FrameQueueEnqueueResult.Added, queue.Enqueue(start, null, null));
				Assert.Equal(FrameQueueEnqueueResult.Added, queue.Enqueue(start.AddSeconds(1), null, null));
				Assert.Equal(FrameQueueEnqueueResult.AddedWithOverflow, queue.Enqueue(start.AddSeconds(2), null, null));

				Assert.Equal(FrameQueueDequeueResult.Success, queue.Dequeue(frame, false));
				Assert.Equal(start.AddSeconds(1), frame.Value.Timestamp);
				Assert.Equal(FrameQueueDequeueResult.Success, queue.Dequeue(frame, false));
				Assert.Equal(start.AddSeconds(2), frame.Value.Timestamp);
				Assert.Equal(FrameQueueDequeueResult.NoData, queue.Dequeue(frame, false));
			}
		}

		[Fact]
		public void AFrameQueueOfSizeZeroKeepsTheNewestFrame()
		{
			// FrameQueueSize 0 is a valid setting: the worker gets the latest frame only.
			using (var queue = new FrameQueue(0))
			using (var frame = new Reference<ProcessUnitFrameData>())
			{
				var start = DateTimeOffset.Now;
				Assert.Equal(FrameQueueEnqueueResult.Added, queue.Enqueue(start, null, null));
				Assert.Equal(FrameQueueEnqueueResult.AddedWithOverflow, queue.Enqueue(start.AddSeconds(1), null, null));

				Assert.Equal(FrameQueueDequeueResult.Success, queue.Dequeue(frame, false));
				Assert.Equal(start.AddSeconds(1), frame.Value.Timestamp);
			}
		}

		[Fact]
		public void TheDecisionEventQueueGoesOnAfterAFailingHandlerAndTakesEventsFromItsHandlers()
		{
			var handled = new List<int>();
			LimitedConcurrencyEventQueue<int> queue = null;
			queue = new LimitedConcurrencyEventQueue<int>(i =>
			{
				if (i == 1)
					throw new InvalidOperationException();
				lock (handled)
					handled.Add(i);
				// A handler that has a further event raised on another thread and waits for it.
				if (i == 2)
				{
					var raiser = new Thread(() => queue.TryAddEvent(3, EventArgPriority.High)) { IsBackground = true };
					raiser.Start();
					raiser.Join();
				}
			}, null, 35, 1);

			Assert.Throws<AggregateException>(() => queue.TryAddEvent(1, EventArgPriority.High));

			var adding = Task.Run(() => queue.TryAddEvent(2, EventArgPriority.High));
			Assert.True(adding.Wait(TimeSpan.FromSeconds(10)));
			Assert.True(adding.Result);
			Assert.Equal(new[] { 2, 3 }, handled);
		}

		[Fact]
		public void ANewHistoryLengthKeepsTheLocksThatStillHold()
		{
			var configuration = new DecisionHelperConfiguration();
			var helper = new DecisionHelperFactory(configuration, null).Create();
			var channel = new TestVideoChannel(1);
			var start = new DateTime(2024, 1, 1, 10, 0, 0);
			Func<string, int, Decision> recognised = (number, second) => new Decision(new Plate(number, "RU_N01_a000aa00", null),
				new FrameInfo(new FrameData(start.AddSeconds(second), PlateVariant.NoVariants)), 0, MovementDirection.Undefined, 0.9);

			helper.AddDecision(channel, recognised("A123BC77", 0), TimeSpan.FromSeconds(30), 0);
			configuration.Parameters = new DecisionHelperParameters(true, 500, false);
			helper.AddDecision(channel, recognised("K456MH99", 5), TimeSpan.FromSeconds(30), 0);

			// The first plate's lock lasts until 10:00:30, so it is seen again at 10:00:10.
			Assert.NotNull(helper.GetDecisionBlockedIsDuplicated(channel, recognised("A123BC77", 10), false));
		}
	}
}
