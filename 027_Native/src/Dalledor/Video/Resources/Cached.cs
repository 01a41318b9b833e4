/*
 * Loads a set of images from resources embedded in this assembly once, when the class is first
 * used, and hands out the same Bitmap instance on every access. A missing resource throws
 * ArgumentException inside the static initializer, which surfaces as TypeInitializationException
 * on first use. Since instances are shared, disposing one affects every user.
 */
using System;
using System.Drawing;
using System.IO;

namespace Dalledor.Video.Resources
{
	internal static class Cached
	{
		public static Bitmap First { get; } = LoadImage("first", "ico");
		
		public static Bitmap Forward { get; } = LoadImage("forward", "ico");
		
		public static Bitmap Last { get; } = LoadImage("last", "ico");
		
		public static Bitmap Next { get; } = LoadImage("next", "ico");
		
		public static Bitmap Prev { get; } = LoadImage("prev", "ico");
		
		public static Bitmap Rewind { get; } = LoadImage("rewind", "ico");
		
		public static Bitmap Start { get; } = LoadImage("start32", "ico");
		
		public static Bitmap Stop { get; } = LoadImage("stop32", "ico");
		
		public static Bitmap Rotate { get; } = LoadImage("rotate", "png");
		
		public static Bitmap Delay { get; } = LoadImage("delay", "png");

		private static Stream GetResourceStream(string name)
		{
			// For example, "rotate.png" resolves to "Dalledor.Video.Resources.rotate.png". Renaming
			// the namespace parts changes the prefix through nameof.
			var resourceName = $"{nameof(Dalledor)}.{nameof(Video)}.{nameof(Resources)}.{name}";
			return typeof(Cached).Assembly.GetManifestResourceStream(resourceName) ?? throw new ArgumentException($"Resource '{resourceName}' was not found.", nameof(name));
		}

		private static Icon LoadIcon(string name)
		{
			// Reads the resource named by the given name plus ".ico".
			using var stream = GetResourceStream(name + ".ico");
			return new Icon(stream);
		}
		
		private static Bitmap LoadImage(string name, string extension = "png")
		{
			using var stream = GetResourceStream(name + "." + extension);
			// GDI+ needs the source stream for a stream-based Bitmap's whole lifetime. Copying
			// into a second Bitmap lets both the stream and this first bitmap be disposed.
			using var loaded = new Bitmap(stream);
			return new Bitmap(loaded);
		}
	}
}
