namespace Dalledor.OpenGL
{
	/// <summary>
	/// One character of a <see cref="SpriteFont"/>: its size in pixels and its place in the font's
	/// texture.
	/// </summary>
	internal sealed class FontGlyph
	{
		public FontGlyph(int width, int height, TextureQuad texCoords)
		{
			Width = width;
			Height = height;
			TexCoords = texCoords;
		}

		public int Width { get; }

		public int Height { get; }

		public TextureQuad TexCoords { get; }

		/// <summary>
		/// Emits the glyph's quad, top-left at (<paramref name="left"/>, <paramref name="top"/>), as two
		/// triangles; only vertices, so it runs inside the caller's Begin(Triangles)/End.
		/// </summary>
		public void Render(int left, int top)
		{
			var right = left + Width;
			var bottom = top + Height;

			TexCoords.LT.Emit(); Gl.Vertex2(left, top);
			TexCoords.RT.Emit(); Gl.Vertex2(right, top);
			TexCoords.RB.Emit(); Gl.Vertex2(right, bottom);

			TexCoords.LT.Emit(); Gl.Vertex2(left, top);
			TexCoords.RB.Emit(); Gl.Vertex2(right, bottom);
			TexCoords.LB.Emit(); Gl.Vertex2(left, bottom);
		}
	}
}
