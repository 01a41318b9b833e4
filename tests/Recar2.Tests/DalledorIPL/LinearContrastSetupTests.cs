using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dalledor.Imaging;
using Dalledor.IPL;
using Dalledor.Video;
using Xunit;

namespace Recar2.Tests.DalledorIPL
{
	// Job: the linear contrast setup panel, as 053's LinearContrast provider makes it over a video
	// source: a frame of the source shows in its base picture, an Image control in its default
	// renderer, which draws through ImagingUtility.DrawMatrix.
	public class LinearContrastSetupTests
	{
		private sealed class Frames : ImageProvider
		{
			public override IEnumerable<Type> SupportedMatrixTypes => new[] { typeof(ColorMatrix) };
			public void Show(ColorMatrix frame) => DistributeMatrix(frame);
		}

		[Fact]
		public void PanelShowsTheSourceFrame()
		{
			var frames = new Frames();
			using var form = new Form { ClientSize = new Size(600, 420) };
			var panel = new LinearContrastSetupControl(new LinearContrastAlg(), frames) { Parent = form, Dock = DockStyle.Fill };
			form.Show();
			panel.ControlShow();
			var frame = new ColorMatrix(8, 6);
			for (int y = 0; y < 6; y++)
				for (int x = 0; x < 8; x++)
					frame[x, y] = new Color24(0x20, 0xC0, 0x40);
			frames.Show(frame);

			var picture = panel.Controls.Find("_baseImage", true).Single();
			using var bitmap = new Bitmap(picture.Width, picture.Height);
			picture.DrawToBitmap(bitmap, new Rectangle(Point.Empty, picture.Size));
			Assert.Equal(Color.FromArgb(0x20, 0xC0, 0x40).ToArgb(), bitmap.GetPixel(picture.Width / 2, picture.Height / 2).ToArgb());
		}
	}
}
