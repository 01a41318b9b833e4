/*
 * Base class for per-format image renderers. Update pushes an ImageData into the shared textures
 * through the subclass's UpdateCore and records its size. Render then draws a source rectangle of
 * that image into a target rectangle. GetSourceBounds divides by the recorded ImageSize, so a
 * successful Update must come before Render. UpdateAndRender chains the two and skips drawing when
 * the upload fails.
 */
using System.Drawing;
using System.Runtime.CompilerServices;

namespace Dalledor.Imaging.Widgets.OpenGL;

using static ImageDataDisplayWidget;

using Dalledor.OpenGL;

internal abstract class FormatRenderer
{
    /// <summary>
    /// Normalized rectangle covering the whole texture, returned when the source is exactly the
    /// full image.
    /// </summary>
    private static readonly RectangleF DefaultSourceBounds = new(0, 0, 1, 1);

    public FormatRenderer(
        Textures textures,
        OpenGLRenderProgram program)
    {
        Textures = textures;
        Program = program;
    }

    protected Size ImageSize { get; set; }

    protected Textures Textures { get; }

    protected OpenGLRenderProgram Program { get; }

    /// <summary>
    /// Ceiling division for subsampled plane sizes: Reduce(5, 2) = (5 + 1) / 2 = 3, so an odd width
    /// still covers its last column.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    protected static int Reduce(int n, int k) => (n + (k - 1)) / k;

    /// <summary>
    /// Smooth selects linear filtering; otherwise nearest filtering keeps magnified pixels as sharp
    /// blocks. Callers apply this before binding the texture.
    /// </summary>
    protected static void BeforeTextureBind(Texture2D texture, RenderOptions options)
    {
        if (options.Smooth)
        {
            texture.MinFilter = TextureMinFilter.Linear;
            texture.MagFilter = TextureMagFilter.Linear;
        }
        else
        {
            texture.MinFilter = TextureMinFilter.Nearest;
            texture.MagFilter = TextureMagFilter.Nearest;
        }
    }

    /// <summary>
    /// ImageSize is set only when the upload succeeds and is reset to empty when it fails, so it
    /// tracks what the textures hold.
    /// </summary>
    public bool Update(ImageData imageData)
    {
        if (!UpdateCore(imageData))
        {
            ImageSize = Size.Empty;
            return false;
        }

        ImageSize = new(imageData.Width, imageData.Height);
        return true;
    }

    /// <summary>
    /// Converts a pixel rectangle to texture coordinates by dividing by ImageSize: source (100, 50,
    /// 200, 100) in a 400x200 image gives (0.25, 0.25, 0.5, 0.5).
    /// </summary>
    protected RectangleF GetSourceBounds(Rectangle source)
    {
        if (source.X == 0 && source.Y == 0)
        {
            if (source.Width == ImageSize.Width)
            {
                if (source.Height == ImageSize.Height)
                {
                    return DefaultSourceBounds;
                }
            }
        }

        return new(
            (float)source.X / ImageSize.Width,
            (float)source.Y / ImageSize.Height,
            (float)source.Width / ImageSize.Width,
            (float)source.Height / ImageSize.Height);
    }

    protected abstract bool UpdateCore(ImageData imageData);

    public virtual bool UpdateAndRender(
        ImageData imageData,
        Rectangle source,
        Rectangle target,
        Rectangle viewport,
        float[] projectionMatrix,
        RenderOptions options)
    {
        if (!Update(imageData))
        {
            return false;
        }

        Render(source, target, viewport, projectionMatrix, options);
        return true;
    }

    public abstract void Render(
        Rectangle source,
        Rectangle target,
        Rectangle viewport,
        float[] projectionMatrix,
        RenderOptions options);
}
