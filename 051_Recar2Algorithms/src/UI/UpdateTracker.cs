/*
 * Counts nested or concurrent updates of an object. Each BeginUpdate returns a token that
 * increments a shared counter, and disposing the token decrements the counter once. IsUpdating is
 * true while any token remains undisposed.
 */
using System;
using System.Threading;

namespace Recar2.Algorithms.UI;

/// <summary>
/// Сохраняет информацию о количестве одновременных обновлений объекта.
/// </summary>
internal sealed class UpdateTracker
{
    #region Поля и свойства

    private int _counter;
    public bool IsUpdating => _counter > 0;

    #endregion
    #region Публичные методы

    public IDisposable BeginUpdate()
    {
        return new UpdateToken(this);
    }

    #endregion
    #region Вложенный класс

    private sealed class UpdateToken : IDisposable
    {
        #region Конструктор

        public UpdateToken(UpdateTracker tracker)
        {
            Tracker = tracker;
            // The counter is updated atomically, so tokens may be created and disposed on
            // different threads.
            Interlocked.Increment(ref Tracker._counter);
        }

        #endregion
        #region Свойства

        private UpdateTracker Tracker { get; }

        #endregion
        #region Поля

        private int _isDisposed;

        #endregion
        #region Публичные методы

        public void Dispose()
        {
            // The exchange makes Dispose idempotent, so disposing a token twice decrements the
            // counter only once.
            if (Interlocked.Exchange(ref _isDisposed, 1) == 0)
            {
                Interlocked.Decrement(ref Tracker._counter);
            }
        }

        #endregion
    }

    #endregion
}
