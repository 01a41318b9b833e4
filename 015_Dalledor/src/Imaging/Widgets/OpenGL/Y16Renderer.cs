/*
 * Uploads 16-bit grayscale frames into the single packed texture and draws them with the grayscale
 * program.
 */
using Dalledor.OpenGL;

namespace Dalledor.Imaging.Widgets.OpenGL;
internal sealed class Y16Renderer : PackedRenderer
{
	public Y16Renderer(Textures textures, RenderResources resources)
		: base(textures, resources.GrayscaleRenderProgram)
	{
	}

	private static bool UploadSlice(Texture2D texture, int width, int height, ImageDataSlice slice)
	{
		if (!texture.Bind(force: true))
		{
			return false;
		}
		// Uploads two bytes per sample as unsigned shorts into an R16 texture, using the slice's
		// stride, so the sample values are not cut to 8 bits on upload.
		texture.UploadImage(width, height, slice.Stride, 2, slice.Pointer, InternalFormat.R16, Dalledor.OpenGL.PixelFormat.Red, PixelType.UnsignedShort);
		return true;
	}

	protected override bool UpdateCore(ImageData imageData)
	{
		if (!UploadSlice(base.Texture, imageData.Width, imageData.Height, imageData.Slice0))
		{
			return false;
		}
		Gl.BindTexture(TextureTarget.Texture2D, 0u);
		return true;
	}
}
