using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dalledor;
using Dalledor.Diagnostics.Logs;

namespace Recar2.Core
{
    /// <summary>
    /// Событийная очередь с ограниченной конкурентностью. Обеспечивает последовательный порядок событий.
    /// </summary>
    /// <typeparam name="T">Тип аргументов события.</typeparam>
    internal class LimitedConcurrencyEventQueue<T> : IDisposable
    {
        /// <summary>
        /// Экземпляр <see cref="Action"/> для вызова события.
        /// </summary>
        private readonly Action<T> _invokeEvent;
        
        /// <summary>
        /// Экземпляр <see cref="ILog"/>, используемый для логгирования.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLog(typeof(LimitedConcurrencyEventQueue<T>));
        
        /// <summary>
        /// <see cref="Action"/> / Коллбэк, вызываемый при завершении события.
        /// </summary>
        private readonly Action<T> _onCompleted;
        
        /// <summary>
        /// Объект синхронизации для выполнения операций с очередью аргументов событий и счетчиком выполняемых событий.
        /// </summary>
        private readonly object _syncRoot;
        
        /// <summary>
        /// Экземпляр <see cref="Queue{T}"/>. Отвечает за хранения очереди аргументов текущих событий.
        /// </summary>
        private readonly Queue<T> _queue;

        /// <summary>
        /// Максимальное количество элементов в очереди аргументов событий.
        /// </summary>
        private readonly int _maxCapacity;
        
        /// <summary>
        /// Максимальное количество одновременно выполняющихся событий.
        /// </summary>
        private readonly int _maxConcurrency;
        
        /// <summary>
        /// Целочисленное значение, отражающее количество выполняющихся в данный момент событий.
        /// </summary>
        private int _executingMethodsCount;        

        /// <summary>
        /// Создает новый экземпляр класса <see cref="LimitedConcurrencyEventQueue{T}" /> с заданными параметрами.
        /// </summary>
        /// <param name="invokeEvent">Экземпляр <see cref="Action" />, принимающий аргументы события типа <typeparamref name="T" />.</param>
        /// <param name="onCompleted">Экземпляр <see cref="Action" />, для вызова при завершении события (в момент взятия следующего элемента из очереди).</param>
        /// <param name="maxCapacity">Максимальное количество элементов в очереди аргументов событий.</param>
        /// <param name="maxConcurrency">Максимальное количество выполняющихся в данный момент событий.</param>
        public LimitedConcurrencyEventQueue(Action<T> invokeEvent, Action<T> onCompleted, int maxCapacity, int maxConcurrency = 1)
        {
            // A null completion callback is allowed; only the event action is required.
            Verify.Argument.IsNotNull(invokeEvent, nameof(invokeEvent));
            Verify.Argument.IsNotNegative(maxCapacity, nameof(maxCapacity));
            Verify.Argument.IsPositive(maxConcurrency, nameof(maxConcurrency));
            _invokeEvent = invokeEvent;
            _onCompleted = onCompleted;
            _maxCapacity = maxCapacity;
            _maxConcurrency = maxConcurrency;
            // The capacity is only an initial size hint for the queue; the real limit is enforced
            // in TryAddEvent.
            _queue = new Queue<T>(maxCapacity);
            _syncRoot = new object();
        }
        
        /// <summary>
        /// Предоставляет уведомление о событии объекту <see cref="LimitedConcurrencyEventQueue{T}" />.
        /// </summary>
        /// <param name="eventArgs">Экземпляр <typeparamref name="T"/>, оповещающий о событии.</param>
        /// <param name="argPriority">Приоритет <see cref="EventArgPriority"/> события.</param>
        /// <returns>
        /// Признак, было ли успешно добавлено аргументов события.
        /// </returns>
        public bool TryAddEvent(T eventArgs, EventArgPriority argPriority)
        {
            bool runNow = false;
            lock(_syncRoot)
            {
                if (IsDisposed)
                    return false;
                
                // When a slot is free the event runs on the calling thread, after the lock is released,
                // and blocks until it and any queued events drained after it have finished.
                if (_executingMethodsCount < _maxConcurrency)
                {
                    _executingMethodsCount++;
                    runNow = true;
                }
                else
                {
                    // Capacity 0 means nothing is ever queued, so an event is accepted only if it can
                    // run at once.
                    if (_queue.Count >= _maxCapacity)
                        return false;
                
                    // Low-priority events are refused once the queue holds more than 70% of capacity,
                    // for example more than 7 items when capacity is 10, which keeps the remaining
                    // room for higher priorities.
                    if (argPriority == EventArgPriority.Low && _queue.Count > 0.7 * _maxCapacity)
                        return false;
                
                    _queue.Enqueue(eventArgs);
                }
            }
            if (runNow)
            {
                try
                {
                    Execute(eventArgs);
                }
                catch
                {
                    lock (_syncRoot)
                    {
                        _executingMethodsCount--;
                    }
                    throw;
                }
            }
            return true;
        }
        
        /// <summary>
        /// Вызывает событие, а затем коллбэк его завершения, каждый в своем <see cref="Task" />.
        /// </summary>
        /// <param name="eventArgs">Экземпляр <typeparamref name="T"/>, оповещающий о событии.</param>
        private void Execute(T eventArgs)
        {
            // Each Wait makes the call synchronous, so the event and its completion callback never
            // overlap for the same item.
            Task.Run(() => { _invokeEvent?.Invoke(eventArgs); }).Wait();
            Task.Run(() => { OnCompleted(eventArgs); }).Wait();
        }

        /// <summary>
        /// Вызывает коллбэк и взятие следующего элемента из очереди.
        /// </summary>
        /// <param name="ar">Экземпляр <typeparamref name="T"/>, оповещающий о событии.</param>
        private void OnCompleted(T ar)
        {
            // Runs without the lock; the queue and counter are accessed under the lock below.
            _onCompleted?.Invoke(ar);

            T next;
            lock (_syncRoot)
            {
                if (IsDisposed)
                {
                    _executingMethodsCount--;
                    return;
                }

                if (_queue.Count == 0)
                {
                    _executingMethodsCount--;
                    return;
                }
                next = _queue.Dequeue();
            }
            // Each completion pulls the next queued item, so one running slot drains the queue in
            // FIFO order before its counter is released.
            Execute(next);
        }
        
        /// <summary>
        /// Возвращает признак, был ли текущий объект высвобожден.
        /// </summary>
        public bool IsDisposed { get; private set; }
        
        /// <inheritdoc />
        public void Dispose(){
            if (!IsDisposed)
            {
                lock (_syncRoot)
                {
                    if (!IsDisposed)
                    {
                        // On disposal, queued items that never ran are still passed to the
                        // completion callback so their owners see them finished.
                        if (_onCompleted != null)
                        {
                            while (_queue.Count > 0)
                            {
                                _onCompleted.Invoke(_queue.Dequeue());
                            }
                        }else
                            _queue.Clear();
                        // Set last, so events that arrive during the drain are still checked
                        // against a queue that is not yet disposed.
                        IsDisposed = true;
                    }
                }
            }
        }
    }
}
