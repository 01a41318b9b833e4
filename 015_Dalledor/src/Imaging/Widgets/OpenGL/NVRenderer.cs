/*
 * Draws two-plane images. The full-size luma plane goes into an R8 texture on unit 0, and the
 * half-size chroma plane, two channels per texel, goes into an RG8 texture on unit 1. Both are
 * drawn by the program given to the constructor, which is NV12- or NV21-specific. UpdateAndRender
 * is overridden so the planes are uploaded straight into the units used for drawing, which skips
 * the separate bind pass in Render.
 */
using System.Drawing;

namespace Dalledor.Imaging.Widgets.OpenGL;

using static ImageDataDisplayWidget;

using Dalledor.OpenGL;

internal sealed class NVRenderer : FormatRenderer
{
    public NVRenderer(
        Textures textures,
        OpenGLRenderProgram program)
        : base(textures, program)
    {
    }

    /// <summary>
    /// Uploads the luma plane as single-channel bytes. If the texture cannot be bound, nothing is
    /// uploaded and false stops the caller.
    /// </summary>
    private static bool UploadYSlice(Texture2D texture, int width, int height, ImageDataSlice slice)
    {
        if (!texture.Bind(true))
        {
            return false;
        }

        texture.UploadImage(
            width, height,
            slice.Stride, 1,
            slice.Pointer,
            InternalFormat.R8,
            PixelFormat.Red,
            PixelType.UnsignedByte);

        return true;
    }

    /// <summary>
    /// Uploads the chroma plane as two-channel texels, one chroma pair per texel.
    /// </summary>
    private static bool UploadUVSlice(Texture2D texture, int width, int height, ImageDataSlice slice)
    {
        if (!texture.Bind(true))
        {
            return false;
        }

        texture.UploadImage(
            width, height,
            slice.Stride, 2,
            slice.Pointer,
            InternalFormat.RG8,
            PixelFormat.RG,
            PixelType.UnsignedByte);

        return true;
    }

    /// <summary>
    /// The chroma texture size is the image size halved and rounded up: a 1919x1079 image gets a
    /// 960x540 UV texture. The finally block unbinds whatever sits on the active unit, even after a
    /// failed upload.
    /// </summary>
    protected override bool UpdateCore(ImageData imageData)
    {
        try
        {
            if (!UploadYSlice(Textures.Texture0, imageData.Width, imageData.Height, imageData.Slice0))
            {
                return false;
            }

            if (!UploadUVSlice(Textures.Texture1, Reduce(imageData.Width, 2), Reduce(imageData.Height, 2), imageData.Slice1))
            {
                return false;
            }
        }
        finally
        {
            Gl.BindTexture(TextureTarget.Texture2D, 0);
        }

        return true;
    }

    /// <summary>
    /// After Render's loop the active unit is Texture1, so the first call clears unit 1. Unit 0 is
    /// then cleared and left active.
    /// </summary>
    private static void UnbindTextures()
    {
        Gl.BindTexture(TextureTarget.Texture2D, 0);

        Gl.ActiveTexture(TextureUnit.Texture0);
        Gl.BindTexture(TextureTarget.Texture2D, 0);
    }

    public override void Render(
        Rectangle source,
        Rectangle target,
        Rectangle viewport,
        float[] projectionMatrix,
        RenderOptions options)
    {
        // Each plane is bound to the unit of the same index. If a bind fails, the units already
        // bound are cleared in reverse order and nothing is drawn.
        for (int i = 0; i < 2; i++)
        {
            Texture2D texture = Textures[i];

            Gl.ActiveTexture(TextureUnit.Texture0 + i);

            BeforeTextureBind(texture, options);

            if (!texture.Bind(false))
            {
                for (int j = i - 1; j >= 0; j--)
                {
                    Gl.ActiveTexture(TextureUnit.Texture0 + j);
                    Gl.BindTexture(TextureTarget.Texture2D, 0);
                }

                return;
            }
        }

        try
        {
            Program.Render(projectionMatrix, viewport, GetSourceBounds(source), target);
        }
        finally
        {
            UnbindTextures();
        }
    }

    /// <summary>
    /// Sets filters and uploads each plane while its own unit is active, leaving both bound for
    /// drawing. If the chroma upload fails, only unit 0 is cleared. ImageSize is set by hand
    /// because this path bypasses Update.
    /// </summary>
    public override bool UpdateAndRender(
        ImageData imageData,
        Rectangle source,
        Rectangle target,
        Rectangle viewport,
        float[] projectionMatrix,
        RenderOptions options)
    {
        Gl.ActiveTexture(TextureUnit.Texture0);
        BeforeTextureBind(Textures.Texture0, options);
        if (!UploadYSlice(Textures.Texture0, imageData.Width, imageData.Height, imageData.Slice0))
        {
            return false;
        }

        Gl.ActiveTexture(TextureUnit.Texture1);
        BeforeTextureBind(Textures.Texture1, options);
        if (!UploadUVSlice(Textures.Texture1, Reduce(imageData.Width, 2), Reduce(imageData.Height, 2), imageData.Slice1))
        {
            Gl.ActiveTexture(TextureUnit.Texture0);
            Gl.BindTexture(TextureTarget.Texture2D, 0);
            return false;
        }

        ImageSize = new Size(imageData.Width, imageData.Height);

        try
        {
            Program.Render(projectionMatrix, viewport, GetSourceBounds(source), target);
        }
        finally
        {
            UnbindTextures();
        }

        return true;
    }
}
