using System;
using Dalledor.Http.Net;

namespace Dalledor.Http
{
	/// <summary>
	/// Implements <see cref="IUriMatcher" /> interface that provides matching based on absolute path pattern.
	/// </summary>
	public class PatternAbsolutePathUriMatcher : IUriMatcher
	{
		/// <summary>
		/// Initializes a new instance of <see cref="PatternAbsolutePathUriMatcher" />.
		/// </summary>
		/// <param name="absolutePathPattern">
		/// Absolute path pattern.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <para>- or -</para>
		/// <paramref name="absolutePathPattern" /> is <b>null</b>.
		/// </exception>
		public PatternAbsolutePathUriMatcher(WildcardPattern absolutePathPattern)
		{
			// The pattern is fixed for the matcher's lifetime, and a null pattern is rejected here
			// rather than on the first match.
			Verify.Argument.IsNotNull(absolutePathPattern, "absolutePathPattern");

			this.AbsolutePathPattern = absolutePathPattern;
		}

		/// <summary>
		/// Gets absolute path pattern.
		/// </summary>
		public WildcardPattern AbsolutePathPattern
		{
			get;
		}

		/// <summary>
		/// Verifies whether given URI matched current instance.
		/// </summary>
		/// <param name="uri">
		/// URI value to match.
		/// </param>
		/// <returns>
		/// <b>True</b> if URI matched the expected pattern; otherwise, <b>false</b>.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// <para>- or -</para>
		/// <paramref name="uri" /> is <b>null</b>.
		/// </exception>
		public bool Matches(Uri uri)
		{
			Verify.Argument.IsNotNull(uri, "uri");

			return this.AbsolutePathPattern.Check(uri.AbsolutePath);
		}

		/// <summary>
		/// Returns a string representation for this instance.
		/// </summary>
		/// <returns>
		/// String representation for this instance.
		/// </returns>
		public override string ToString()
		{
			return this.AbsolutePathPattern.ToString();
		}
	}
}
