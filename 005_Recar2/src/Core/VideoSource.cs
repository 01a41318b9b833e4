/*
 * Keeps a registry of image source factories. VideoSourceManager starts with a default entry built
 * on NullVideoSourceInfo, whose Create returns null, and appends a VideoSourceInfo for each
 * registered factory. Lookups match either the configuration name, ignoring case, or the factory
 * type. VideoSourceInfo resolves its names and description from VideoSourceProviderMetadata,
 * falling back to the factory's own description or type name. Disposing the manager disposes each
 * factory that implements IDisposable and blocks further registration.
 */
using System;
using System.Linq;
using Dalledor;
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;
using Dalledor.Localization;
using Dalledor.Storage;
using Dalledor.Video;
using Dalledor.Video.IPConf;

#pragma warning disable 1591

namespace Recar2.Core
{
	/// <summary>
	/// CreateDefaultVideoSource supplies a display name source, so the default entry never reads
	/// the null interface Description.
	/// </summary>
	internal sealed class NullVideoSourceInfo : IImageSourceFactory
	{
		#region IImageSourceFactory Members

		public IImageSource Create()
		{
			return null;
		}

		public string Description
		{
			get { return Properties.Resources.VIDEOSRC_NULL_DESC; }
		}

		public string Name
		{
			get { return Properties.Resources.VIDEOSRC_NULL_NAME; }
		}

		public Type SourceType
		{
			get { return typeof(object); }
		}

		ImageSourceDescription IImageSourceFactory.Description
		{
			get { return null; }
		}

		#endregion
	}

	public sealed class VideoSourceInfo
	{
		#region Properties

		[NotNull]
		public IImageSourceFactory Factory { get; }

		[NotNull]
		private IStringSource DisplayNameSource { get; }

		[NotNull]
		private IStringSource DescriptionSource { get; }

		[NotNull]
		private IStringSource CategoryNameSource { get; }

		/// <summary>
		/// These values are read from their sources on every access rather than cached.
		/// </summary>
		public String DisplayName => DisplayNameSource.Value;

		public String CategoryName => CategoryNameSource.Value;

		public String Description => DescriptionSource.Value;

		[NotNull]
		public String ConfigurationName { get; }

		[CanBeNull]
		internal StreamCaptureMethodMetadata StreamCaptureMethodMetadata { get; }

		public Boolean IsAdvanced { get; }

		#endregion

		#region Constructors

		/// <summary>
		/// Each missing metadata value gets a fallback. The display name comes from
		/// factory.Description.DisplayName, and description and category become a
		/// ConstantString(null). The configuration name becomes the factory's type name, for
		/// example "FooFactory" for a factory of that class.
		/// </summary>
		public VideoSourceInfo([NotNull] IImageSourceFactory factory, [NotNull] VideoSourceProviderMetadata metadata)
		{
			Verify.Argument.IsNotNull(factory, nameof(factory));
			Verify.Argument.IsNotNull(metadata, nameof(metadata));

			Factory = factory;
			IsAdvanced = metadata.IsAdvanced;
			DisplayNameSource = metadata.DisplayNameSource ?? factory.Description.DisplayName;
			DescriptionSource = metadata.DescriptionSource ?? new ConstantString(null);
			CategoryNameSource = metadata.CategoryNameSource ?? new ConstantString(null);
			ConfigurationName = metadata.ConfigurationName ?? factory.GetType().Name;
			StreamCaptureMethodMetadata = metadata.StreamCaptureMethodMetadata;
		}

		#endregion

		#region Methods

		public override String ToString()
		{
			return Factory.GetType().Name + " : " + DisplayName;
		}

		#endregion
	}

	public sealed class VideoSourceManager : IDisposable
	{
		#region Static Constructors

		/// <summary>
		/// This runs before the first manager is created, so locales are loaded before
		/// CreateDefaultVideoSource builds its LocalizedString values.
		/// </summary>
		static VideoSourceManager()
		{
			Locales.LoadFromAssembly(typeof(VideoSourceManager).Assembly);
		}

		#endregion

		#region Static Fields
		
		private static readonly ILog Log = LogManager.GetLog(typeof (VideoSourceManager));

		#endregion

		#region Fields

		/// <summary>
		/// The list keeps registration order with the default entry first. Lookups use
		/// FirstOrDefault, so when configuration names are duplicated, the earliest registration
		/// wins.
		/// </summary>
		private readonly System.Collections.Generic.LinkedList<VideoSourceInfo> _videoSourcesInfo;

		#endregion

		#region Properties

		public System.Collections.Generic.IEnumerable<VideoSourceInfo> VideoSources
		{
			get { return _videoSourcesInfo; }
		}

		public VideoSourceInfo DefaultVideoSource { get; }

		public Boolean IsDisposed { get; private set; }

		#endregion

		#region Constructors

