/*
 * Collects per-stencil recognition numbers for one zone together with the latest frame time stamp
 * seen. The constructor copies the initial numbers. Add appends more and only ever moves the time
 * stamp forward. Dispose disposes each collected item and marks the instance, after which Add
 * fails its state check.
 */
using System;
using System.Collections.Generic;
using Dalledor;

namespace Recar2.Algorithms
{
    /// <summary>
    /// Временные результаты распознавания очернений в одной зоне.
    /// </summary>
    internal sealed class TimeStampNumbers : IDisposable
    {
        private readonly List<NumbersByStencil> _numbers;
        private bool _isDisposed;

        public IReadOnlyCollection<NumbersByStencil> Numbers
        {
            get { return _numbers; }
        }

        public DateTime LastFrameTimeStamp { get; private set; }

        public TimeStampNumbers(IEnumerable<NumbersByStencil> numbers, DateTime frameTimeStamp)
        {
            Verify.Argument.IsNotNull(numbers, "numbers");

            _numbers = new List<NumbersByStencil>(numbers);
            LastFrameTimeStamp = frameTimeStamp;
        }

        public void Dispose()
        {
            _isDisposed = true;
            foreach (var number in _numbers)
            {
                number.Dispose();
            }
        }

        public void Add(NumbersByStencil numbersByStencil, DateTime frameTimeStamp)
        {
            Verify.State.IsNotDisposed(this, _isDisposed);

            _numbers.Add(numbersByStencil);
            // An older frame leaves the stamp alone: with 10:00:01 stored, adding a frame from
            // 10:00:00 keeps 10:00:01.
            if (frameTimeStamp > LastFrameTimeStamp)
            {
                LastFrameTimeStamp = frameTimeStamp;
            }
        }

        public override string ToString()
        {
            // Shows the time to ten-thousandths of a second, e.g. "Count: 3, TimeStamp:
            // 14:05:09.1234".
            return string.Format("Count: {0}, TimeStamp: {1:HH:mm:ss.ffff}", _numbers.Count, LastFrameTimeStamp);
        }
    }
}
