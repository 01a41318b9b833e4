using System;
using System.Buffers;
using System.Runtime.CompilerServices;
using System.Runtime.Intrinsics.X86;

namespace Dalledor.NeuroNet
{
    /// <summary>
    /// Provides methods to create implementations for various data types.
    /// </summary>
    public static class NeuroNet
    {
        /// <summary>
        /// Gets all currently known floating-point implementations factories.
        /// </summary>
        private static readonly INeuroNetFactory<float>[] FloatImplementations = new[]
        {
            NeuroNetFPU_float.Factory,
        };

        /// <summary>
        /// Gets all currently known double floating-point implementations factories.
        /// </summary>
        private static readonly INeuroNetFactory<double>[] DoubleImplementations = new[]
        {
            NeuroNetSSE2_double.Factory,
            NeuroNetFPU_double.Factory,
        };

        /// <summary>
        /// Tries to find suitable factory from the specified factories list.
        /// </summary>
        /// <param name="implementations">Known factories to search in.</param>
        /// <param name="data">Data to find factory for.</param>
        /// <returns>Suitable factory for specified data or <see langword="null"/> reference when unable to find.</returns>
        private static INeuroNetFactory<T>? TryFindFactory<T>(ReadOnlySpan<INeuroNetFactory<T>> implementations, NeuroData<T> data) where T : unmanaged
        {
            // The first match wins, so the array order sets the preference: faster
            // processor-specific entries come before the portable ones.
            foreach (var implementation in implementations)
            {
                if (implementation.IsSupported && IsAligned(implementation, data))
                {
                    return implementation;
                }
            }

            return default;
        }

        /// <summary>
        /// Gets value indicating whether the specified data is aligned for the neuro network factory.
        /// </summary>
        /// <typeparam name="T">Type of the underlying data. Can be <see cref="float"/> or <see cref="double"/> type.</typeparam>
        /// <param name="factory">Factory to check for.</param>
        /// <param name="data">Data to be checked.</param>
        /// <returns><see langword="true"/> when data is aligned properly; otherwise, <see langword="false"/>.</returns>
        private static bool IsAligned<T>(INeuroNetFactory<T> factory, NeuroData<T> data) where T : unmanaged
        {
            // A requirement of 0 or 1 means any alignment is acceptable.
            if (factory.RequiredDataAlignment <= 1)
            {
                return true;
            }

            // Data aligned to a multiple of the required value also satisfies it, e.g. 32-byte
            // data fits a factory that needs 16.
            return data.DataAlignment % factory.RequiredDataAlignment == 0;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static INeuroNet<T> CastToNeuroNet<T>(object value) where T : unmanaged => (INeuroNet<T>)value;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static INeuroNet<double> CreateImplementation(NeuroData<double> data)
        {
            var factory = TryFindFactory(DoubleImplementations, data);

            if (factory is null)
            {
                // This throws only when no listed factory is both supported on this processor and
                // compatible with the data alignment.
                throw new NotSupportedException("Unable to find suitable implementation for the specified data.");
            }

            return factory.Create(data);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static INeuroNet<float> CreateImplementation(NeuroData<float> data)
        {
            var factory = TryFindFactory(FloatImplementations, data);

            if (factory is null)
            {
                throw new NotSupportedException("Unable to find suitable implementation for the specified data.");
            }

            return factory.Create(data);
        }

        /// <summary>
        /// Creates a new neuro network instance for the specified data.
        /// </summary>
        /// <param name="data">The data required to create a neuro network.</param>
        /// <returns>A newly created neuro network instance.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="data"/> is <see langword="null"/> reference.</exception>
        /// <exception cref="ArgumentException">Specified <paramref name="data"/> is disposed.</exception>
        /// <exception cref="NotSupportedException">No implementations to specified <paramref name="data"/> type found.</exception>
        public static INeuroNet<T> Create<T>(NeuroData<T> data) where T : unmanaged
        {
            if (data is null)
            {
                throw new ArgumentNullException(nameof(data));
            }
            else if (data.IsDisposed)
            {
                throw new ArgumentException("Specified data is disposed.", nameof(data));
            }

            // The pattern match on the concrete data type sends each case to its own factory list;
            // any other T is rejected.
            return data switch
            {
                NeuroData<double> doubleData => CastToNeuroNet<T>(CreateImplementation(doubleData)),
                NeuroData<float> floatData => CastToNeuroNet<T>(CreateImplementation(floatData)),
                _ => throw new NotSupportedException("Specified data type has no known implementations."),
            };
        }
    }
}
