/*
 * Uploads 8-bit grayscale frames into the single packed texture and draws them with the same
 * grayscale program as Y16.
 */
using Dalledor.OpenGL;

namespace Dalledor.Imaging.Widgets.OpenGL;
internal sealed class Y8Renderer : PackedRenderer
{
	public Y8Renderer(Textures textures, RenderResources resources)
		: base(textures, resources.GrayscaleRenderProgram)
	{
	}

	private static bool UploadSlice(Texture2D texture, int width, int height, ImageDataSlice slice)
	{
		if (!texture.Bind(force: true))
		{
			return false;
		}
		texture.UploadImage(width, height, slice.Stride, 1, slice.Pointer, InternalFormat.R8, Dalledor.OpenGL.PixelFormat.Red, PixelType.UnsignedByte);
		return true;
	}

	protected override bool UpdateCore(ImageData imageData)
	{
		if (!UploadSlice(base.Texture, imageData.Width, imageData.Height, imageData.Slice0))
		{
			return false;
		}
		// The texture is unbound after the upload; Render binds it again when drawing.
		Gl.BindTexture(TextureTarget.Texture2D, 0u);
		return true;
	}
}
