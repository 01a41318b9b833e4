using System;
namespace Dalledor.Video.IPConf
{
    /// <summary>
    /// Extensions and functions for <see cref="IAddressScanContext" /> and <see cref="IAddressScanResult" />.
    /// </summary>
    public static class AddressScanContextExtensions
    {
        /// <summary>
        /// Evaluates if specified context contains non-null result of type <typeparamref name="T" />
        /// and optionally if it matches criteria of <paramref name="predicate" />.
        /// </summary>
        /// <typeparam name="T">Type of result.</typeparam>
        /// <param name="context">The context.</param>
        /// <param name="predicate">The predicate.</param>
        /// <returns><see langword="true" /> if matched; or <see langword="false" /> otherwise.</returns>
        public static bool HasResult<T>(this IAddressScanContext context, Predicate<T> predicate = null) where T : class
        {
            // Scanners use this to skip work unless an earlier scanner produced a matching result,
            // for example a successful ping.
            var result = context.GetResult<T>();
            return result != null && (predicate == null || predicate(result));
        }

        /// <summary>
        /// Evaluates if specified results contain non-null result of type <typeparamref name="T" />
        /// and optionally if it matches criteria of <paramref name="predicate" />.
        /// </summary>
        /// <typeparam name="T">Type of result.</typeparam>
        /// <param name="context">The result.</param>
        /// <param name="predicate">The predicate.</param>
        /// <returns><see langword="true" /> if matched; or <see langword="false" /> otherwise.</returns>
        public static bool HasResult<T>(this IAddressScanResult context, Predicate<T> predicate = null) where T : class
        {
            // Same check as above, for a finished result rather than a live context.
            var result = context.GetResult<T>();
            return result != null && (predicate == null || predicate(result));
        }
    }
}
