using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;

namespace Dalledor.Controls
{
	/// <summary>
	/// An icon drawn at several sizes, each a PNG embedded in an assembly under a name made from
	/// a format with the size as {0}. GetIcon gives the smallest size not below the hint, or the
	/// largest when the hint is above them all; each size is loaded once. A size whose resource
	/// is missing gives null.
	/// </summary>
	public sealed class AssemblyEmbeddedResourceIcon : IIconResource
	{
		private readonly Assembly _assembly;
		private readonly string _nameFormat;
		private readonly int[] _sizes;
		private readonly Dictionary<int, Bitmap> _icons = new Dictionary<int, Bitmap>();

		public AssemblyEmbeddedResourceIcon(Assembly assembly, string nameFormat, params int[] sizes)
		{
			Verify.Argument.IsNotNull(assembly, nameof(assembly));
			Verify.Argument.IsNotNull(nameFormat, nameof(nameFormat));
			Verify.Argument.IsNotNull(sizes, nameof(sizes));

			_assembly = assembly;
			_nameFormat = nameFormat;
			_sizes = (int[])sizes.Clone();
			Array.Sort(_sizes);
		}

		public Bitmap GetIcon(int sizeHint)
		{
			if (_sizes.Length == 0) return null;

			int size = _sizes[_sizes.Length - 1];
			foreach (int candidate in _sizes)
			{
				if (candidate >= sizeHint)
				{
					size = candidate;
					break;
				}
			}

			lock (_icons)
			{
				if (!_icons.TryGetValue(size, out var icon))
				{
					using (Stream stream = _assembly.GetManifestResourceStream(string.Format(_nameFormat, size)))
					using (Bitmap source = stream != null ? new Bitmap(stream) : null)
					{
						icon = source != null ? new Bitmap(source) : null;
					}
					_icons.Add(size, icon);
				}
				return icon;
			}
		}
	}

	/// <summary>
	/// Makes icon resources.
	/// </summary>
	public static class IconResource
	{
		public static IIconResource FromEmbeddedResources(Assembly source, string icons, params int[] iconSizes)
			=> new AssemblyEmbeddedResourceIcon(source, icons, iconSizes);
	}
}
