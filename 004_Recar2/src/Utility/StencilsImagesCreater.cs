/*
 * Renders a sample plate image for every stencil of every model known to a newly created Kernel
 * and saves each one as a file. Output goes to destDirectory/<model Id>/<stencil Id>.<format>.
 * Size, background, opacity and format come from the properties, which must be set before
 * SaveImages runs.
 */
namespace Recar2.Utility
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;

    using Recar2.Controls;

    public sealed class StencilsImagesCreater
    {
        public void SaveImages(string destDirectory)
        {
            Dalledor.Verify.Argument.IsNeitherNullNorEmpty(destDirectory, "destDirectory");

            // A kernel built from default initialization parameters supplies the model list; it is
            // disposed after all images are written.
            using (var kernel = new Core.Kernel(new Core.KernelInitializationParameters(), null))
            {
                foreach (var model in kernel.ModelsSettings.Models)
                {
                    foreach (var boardInfo in model.Stencils)
                    {
                        var modelDirPath = Path.Combine(destDirectory, model.Id);

                        // One folder per model, created on demand.
                        if (!Directory.Exists(modelDirPath))
                            Directory.CreateDirectory(modelDirPath);

                        using (var plateImage = new PlateImage())
                        {
                            plateImage.StencilId = boardInfo.Id;
                            // The stencil's sample text is drawn as the plate number.
                            plateImage.Number = boardInfo.Description.Sample;
                            plateImage.BackColor = this.BackColor;
                            plateImage.Opacity = this.Opacity;

                            using (var image = new Bitmap(this.ImageWidth, this.ImageHeight))
                            {
                                using (var graphics = Graphics.FromImage(image))
                                    plateImage.Paint(graphics, new Rectangle(0, 0, image.Width, image.Height));

                                // The extension is the lower-cased format name; for example,
                                // ImageFormat.Png gives "png".
                                var imagePath = Path.Combine(modelDirPath, boardInfo.Id + "." + this.ImageFormat.ToString().ToLower());

                                image.Save(imagePath, this.ImageFormat);
                            }
                        }
                    }
                }
            }
        }

        public ImageFormat ImageFormat
        {
            get; set;
        } = ImageFormat.Png;

        public int ImageWidth
        {
            get; set;
        } = 400;

        public int ImageHeight
        {
            get; set;
        } = 200;

        public Color BackColor
        {
            get; set;
        } = Color.Transparent;

        public float Opacity
        {
            get; set;
        } = 1f;
    }
}
