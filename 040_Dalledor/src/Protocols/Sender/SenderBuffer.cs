using System;

namespace Dalledor.Protocols.Sender
{
    /// <summary>
    /// Provides an internal sending buffer for a <see cref="IDataSender"/>.
    /// </summary>
    /// <remarks>
    /// Initializes a new instance of the <see cref="SenderBuffer"/> class with the specified shared buffer provider.
    /// </remarks>
    internal class SenderBuffer
    {
        /// <summary>
        /// The part of ArraySegment still to be copied; it shrinks as Fill copies bytes out.
        /// </summary>
        private ArraySegment<byte> _notSent;

        public SenderBuffer(SharedBufferProvider sharedBufferProvider)
        {
            Verify.Argument.IsNotNull(sharedBufferProvider, nameof(sharedBufferProvider));
            SharedBufferProvider = sharedBufferProvider;
        }

        /// <summary>
        /// Gets the shared buffer provider.
        /// </summary>
        private SharedBufferProvider SharedBufferProvider { get; }

        /// <summary>
        /// Gets the working buffer.
        /// </summary>
        public ArraySegment<byte> ArraySegment { get; private set; }

        /// <summary>
        /// Initializes the internal buffer with new fixed <paramref name="size"/> if required.
        /// </summary>
        /// <param name="size">The requested buffer size.</param>
        /// <remarks>
        /// When the actual size of the buffer is the same as requested one, the internal buffer
        /// will not be reallocated, but just restored.
        /// </remarks>
        public void Initialize(int size)
        {
            Verify.Argument.IsPositive(size, nameof(size));
            var buffer = ArraySegment;

            // A buffer of the same size is reused and only rewound, so no new allocation is made.
            if (buffer.Count == size)
            {
                _notSent = ArraySegment;
            }
            else
            {
                ArraySegment = buffer = SharedBufferProvider.Allocate(size);
                _notSent = buffer;
            }
        }

        /// <summary>
        /// Gets the value indicating whether the data was sent.
        /// </summary>
        public bool IsSent => _notSent.Count == 0;

        /// <summary>
        /// Puts the data into the specified destination.
        /// </summary>
        public void Fill(ref ArraySegment<byte> buffer) => Utility.Copy(ref _notSent, ref buffer);

        /// <summary>
        /// Resets the sending process.
        /// </summary>
        public void Reset() => _notSent = ArraySegment = default(ArraySegment<byte>);
    }
}
