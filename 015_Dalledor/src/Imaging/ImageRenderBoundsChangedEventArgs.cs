/*
 * Event data carrying a set of bounds-change flags, with a factory that hands out shared instances
 * for the common flag combinations. Flags is read-only, so one instance can be passed to many
 * handlers without one handler changing what another sees.
 */
namespace Dalledor.Imaging
{
	using System;

	public class ImageRenderBoundsChangedEventArgs : EventArgs
	{
		/// <summary>
		/// One shared, never-changing instance for each of the three combinations handled in
		/// GetCached.
		/// </summary>
		private static readonly ImageRenderBoundsChangedEventArgs 
			_source = new ImageRenderBoundsChangedEventArgs(ImageRenderBoundsChangedFlags.Source);
		private static readonly ImageRenderBoundsChangedEventArgs 
			_target = new ImageRenderBoundsChangedEventArgs(ImageRenderBoundsChangedFlags.Target);
		private static readonly ImageRenderBoundsChangedEventArgs
			_sourceAndTarget = new ImageRenderBoundsChangedEventArgs(ImageRenderBoundsChangedFlags.Source
				| ImageRenderBoundsChangedFlags.Target);

		/// <summary>
		/// Returns a shared instance when flags is exactly Source, exactly Target, or exactly both.
		/// Any other value, including combinations that add further flags, gets a new instance.
		/// Callers must not rely on getting a distinct object.
		/// </summary>
		internal static ImageRenderBoundsChangedEventArgs GetCached(ImageRenderBoundsChangedFlags flags)
		{
			switch (flags)
			{
				case ImageRenderBoundsChangedFlags.Source:
					return _source;
				case ImageRenderBoundsChangedFlags.Target:
					return _target;
				case ImageRenderBoundsChangedFlags.Source | ImageRenderBoundsChangedFlags.Target:
					return _sourceAndTarget;
				default:
					return new ImageRenderBoundsChangedEventArgs(flags);
			}
		}

		public ImageRenderBoundsChangedEventArgs(ImageRenderBoundsChangedFlags flags)
		{
			this.Flags = flags;
		}

		public ImageRenderBoundsChangedFlags Flags { get; }
	}
}
