/*
 * Uploads the first slice of 32-bit BGRX ImageData into the packed renderer's texture, drawn with
 * the shared RGB program. UpdateCore fails if the texture cannot be bind, and unbinds the 2D
 * texture target after a successful upload.
 */
using System;
using Dalledor.OpenGL;

namespace Dalledor.Imaging.Widgets.OpenGL
{
    internal sealed class BGRX32Renderer : PackedRenderer
    {
        public BGRX32Renderer(Textures textures,
            RenderResources resources)
            : base(textures, resources.RGBRenderProgram)
        {
        }

        static Boolean UploadSlice(Texture2D texture,
            Int32 width, Int32 height, ImageDataSlice slice)
        {
            if (!texture.Bind(true)) { return false; }

            // Uploaded as Bgra into an Rgba8 texture, so the fourth byte of each pixel lands in
            // the texture's alpha channel.
            texture.UploadImage(
                width, height, slice.Stride,
                4, slice.Pointer,
                InternalFormat.Rgba8, PixelFormat.Bgra, PixelType.UnsignedByte);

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
