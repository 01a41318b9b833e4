/*
 * Base class for formats held in a single texture: Render binds Texture0, draws with the format's
 * program and then unbinds it.
 */
using System.Drawing;
using Dalledor.OpenGL;

namespace Dalledor.Imaging.Widgets.OpenGL;
internal abstract class PackedRenderer : FormatRenderer
{
	protected Texture2D Texture => base.Textures.Texture0;

	public PackedRenderer(Textures textures, OpenGLRenderProgram program)
		: base(textures, program)
	{
	}

	public override void Render(Rectangle source, Rectangle target, Rectangle viewport, float[] projectionMatrix, ImageDataDisplayWidget.RenderOptions options)
	{
		BeforeTextureBind(Texture, options);
		// If the bind fails, nothing is drawn; once bound, the texture is unbound in finally even
		// if drawing throws.
		if (Texture.Bind(force: false))
		{
			try
			{
				base.Program.Render(projectionMatrix, viewport, GetSourceBounds(source), target);
			}
			finally
			{
				Gl.BindTexture(TextureTarget.Texture2D, 0u);
			}
		}
	}
}