		internal VideoSourceManager()
		{
			_videoSourcesInfo = new System.Collections.Generic.LinkedList<VideoSourceInfo>();
			// DefaultVideoSource is assigned and added in one expression, which makes it the first
			// element.
			_videoSourcesInfo.AddLast(DefaultVideoSource = CreateDefaultVideoSource());
		}

		#endregion

		#region Methods

		/// <summary>
		/// A non-critical failure in one factory's Dispose is logged and the loop continues. A
		/// critical exception propagates and leaves IsDisposed false. Repeated calls do nothing
		/// once IsDisposed is true.
		/// </summary>
		public void Dispose()
		{
			if (!IsDisposed)
			{
				foreach (var disposable in _videoSourcesInfo.Select(info => info.Factory).OfType<IDisposable>())
				{
					try
					{
						disposable.Dispose();
					}
					catch (Exception ex) when (!ex.IsCritical())
					{
						Log.Error(disposable.GetType().Name + ".Dispose() failed.", ex);
					}
				}
				IsDisposed = true;
			}
		}

		public VideoSourceInfo RegisterVideoSourceProvider([NotNull] IImageSourceFactory factory, VideoSourceProviderMetadata metadata = null)
		{
			Verify.Argument.IsNotNull(factory, nameof(factory));
			Verify.State.IsNotDisposed(this, IsDisposed);

			// The argument is typed as IImageSourceFactory, so this calls the factory overload:
			// the display name comes from factory.Description and the description is empty.
			if (metadata == null)
				metadata = VideoSourceProviderMetadata.FromVideoSourceProvider(factory);

			var info = new VideoSourceInfo(factory, metadata);
			_videoSourcesInfo.AddLast(info);

			return info;
		}

		[CanBeNull]
		public VideoSourceInfo GetVideoSourceProvider([NotNull] string typeName)
		{
			// ConfigurationName is never null after construction, so Equals is safe to call here.
			return _videoSourcesInfo.FirstOrDefault(info => info.ConfigurationName.Equals(typeName, StringComparison.OrdinalIgnoreCase));
		}

		[CanBeNull]
		public VideoSourceInfo GetVideoSourceProvider<T>() where T : IVideoSourceProvider
		{
			// This is a type test on Factory, so the default null factory matches only if it
			// implements T.
			return _videoSourcesInfo.FirstOrDefault(info => info.Factory is T);
		}

		public void SaveConfiguration([NotNull] IObjectStorageWriter writer)
		{
			Verify.Argument.IsNotNull(writer, nameof(writer));
			Verify.State.IsNotDisposed(this, IsDisposed);
		}

		public void LoadConfiguration([NotNull] IObjectStorageReader reader)
		{
			Verify.Argument.IsNotNull(reader, nameof(reader));
			Verify.State.IsNotDisposed(this, IsDisposed);
		}

		private static VideoSourceInfo CreateDefaultVideoSource()
		{
			var scope = new LocalizationScope("Recar2." + nameof (VideoSourceManager));
			return new VideoSourceInfo(
				new NullVideoSourceInfo(),
				new VideoSourceProviderMetadata
				{
					DisplayNameSource = new LocalizedString(scope + "NullVideoSourceName", null),
					DescriptionSource = new LocalizedString(scope + "NullVideoSourceDescription", null)
				});
		}

		#endregion
	}

	public class VideoSourceProviderMetadata
	{
		#region Static Methods

		/// <summary>
		/// Uses the provider's Name and Description as constant strings. ConfigurationName is left
		/// null, so VideoSourceInfo falls back to the type name.
		/// </summary>
		public static VideoSourceProviderMetadata FromVideoSourceProvider([NotNull] IVideoSourceProvider videoSourceProvider)
		{
			Verify.Argument.IsNotNull(videoSourceProvider, nameof(videoSourceProvider));

			return new VideoSourceProviderMetadata
			{
				DisplayNameSource = new ConstantString(videoSourceProvider.Name), 
				DescriptionSource = new ConstantString(videoSourceProvider.Description)
			};
		}

		public static VideoSourceProviderMetadata FromVideoSourceProvider([NotNull] IImageSourceFactory factory)
		{
			Verify.Argument.IsNotNull(factory, nameof(factory));

			return new VideoSourceProviderMetadata
			{
				DisplayNameSource = factory.Description.DisplayName,
				DescriptionSource = new ConstantString(""),
			};
		}

		#endregion

		#region Properties

		public IStringSource DisplayNameSource { get; set; }

		public IStringSource CategoryNameSource { get; set; }

		public IStringSource DescriptionSource { get; set; }

		public StreamCaptureMethodMetadata StreamCaptureMethodMetadata { get; set; }

		/// <summary>
		/// When this is null, VideoSourceInfo uses the factory's type name.
		/// </summary>
		[CanBeNull]
		public String ConfigurationName { get; set; }

		public Boolean IsAdvanced { get; set; }

		#endregion
	}
}
