/*
 * Groups three 2D textures so renderers can reach them by name or by index 0 to 2, and delete them
 * together.
 */
using Dalledor.OpenGL;

namespace Dalledor.Imaging.Widgets.OpenGL;
internal sealed class Textures
{
	private readonly Texture2D[] _textures;

	public Texture2D Texture0 { get; } = new Texture2D(TextureTarget.Texture2D);


	public Texture2D Texture1 { get; } = new Texture2D(TextureTarget.Texture2D);


	public Texture2D Texture2 { get; } = new Texture2D(TextureTarget.Texture2D);


	public Texture2D this[int index] => _textures[index];

	public Textures()
	{
		// The array holds the same objects as the properties, so this[i] and TextureN refer to the
		// same texture.
		_textures = new Texture2D[3] { Texture0, Texture1, Texture2 };
	}

	public void Delete()
	{
		Texture2D[] textures = _textures;
		foreach (Texture2D texture in textures)
		{
			texture.Delete();
		}
	}
}
