using System;
using Dalledor.Localization;
using Dalledor.Setup;
using Dalledor.Verify;

namespace Dalledor.Video
{
	/// <summary>
	/// Links this provider to the class that saves and loads the settings of its sources.
	/// </summary>
	[VideoSourceConfiguration(typeof(DirectoryVideoSourceConfiguration))]
	public sealed class DirectoryVideoSourceProvider : IVideoSourceProvider
	{
		#region Constructors

		/// <summary>
		/// Loads the localization resources of the assembly.
		/// </summary>
		static DirectoryVideoSourceProvider()
		{
			// Runs before any member is used, so Name and Description find their localized
			// strings.
			Locales.LoadFromAssembly(typeof(DirectoryVideoSourceProvider).Assembly);
		}

		#endregion

		static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Dalledor.Video.DirectoryVideoSourceProvider");

		static string GetLocalizedString(string stringId, string fallback = null)
		{
			return Locale.Current.GetString(LocalizationScope + stringId, fallback);
		}

		public IVideoSource CreateVideoSource()
		{
			// Each call returns a new source with default settings and no folder.
			return new DirectoryVideoSource();
		}

		/// <summary>
		/// Gets the type of <see cref="DirectoryVideoSource"/>.
		/// </summary>
		public Type SourceType
		{
			get { return typeof(DirectoryVideoSource); }
		}

		public ISetupControl CreateSetupControl(IVideoSource source)
		{
			Argument.IsNotNull(source, "source");
			// Checked first, so a wrong source is rejected by the argument check rather than by
			// the cast.
			Argument.IsOfType<DirectoryVideoSource>(source, "source");
			return new DirectoryVideoSourceSetupControl((DirectoryVideoSource)source);
		}

		/// <summary>
		/// Gets a created <see cref="IVideoSource"/> name.
		/// </summary>
		public string Name
		{
			get { return GetLocalizedString("ProviderName"); }
		}

		/// <summary>
		/// Gets a created <see cref="IVideoSource"/> description.
		/// </summary>
		public string Description
		{
			get { return GetLocalizedString("ProviderDescription"); }
		}

		/// <summary>
		/// Gets a string representation of the current instance.
		/// </summary>
		/// <returns>A string representation of the current instance.</returns>
		public override string ToString()
		{
			return Name;
		}
	}
}
