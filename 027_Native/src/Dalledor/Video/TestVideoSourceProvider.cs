/*
 * Registers the test video source. It creates TestVideoSource instances and their setup control,
 * and the attribute names TestVideoSourceConfiguration as its configuration type.
 */
using System;
using System.Windows.Forms;
using Dalledor.Localization;
using Dalledor.Setup;

namespace Dalledor.Video
{
	[Obsolete("VideoSource and related types are deprecated. Use IImageSource instead.")]
	[VideoSourceConfigurationAttribute(typeof(TestVideoSourceConfiguration))]
	public sealed class TestVideoSourceProvider : IVideoSourceProvider
	{
		public IVideoSource CreateVideoSource()
		{
			return new TestVideoSource();
		}

		public Type SourceType
		{
			get
			{
				return typeof(TestVideoSource);
			}
		}
		
		public ISetupControl CreateSetupControl(IVideoSource source)
		{
			// The cast throws InvalidCastException for any other source type.
			return new TestVideoSourceSetupControl((TestVideoSource)source);
		}

		public string Name
		{
			// Fixed text, not read from localization; ToString returns it as well.
			get { return "Тестовый источник"; }
		}

		public string Description
		{
			get { return "Видеоисточник для тестирования"; }
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
