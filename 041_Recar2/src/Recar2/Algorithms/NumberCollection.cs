namespace Recar2.Algorithms
{
    using Dalledor;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Represents a collection of recognized appropriate license plate numbers.
    /// </summary>
    sealed class NumberCollection : IDisposable
    {
        private readonly List<NumbersByStencil> _numbers;
        private readonly Dictionary<PlateStencil, NumbersByStencil> _lookup;
        private bool _isDisposed;

        /// <summary>
        /// Initializes a new collection.
        /// </summary>
        public NumberCollection(IEnumerable<NumbersByStencil> numbers, DateTime frameTimeStamp)
        {
            Verify.Argument.IsNotNull(numbers, nameof(numbers));

            // A duplicate stencil in the input makes the dictionary throw, so each stencil may
            // appear only once.
            _numbers = new List<NumbersByStencil>(numbers);
            _lookup = new Dictionary<PlateStencil, NumbersByStencil>();
            foreach (var item in _numbers)
            {
                _lookup.Add(item.Stencil, item);
            }

            this.LastFrameTimeStamp = frameTimeStamp;
        }

        /// <summary>
        /// Finds a collection of recognized license plate numbers having the specified stencil.
        /// </summary>
        public NumbersByStencil FindForStencil(PlateStencil stencil)
        {
            Verify.Argument.IsNotNull(stencil, nameof(stencil));
            Verify.State.IsNotDisposed(this, _isDisposed);

            // Returns null when no numbers exist for the stencil.
            _lookup.TryGetValue(stencil, out NumbersByStencil result);
            return result;
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            // Dispose can be called more than once; only the first call disposes the items.
            if (!_isDisposed)
            {
                _isDisposed = true;
                foreach (var item in _numbers)
                {
                    item.Dispose();
                }
            }
        }

        /// <summary>
        /// Appends a new item to the collection.
        /// </summary>
        public void Add(NumbersByStencil numbersByStencil, DateTime frameTimeStamp)
        {
            Verify.State.IsNotDisposed(this, _isDisposed);

            // The lookup is filled before the list so that a duplicate stencil throws before the
            // list is changed.
            this._lookup.Add(numbersByStencil.Stencil, numbersByStencil);
            this._numbers.Add(numbersByStencil);

            // The timestamp only moves forward, so frames added out of order never move it back.
            if (frameTimeStamp > this.LastFrameTimeStamp)
                LastFrameTimeStamp = frameTimeStamp;
        }

        /// <summary>
        /// Returns a textual representation of the instance.
        /// </summary>
        /// <returns>A textual representation of this type.</returns>
        public override string ToString()
        {
            return string.Format("Count: {0}, TimeStamp: {1:HH:mm:ss.ffff}", _numbers.Count, this.LastFrameTimeStamp);
        }

        /// <summary>
        /// A list of recognized appropriate license plate numbers grouped in a particular way (by stencil in this case).
        /// </summary>
        [NotNull]
        public IReadOnlyList<NumbersByStencil> Numbers { get { return this._numbers; } }
        
        /// <summary>
        /// Gets the value of the last <see cref="FrameData.Timestamp"/> of frames being added to the collection.
        /// </summary>
        public DateTime LastFrameTimeStamp { get; private set; }
    }
}
