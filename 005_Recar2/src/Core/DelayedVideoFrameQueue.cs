/*
 * Republishes frames from an input source to Output after a fixed delay. Frames arrive through
 * OnFrameReceived, which publishes at once when Delay is zero or less. Otherwise it stamps each
 * frame into a pooled entry and enqueues it under SyncRoot. A background worker started by the
 * Delay setter waits until the oldest entry is Delay old, dequeues it, publishes it outside the
 * lock and returns the entry to a reuse stack. Pulses on SyncRoot wake the worker on a first
 * queued frame, a delay change or Dispose, after which it rechecks whether it should keep running.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Dalledor;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Video;
using Dalledor.Diagnostics.Logs;

namespace Recar2.Core {
	internal class DelayedVideoFrameQueue: IDisposable {

		/// <summary>
		/// The current worker; a worker returns once this no longer refers to it, which is how the
		/// Delay setter and Dispose retire it.
		/// </summary>
		private Thread _thread;
		private IImageSourceImages _input;
		private IDisposable _subscription;
		private TimeSpan _delay;

		[NotNull]
		private object SyncRoot {
			get;
		} = new object();


		[NotNull]
		private readonly ImageSourceSubscriptions _subscriptions;


		private readonly Queue<QueueEntry> _queue;

		/// <summary>
		/// Entries already sent and kept for reuse; AllocateEntry pops from here before creating a
		/// new one.
		/// </summary>
		private readonly Stack<QueueEntry> _cache;


		public DelayedVideoFrameQueue(IImageDataAllocator imageDataAllocator) {
			Verify.Argument.IsNotNull(imageDataAllocator, nameof(imageDataAllocator));

			_subscriptions = new ImageSourceSubscriptions(imageDataAllocator);
			_queue = new Queue<QueueEntry>();
			_cache = new Stack<QueueEntry>();
		}


		[CanBeNull]
		public IImageSourceImages Input {
			get => _input;

			// The old subscription is dropped before the new input is stored, so frames from the
			// previous source stop first; after disposal a new input is stored but not subscribed.
			set {
				if (_input != value) {
					if (_subscription != null) {
						_subscription.Dispose();
						_subscription = null;
					}

					_input = value;

					if (_input != null && !IsDisposed) {
						_subscription = _input.Subscribe(OnFrameReceived, (ImageSourceSubscriptionOptions)null);
					}
				}
			}
		}


		public TimeSpan Delay {
			get => _delay;
			
			set {
				if (_delay != value) {
					Monitor.Enter(SyncRoot);

					try {
						if (_delay != value) {
							_delay = value;

							if (!IsDisposed) {
								if (_delay > TimeSpan.Zero) {
									if (_thread == null) {
										_thread = new Thread(ThreadProc) { IsBackground = true, Name = "Video delay thread" };
										_thread.Start();
									}
									else {
										// Wakes a worker that is in a timed wait so it recomputes
										// the wait with the new delay.
										Monitor.Pulse(SyncRoot);
									}
								}
								else if (_thread != null) {
									// Wakes the worker so it sees it is no longer the current
									// worker and returns; clearing the field lets a later
									// positive delay start a fresh thread.
									Monitor.Pulse(SyncRoot);
									_thread = null;
								}
							}
						}
					}
					finally {
						Monitor.Exit(SyncRoot);
					}
				}
			}
		}


		private QueueEntry AllocateEntry() {
			if (_cache.Count > 0) {
				return _cache.Pop();
			}

			return new QueueEntry();
		}


		private void OnFrameReceived(IReadOnlyReference<ImageData> imageDataReference, IMetadataProvider frameMetadata) {
			if (_delay <= TimeSpan.Zero) {
				if (!IsDisposed) {
					_subscriptions.Publish(imageDataReference, frameMetadata);
				}
			}
			else {
				Monitor.Enter(SyncRoot);

				try {
					if (!IsDisposed) {
						var entry = AllocateEntry();
						entry.Update(imageDataReference, frameMetadata);

						_queue.Enqueue(entry);

						// The worker waits without a timeout only while the queue is empty, so
						// only the first entry needs a pulse; later entries are picked up when it
						// returns for the next one.
						if (_queue.Count == 1) {
							Monitor.Pulse(SyncRoot);
						}
					}
				}
				finally {
					Monitor.Exit(SyncRoot);
				}
			}
		}


		private void ThreadProc() {
			for (; ; ) {
				QueueEntry entry;

				Monitor.Enter(SyncRoot);

				try {
					if (IsDisposed || _delay <= TimeSpan.Zero || _thread != Thread.CurrentThread) {
						return;
					}

					while (_queue.Count == 0) {
						Monitor.Wait(SyncRoot);

						if (IsDisposed || _thread != Thread.CurrentThread) {
							return;
						}
					}

					entry = _queue.Peek();

					int delta = Environment.TickCount - entry.Timestamp;
					if (delta < 0) {
						delta = int.MaxValue + delta;
					}

					// Remaining wait: with a 500 ms delay and an entry 200 ms old, delta is 300
					// and the worker waits up to 300 ms; at 600 ms old it is -100 and the entry is
					// sent at once.
					delta = (int)_delay.TotalMilliseconds - delta;

					if (delta > 0) {
						// True means a pulse came before the timeout, from a delay change or
						// Dispose, so the loop restarts to reread the delay and its own status;
						// false means the entry is due.
						if (Monitor.Wait(SyncRoot, delta)) {
							if (IsDisposed || _delay <= TimeSpan.Zero) {
								break;
							}

							continue;
						}
					}

					_queue.Dequeue();
				}
				finally {
					Monitor.Exit(SyncRoot);
				}

				// Publishing outside the lock keeps slow subscribers from blocking OnFrameReceived
				// while it queues new frames.
				entry.Send(_subscriptions);

				Monitor.Enter(SyncRoot);

				try {
					// After disposal the entry is in neither the queue nor the cache, so the
					// worker disposes it itself.
					if (IsDisposed) {
						entry.Dispose();
						break;
					}

					_cache.Push(entry);
				}
				finally {
					Monitor.Exit(SyncRoot);
				}
			}
		}


		[NotNull]
		public IImageSourceImages Output => _subscriptions;


		public bool IsDisposed {
			get;
			private set;
		}

		public void Dispose() {
			if (!IsDisposed) {
				Monitor.Enter(SyncRoot);

				try {
					if (!IsDisposed) {
						if (_subscription != null) {
							_subscription.Dispose();
							_subscription = null;
						}

						// Unsubscribing first stops new frames; then every queued and cached entry
						// is disposed.
						while (_queue.Count > 0) {
							_queue.Dequeue().Dispose();
						}

						while (_cache.Count > 0) {
							_cache.Pop().Dispose();
						}

						_thread = null;
						IsDisposed = true;

						// Wakes the worker so it sees IsDisposed and returns.
						Monitor.Pulse(SyncRoot);
					}
				}
				finally {
					Monitor.Exit(SyncRoot);
				}
			}
		}


		private class QueueEntry: IDisposable {
			public QueueEntry() {
				_imageDataReference = new Reference<ImageData>();
				_frameMetadata = new MetadataContainer();
			}


			private readonly Reference<ImageData> _imageDataReference;
			private readonly MetadataContainer _frameMetadata;


			public int Timestamp {
				get;
				private set;
			}


			public void Update(IReadOnlyReference<ImageData> imageDataReference, IMetadataProvider frameMetadata) {
				// Tick count at enqueue time, which the worker uses to measure the entry's age.
				Timestamp = Environment.TickCount;

				imageDataReference.CopyTo(_imageDataReference);
				frameMetadata.CopyTo(_frameMetadata, true);
			}


			public void Send(ImageSourceSubscriptions subscriptions) {
				try {
					subscriptions.Publish(_imageDataReference, _frameMetadata);
				}
				finally {
					// Releases the image even when publishing throws, while keeping the Reference
					// object for the next Update.
					_imageDataReference.UnreferenceValue();
				}
			}


			public void Dispose() {
				_imageDataReference.Dispose();
			}
		}
	}
}
