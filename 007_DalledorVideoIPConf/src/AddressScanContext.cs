using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;

namespace Dalledor.Video.IPConf
{
    /// <summary>
    /// Context of scanning process for specified IP address
    /// </summary>
    sealed class AddressScanContext : IAddressScanContext, IAddressScanResult
    {
        /// <summary>
        /// Holds one result per result type. A later SetResult of the same type replaces the
        /// earlier one.
        /// </summary>
        private readonly Dictionary<Type, object> _results;

        /// <summary>
        /// Initializes a new instance of the <see cref="AddressScanContext" /> class.
        /// </summary>
        /// <param name="address">The target address.</param>
        /// <param name="auth">The auth.</param>
        /// <param name="options">The options.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="address" />
        /// or
        /// <paramref name="options" />
        /// is null.
        /// </exception>
        public AddressScanContext(IPAddress address, AddressScanAuth auth, AddressScanOptions options)
        {
            // Auth is not checked here, because scans without credentials are allowed.
            Verify.Argument.IsNotNull(address, nameof(address));
            Verify.Argument.IsNotNull(options, nameof(options));
            Address = address;
            Auth = auth;
            Options = options;
            _results = new Dictionary<Type, object>();
        }

        /// <summary>
        /// Gets the target address.
        /// </summary>
        public IPAddress Address { get; }

        /// <summary>
        /// Gets the auth.
        /// </summary>
        public AddressScanAuth Auth { get; }

        /// <summary>
        /// Gets the options.
        /// </summary>
        public AddressScanOptions Options { get; }

        /// <summary>
        /// Gets the results of specified scanner.
        /// </summary>
        public IEnumerable Results => _results.Values;

        /// <summary>
        /// Gets the result of specified type.
        /// </summary>
        /// <typeparam name="T">Type of result.</typeparam>
        /// <returns>The result if specified type was set or <see langword="null" />.</returns>
        public T GetResult<T>() where T : class
        {
            // Returns null when nothing of that type was stored, or when the stored value was
            // null.
            if (!_results.TryGetValue(typeof(T), out var result)) return null;
            return result as T;
        }

        /// <summary>
        /// Stores the result of scanning operation performed by an implementation of <see cref="IServiceScanner" />.
        /// </summary>
        /// <typeparam name="T">Type of result.</typeparam>
        /// <param name="result">The result.</param>
        public void SetResult<T>(T result) where T : class
        {
            // The key is the static type argument T, not the runtime type, so a result must be
            // read back with the same T it was stored with.
            _results[typeof(T)] = result;
        }
    }
}
