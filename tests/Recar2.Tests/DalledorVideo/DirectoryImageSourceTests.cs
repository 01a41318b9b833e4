using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Dalledor.Video;
using Xunit;

namespace Recar2.Tests.DalledorVideo
{
	// A source that shows the images of a directory one by one.
	public class DirectoryImageSourceTests : IDisposable
	{
		private readonly string _directory = Path.Combine(Path.GetTempPath(), "dis-" + Guid.NewGuid().ToString("N"));

		public DirectoryImageSourceTests()
		{
			Directory.CreateDirectory(_directory);
			for (int k = 0; k < 2; k++)
				using (var bitmap = new Bitmap(8, 4))
					bitmap.Save(Path.Combine(_directory, k + ".bmp"), ImageFormat.Bmp);
		}

		public void Dispose()
		{
			Directory.Delete(_directory, true);
		}

		[Fact]
		public void StepsPastTheLastImageWithoutRepeatStayOnTheLastImage()
		{
			using (var source = new DirectoryImageSource())
			{
				source.Parameters = new DirectoryImageSourceParameters(_directory, "bmp", false, 40, 1);

				source.GoLast();
				source.GoNext();
				source.GoNext();

				Assert.Equal(source.Count - 1, source.Current);
			}
		}

		[Fact]
		public void DirectoryVideoSourceStepsPastTheLastImageWithoutRepeatStayOnTheLastImage()
		{
			var source = new DirectoryVideoSource { Repeat = false, Directory = _directory };

			source.GoLast();
			source.GoNext();
			source.GoNext();

			Assert.Equal(source.Count - 1, source.Current);
		}

		[Fact]
		public void DirectoryVideoSourceStartsAgainAfterClose()
		{
			var source = new DirectoryVideoSource { FrameDelay = 1000, Directory = _directory };
			int started = 0;
			source.Started += (sender, e) => started++;

			source.Start();
			source.Close();
			source.Start();
			source.Close();

			Assert.Equal(2, started);
		}
	}
}
