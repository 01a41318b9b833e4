/*
 * Uploads the first slice of 24-bit BGR ImageData into the packed renderer's texture, drawn with
 * the shared RGB program. UpdateCore fails if the texture cannot be bound, and unbinds the 2D
 * texture target after a successful upload.
 */
using System;
using Dalledor.OpenGL;

namespace Dalledor.Imaging.Widgets.OpenGL
{
    internal sealed class BGR24Renderer : PackedRenderer
    {
        public BGR24Renderer(Textures textures,
            RenderResources resources)
            : base(textures, resources.RGBRenderProgram)
        {
        }

        static Boolean UploadSlice(Texture2D texture,
            Int32 width, Int32 height, ImageDataSlice slice)
        {
            if (!texture.Bind(true)) { return false; }

            // BGR byte data goes into an Rgb8 texture, with the slice's stride passed along with
            // its pointer.
            texture.UploadImage(
                width, height, slice.Stride,
                3, slice.Pointer,
                InternalFormat.Rgb8, PixelFormat.Bgr, PixelType.UnsignedByte);

            return true;
        }

        protected override Boolean UpdateCore(ImageData imageData)
        {
            if (!UploadSlice(Texture,
                imageData.Width, imageData.Height, imageData.Slice0))
            {
                return false;
            }

            Gl.BindTexture(TextureTarget.Texture2D, 0);

            return true;
        }
    }
}
