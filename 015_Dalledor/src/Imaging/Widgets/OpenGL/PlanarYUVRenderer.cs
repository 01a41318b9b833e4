/*
 * Draws planar YUV frames held in three single-channel textures: full-size luma in Texture0, and
 * two chroma planes reduced by the given width and height ratios in Texture1 and Texture2.
 * UpdateCore only uploads the planes, Render binds the textures on units 0 to 2 and draws with the
 * planar YUV program, and UpdateAndRender uploads and draws in one pass. When a bind fails, the
 * units already bound are cleared before the method returns.
 */
using System.Drawing;
using Dalledor.OpenGL;

namespace Dalledor.Imaging.Widgets.OpenGL;
internal sealed class PlanarYUVRenderer : FormatRenderer
{
	private const int TexturesCount = 3;

	public int ChromaWidthRatio { get; }

	public int ChromaHeightRatio { get; }

	public PlanarYUVRenderer(Textures textures, RenderResources resources, int chromaWidthRatio, int chromaHeightRatio)
		: base(textures, resources.PlanarYUVRenderProgram)
	{
		ChromaWidthRatio = chromaWidthRatio;
		ChromaHeightRatio = chromaHeightRatio;
	}

	private static bool TryUploadSlice(Texture2D texture, int width, int height, ImageDataSlice slice)
	{
		if (!texture.Bind(force: true))
		{
			return false;
		}
		// Each plane holds one byte per sample and is uploaded as an R8 red-channel texture using
		// the slice's own stride.
		texture.UploadImage(width, height, slice.Stride, 1, slice.Pointer, InternalFormat.R8, Dalledor.OpenGL.PixelFormat.Red, PixelType.UnsignedByte);
		return true;
	}

	protected override bool UpdateCore(ImageData imageData)
	{
		try
		{
			if (!TryUploadSlice(base.Textures.Texture0, imageData.Width, imageData.Height, imageData.Slice0))
			{
				return false;
			}
			// Both chroma planes get the same size, derived from the luma size by Reduce with the
			// ratios.
			int width = Reduce(imageData.Width, ChromaWidthRatio);
			int height = Reduce(imageData.Height, ChromaHeightRatio);
			if (!TryUploadSlice(base.Textures.Texture1, width, height, imageData.Slice1))
			{
				return false;
			}
			if (!TryUploadSlice(base.Textures.Texture2, width, height, imageData.Slice2))
			{
				return false;
			}
		}
		finally
		{
			// The active texture unit is not changed here, so only the current unit's binding is
			// cleared.
			Gl.BindTexture(TextureTarget.Texture2D, 0u);
		}
		return true;
	}

	/// <summary>
	/// Render and UpdateAndRender call this with unit 2 still active. The first call clears unit 2,
	/// then units 1 and 0 are cleared, which leaves unit 0 active.
	/// </summary>
	private static void UnbindTextures()
	{
		Gl.BindTexture(TextureTarget.Texture2D, 0u);
		for (int i = 1; i >= 0; i--)
		{
			Gl.ActiveTexture(TextureUnit.Texture0 + i);
			Gl.BindTexture(TextureTarget.Texture2D, 0u);
		}
	}

	public override void Render(Rectangle source, Rectangle target, Rectangle viewport, float[] projectionMatrix, ImageDataDisplayWidget.RenderOptions options)
	{
		for (int i = 0; i < TexturesCount; i++)
		{
			Texture2D texture = base.Textures[i];
			BeforeTextureBind(texture, options);
			Gl.ActiveTexture(TextureUnit.Texture0 + i);
			// A failed bind clears the units already bound, from i − 1 down to 0, and nothing is
			// drawn.
			if (!texture.Bind(force: false))
			{
				for (int j = i - 1; j >= 0; j--)
				{
					Gl.ActiveTexture(TextureUnit.Texture0 + j);
					Gl.BindTexture(TextureTarget.Texture2D, 0u);
				}
				return;
			}
		}
		try
		{
			base.Program.Render(projectionMatrix, viewport, GetSourceBounds(source), target);
		}
		finally
		{
			UnbindTextures();
		}
	}

	public override bool UpdateAndRender(ImageData imageData, Rectangle source, Rectangle target, Rectangle viewport, float[] projectionMatrix, ImageDataDisplayWidget.RenderOptions options)
	{
		// Each plane is uploaded with its own unit active, so after the uploads units 0, 1 and 2
		// hold Y, U and V ready for drawing without a second bind.
		Gl.ActiveTexture(TextureUnit.Texture0);
		BeforeTextureBind(base.Textures.Texture0, options);
		if (!TryUploadSlice(base.Textures.Texture0, imageData.Width, imageData.Height, imageData.Slice0))
		{
			return false;
		}
		int width = Reduce(imageData.Width, ChromaWidthRatio);
		int height = Reduce(imageData.Height, ChromaHeightRatio);
		Gl.ActiveTexture(TextureUnit.Texture1);
		BeforeTextureBind(base.Textures.Texture1, options);
		if (!TryUploadSlice(base.Textures.Texture1, width, height, imageData.Slice1))
		{
			// The clean-up clears only the units bound so far, from the highest down to 0.
			Gl.ActiveTexture(TextureUnit.Texture0);
			Gl.BindTexture(TextureTarget.Texture2D, 0u);
			return false;
		}
		Gl.ActiveTexture(TextureUnit.Texture2);
		BeforeTextureBind(base.Textures.Texture2, options);
		if (!TryUploadSlice(base.Textures.Texture2, width, height, imageData.Slice2))
		{
			Gl.ActiveTexture(TextureUnit.Texture1);
			Gl.BindTexture(TextureTarget.Texture2D, 0u);
			Gl.ActiveTexture(TextureUnit.Texture0);
			Gl.BindTexture(TextureTarget.Texture2D, 0u);
			return false;
		}
		// ImageSize is set only after all three planes have uploaded.
		base.ImageSize = new Size(imageData.Width, imageData.Height);
		try
		{
			base.Program.Render(projectionMatrix, viewport, GetSourceBounds(source), target);
		}
		finally
		{
			UnbindTextures();
		}
		return true;
	}
}
