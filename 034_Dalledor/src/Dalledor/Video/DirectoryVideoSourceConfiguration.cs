/*
 * Saves and restores the five settings of a DirectoryVideoSource through the object storage writer
 * and reader, using the source's current values as fallbacks for missing parameters.
 */
using Dalledor.Imaging;
using Dalledor.Storage;
using Dalledor.Localization;
using Dalledor.Verify;

namespace Dalledor.Video
{
	public class DirectoryVideoSourceConfiguration : VideoSourceConfiguration<DirectoryVideoSource>
	{
		protected override void SaveVideoSourceConfigurationCore(DirectoryVideoSource videoSource, IObjectStorageWriter writer)
		{
			writer.WriteParameter("Directory", "Value", videoSource.Directory);
			writer.WriteParameter("Extensions", "Value", videoSource.Extensions);
			writer.WriteParameter("Repeat", videoSource.Repeat);
			writer.WriteParameter("FrameDelay", videoSource.FrameDelay);
			writer.WriteParameter("FrameRepeat", videoSource.FrameRepeat);
		}

		protected override void LoadVideoSourceConfigurationCore(DirectoryVideoSource videoSource, IObjectStorageReader reader)
		{
			// Directory is read first. The Extensions and FrameRepeat setters below each rescan
			// the folder, so the final file list reflects every loaded value.
			videoSource.Directory = reader.TryReadParameter("Directory", "Value", videoSource.Directory);
			videoSource.Extensions = reader.TryReadParameter("Extensions", "Value", videoSource.Extensions);
			videoSource.Repeat = reader.TryReadParameter("Repeat", videoSource.Repeat);
			videoSource.FrameDelay = reader.TryReadParameter("FrameDelay", videoSource.FrameDelay);
			videoSource.FrameRepeat = reader.TryReadParameter("FrameRepeat", videoSource.FrameRepeat);
		}

		public DirectoryVideoSourceConfiguration() : base(false) { }
	}
}
