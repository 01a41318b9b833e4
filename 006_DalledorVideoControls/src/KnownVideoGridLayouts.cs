/*
 * Provides the predefined grid layouts as shared singletons, plus a read-only list of them.
 */
using System;
using System.Collections.Generic;

namespace Dalledor.Video.Controls
{
	public static class KnownVideoGridLayouts
	{
		/// <summary>
		/// Default returns the same Regular1x1 instance, so the first entry of List is that object
		/// rather than a copy.
		/// </summary>
		public static IVideoGridLayout Default => Regular1x1;

		public static IVideoGridLayout Regular1x1 { get; } = new UniformGridLayout(1, 1);
		public static IVideoGridLayout Regular1x2 { get; } = new UniformGridLayout(1, 2);
		public static IVideoGridLayout Regular1x3 { get; } = new UniformGridLayout(1, 3);
		public static IVideoGridLayout Regular2x2 { get; } = new UniformGridLayout(2, 2);
		public static IVideoGridLayout Regular2x3 { get; } = new UniformGridLayout(2, 3);
		public static IVideoGridLayout Regular4x4 { get; } = new UniformGridLayout(4, 4);
		public static IVideoGridLayout Partial4x4With2x2 { get; } = new PartialGridLayout(4, 4, 2, 2);
		public static IVideoGridLayout Partial4x4With3x3 { get; } = new PartialGridLayout(4, 4, 3, 3);

		/// <summary>
		/// Static initializers run in textual order, so every property above has a value before
		/// this list is built. The list puts Partial4x4With3x3 ahead of Partial4x4With2x2, and
		/// wrapping it with AsReadOnly stops callers from replacing entries.
		/// </summary>
		public static IReadOnlyList<IVideoGridLayout> List { get; }
			= Array.AsReadOnly<IVideoGridLayout>(new[] { Default, Regular1x2, Regular1x3, Regular2x2, Regular2x3, Regular4x4, Partial4x4With3x3, Partial4x4With2x2 });
	}
}
