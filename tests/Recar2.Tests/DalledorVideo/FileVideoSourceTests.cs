using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Dalledor.Imaging;
using Dalledor.IPL;
using Dalledor.Setup;
using Dalledor.Video;
using Xunit;

namespace Recar2.Tests.DalledorVideo
{
	// A video channel fed from a file: an AVI file recorded with AviVideoFile is played by
	// FileVideoSource, which fills the attached matrix frame by frame.
	public class FileVideoSourceTests : IDisposable
	{
		private readonly string _path = Path.Combine(Path.GetTempPath(), "fvs-" + Guid.NewGuid().ToString("N") + ".avi");

		public void Dispose()
		{
			File.Delete(_path);
		}

		private static ColorMatrix Frame(int k)
		{
			var m = new ColorMatrix(8, 4);
			for (int y = 0; y < 4; y++)
				for (int x = 0; x < 8; x++)
					m.SetPixel(x, y, new Color24((byte)(30 * k), (byte)(x * 20), (byte)(y * 50)));
			return m;
		}

		[Fact]
		public void PlaysTheRecordedFramesInOrderAndStopsAtTheEnd()
		{
			using (var file = AviVideoFile.CreateFile(_path, 8, 4, BitCount.RGB24))
			{
				for (int k = 0; k < 3; k++)
					file.AddFrame(Frame(k));
			}

			using (var source = new FileVideoSource(new DefaultVideoFileFactory()) { FullName = _path })
			{
				var shown = new ColorMatrix();
				source.AttachMatrix(shown);
				var updates = 0;
				source.MatrixUpdated += (s, e) => updates++;

				source.Open();
				Assert.Equal(VideoSourceState.Opened, source.State);
				Assert.Equal(3, source.Count);
				Assert.Equal(Frame(0).GetPixel(5, 2), shown.GetPixel(5, 2));

				Assert.True(source.GoNext());
				Assert.True(source.GoNext());
				Assert.Equal(2, source.Current);
				Assert.Equal(Frame(2).GetPixel(7, 3), shown.GetPixel(7, 3));
				Assert.False(source.GoNext());
				Assert.Equal(3, updates);

				source.Close();
				Assert.Equal(VideoSourceState.Closed, source.State);
			}
		}

		[Fact]
		public void BitmapContainerRecordedFrameByFrameComesBack()
		{
			var path = Path.ChangeExtension(_path, ".bmp");
			try
			{
				var file = new DefaultVideoFileFactory().Create(path, false);
				file.Create(384, 4, BitCount.RGB24);
				var frames = new[] { new ColorMatrix(384, 4), new ColorMatrix(384, 4) };
				frames[0].SetPixel(383, 3, new Color24(1, 2, 3));
				frames[1].SetPixel(0, 0, new Color24(200, 100, 50));
				foreach (var frame in frames)
					file.AddFrame(frame);
				file.Close();

				file.Open();
				Assert.Equal(2, file.Count);
				var read = new ColorMatrix();
				file.GetFrame(read, 1);
				Assert.Equal(384, read.Width);
				Assert.Equal(frames[1].GetPixel(0, 0), read.GetPixel(0, 0));
				file.GetFrame(read, 0);
				Assert.Equal(frames[0].GetPixel(383, 3), read.GetPixel(383, 3));
				file.Close();
			}
			finally
			{
				File.Delete(path);
			}
		}

		private sealed class RecordingFactory : IVideoFileFactory
		{
			private readonly DefaultVideoFileFactory _factory = new DefaultVideoFileFactory();
			public VideoFile Last;
			public IEnumerable<Type> SupportedMatrixTypes => _factory.SupportedMatrixTypes;
			public IEnumerable<IImageMatrix> CreateSupportedMatrixes() => _factory.CreateSupportedMatrixes();
			public VideoFile Create(string fullName, bool palettePresent) => Last = _factory.Create(fullName, palettePresent);
		}

		[Fact]
		public void SetupPanelClosedWithoutApplyClosesTheFileItPreviewed()
		{
			using (var file = AviVideoFile.CreateFile(_path, 8, 4, BitCount.RGB24))
				file.AddFrame(Frame(0));

			var factory = new RecordingFactory();
			using (var source = new FileVideoSource(new DefaultVideoFileFactory()) { FullName = _path })
			using (var form = new SingleControlSetupForm(new FileVideoSetupControl(source, factory)))
			{
				form.Show();
				Assert.True(factory.Last.IsOpen);
				form.Close();
				Assert.False(factory.Last.IsOpen);
			}
		}

		// The file source's setup panel previews frame 0, and 053's distortion panel over the same
		// source shows its frames; both pictures are 018's Image control in its default renderer.
		// The frame is grey, as the distortion panel takes a grey Matrix from a closed source.
		[Fact]
		public void SetupPanelsShowTheFilesFrame()
		{
			var frame = new ColorMatrix(32, 24);
			for (int y = 0; y < 24; y++)
				for (int x = 0; x < 32; x++)
					frame[x, y] = new Color24(0x60, 0x60, 0x60);
			using (var file = AviVideoFile.CreateFile(_path, 32, 24, BitCount.RGB24))
				file.AddFrame(frame);

			using (var source = new FileVideoSource(new DefaultVideoFileFactory()) { FullName = _path })
			using (var fileForm = new SingleControlSetupForm(new FileVideoSetupControl(source, new DefaultVideoFileFactory())))
			using (var distortionForm = new SingleControlSetupForm(new CorrectDistortionAlg().CreateSetupControls(source).Single()))
			{
				fileForm.Show();
				distortionForm.Show();
				source.Open();
				foreach (var form in new[] { fileForm, distortionForm })
				{
					var picture = form.Controls.Find("_imgPreview", true).Single();
					using (var bitmap = new Bitmap(400, 300))
					{
						picture.DrawToBitmap(bitmap, new Rectangle(0, 0, picture.Width, picture.Height));
						Assert.Equal(Color.FromArgb(0x60, 0x60, 0x60).ToArgb(), bitmap.GetPixel(picture.Width / 2, picture.Height / 2).ToArgb());
					}
				}
			}
		}
	}
}
