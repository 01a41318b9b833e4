/*
 * Passes items from any number of producer threads to one dedicated background thread, which hands
 * them to an IConsumer one at a time in FIFO order. Producers and the consumer share the queue
 * under SyncRoot and signal new items through a manual-reset event. Dispose sets a second event
 * that ends the thread, and the thread then disposes both events itself.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Dalledor;
using Dalledor.Diagnostics.Logs;

namespace CarControl.Framework
{
  public sealed class SingleConsumerQueue<T> : ISingleConsumerQueue<T>
  {
    static readonly ILog Log = LogManager.GetLog(typeof(SingleConsumerQueue<T>));

    readonly Queue<T> _consumerQueue;

    readonly Thread _consumerThread;

    /// <summary>
    /// Enqueue sets this event under SyncRoot, and the consumer resets it under the same lock when
    /// the queue empties. Because both happen under the lock, a signal cannot be lost between the
    /// consumer's count check and its Reset.
    /// </summary>
    readonly ManualResetEvent _consumerQueueHasItems;

    readonly ManualResetEvent _exit;

    public SingleConsumerQueue(IConsumer<T> consumer)
    {
      Verify.Argument.IsNotNull(consumer, nameof(consumer));

      SyncRoot = new object();
      _consumerQueue = new Queue<T>();
      _consumerQueueHasItems = new ManualResetEvent(false);
      _exit = new ManualResetEvent(false);

      _consumerThread = new Thread(ConsumerThreadProc);
      _consumerThread.Name = consumer.Name;
      _consumerThread.IsBackground = true;
      // The state object gives the thread the same queue and events that are held in the fields.
      _consumerThread.Start(new ConsumerThreadProcState(consumer, _consumerQueue, _consumerQueueHasItems, _exit));
    }

    [NotNull]
    public object SyncRoot { get; }

    void ConsumerThreadProc(object state)
    {
      Verify.Argument.IsOfType(state, typeof(ConsumerThreadProcState), nameof(state));
      var procState = (ConsumerThreadProcState)state;
      var consumer = procState.Consumer;
      var consumerQueue = procState.ConsumerQueue;
      var consumerQueueHasItems = procState.ConsumerQueueHasItems;
      var exit = procState.Exit;
      // Exit is listed first, so WaitAny returns 0 whenever it is set, even if items are still
      // waiting; those remaining items are never consumed.
      var handles = new WaitHandle[] { exit, consumerQueueHasItems };

      while (true)
      {
        if (WaitHandle.WaitAny(handles) == 0)
        {
          consumerQueueHasItems.Dispose();
          exit.Dispose();
          return;
        }

        T consumableObject = default(T);
        lock (SyncRoot)
        {
          // If the event is set while the queue is empty, the consumer just clears the event and
          // waits again.
          if (consumerQueue.Count == 0)
          {
            consumerQueueHasItems.Reset();
            continue;
          }

          consumableObject = consumerQueue.Dequeue();
          if (consumerQueue.Count == 0)
            consumerQueueHasItems.Reset();
        }

        // The item is consumed outside the lock so that producers are not blocked. Non-critical
        // exceptions thrown by the call are logged, and the loop moves on to the next item.
        try
        {
          consumer.ConsumeAsync(consumableObject);
        }
        catch (Exception ex) when (!ex.IsCritical())
        {
          Log.Error($"{nameof(SingleConsumerQueue<T>)}: {nameof(ConsumerThreadProc)}() failed.", ex);
        }
      }
    }

    public void Enqueue(T consumableObject)
    {
      // Verify.State rejects Enqueue once Dispose has been called.
      Verify.State.IsNotDisposed(this, IsDisposed);

      lock (SyncRoot)
      {
        _consumerQueue.Enqueue(consumableObject);
        _consumerQueueHasItems.Set();
      }
    }

    public bool IsDisposed { get; private set; }

    /// <summary>
    /// Performs tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    public void Dispose()
    {
      // Repeated calls do nothing. The consumer thread, not this method, disposes the events after
      // it sees exit.
      if (!IsDisposed)
      {
        _exit.Set();
        IsDisposed = true;
      }
    }

    sealed class ConsumerThreadProcState
    {
      [NotNull]
      public IConsumer<T> Consumer { get; }

      [NotNull]
      public Queue<T> ConsumerQueue { get; }

      [NotNull]
      public ManualResetEvent ConsumerQueueHasItems { get; }

      [NotNull]
      public ManualResetEvent Exit { get; }

      public ConsumerThreadProcState(IConsumer<T> consumer, Queue<T> consumerQueue, ManualResetEvent queueHasItems, ManualResetEvent exit)
      {
        Verify.Argument.IsNotNull(consumer, nameof(consumer));
        Verify.Argument.IsNotNull(consumerQueue, nameof(consumerQueue));
        Verify.Argument.IsNotNull(queueHasItems, nameof(queueHasItems));
        Verify.Argument.IsNotNull(exit, nameof(exit));

        Consumer = consumer;
        ConsumerQueue = consumerQueue;
        ConsumerQueueHasItems = queueHasItems;
        Exit = exit;
      }
    }
  }
}
