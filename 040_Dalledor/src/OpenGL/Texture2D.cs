using System;

namespace Dalledor.OpenGL
{
	/// <summary>
	/// One OpenGL texture, created at the first forced bind; filters set on it are applied when it is
	/// bound. Its storage is (re)allocated when an upload changes size or format.
	/// </summary>
	[CLSCompliant(false)]
	public sealed class Texture2D
	{
		int _width;
		int _height;
		InternalFormat _internalFormat;
		TextureMinFilter _appliedMinFilter;
		TextureMagFilter _appliedMagFilter;

		public Texture2D(TextureTarget target)
		{
			Target = target;
		}

		public TextureTarget Target { get; }

		/// <summary>The texture name; 0 while there is no texture.</summary>
		public uint Name { get; private set; }

		public TextureMinFilter MinFilter { get; set; } = TextureMinFilter.Linear;

		public TextureMagFilter MagFilter { get; set; } = TextureMagFilter.Linear;

		/// <summary>
		/// Binds the texture to the active unit. Without a texture, <paramref name="force"/> creates
		/// one, otherwise nothing is bound; false when nothing was bound.
		/// </summary>
		public bool Bind(bool force)
		{
			if (Name == 0)
			{
				if (!force)
				{
					return false;
				}

				var name = Gl.GenTexture();
				if (name == 0)
				{
					return false;
				}

				Name = name;
				Gl.BindTexture(Target, Name);
				Gl.TexParameter(Target, TextureParameterName.TextureWrapS, Gl.CLAMP_TO_EDGE);
				Gl.TexParameter(Target, TextureParameterName.TextureWrapT, Gl.CLAMP_TO_EDGE);
				ApplyFilters();
				return true;
			}

			Gl.BindTexture(Target, Name);
			if (_appliedMinFilter != MinFilter || _appliedMagFilter != MagFilter)
			{
				ApplyFilters();
			}

			return true;
		}

		void ApplyFilters()
		{
			Gl.TexParameter(Target, TextureParameterName.TextureMinFilter, (int)MinFilter);
			Gl.TexParameter(Target, TextureParameterName.TextureMagFilter, (int)MagFilter);
			_appliedMinFilter = MinFilter;
			_appliedMagFilter = MagFilter;
		}

		/// <summary>
		/// Uploads an image of rows <paramref name="stride"/> bytes apart into the bound texture.
		/// </summary>
		public void UploadImage(int width, int height, int stride, int bytesPerPixel, IntPtr data,
			InternalFormat internalFormat, PixelFormat format, PixelType type)
		{
			Gl.PixelStore(PixelStoreParameter.UnpackRowLength, stride / bytesPerPixel);
			Gl.PixelStore(PixelStoreParameter.UnpackAlignment, GetAlignment(stride));
			try
			{
				if (width != _width || height != _height || internalFormat != _internalFormat)
				{
					Gl.TexImage2D(Target, 0, internalFormat, width, height, 0, format, type, data);
					_width = width;
					_height = height;
					_internalFormat = internalFormat;
				}
				else
				{
					Gl.TexSubImage2D(Target, 0, 0, 0, width, height, format, type, data);
				}
			}
			finally
			{
				// Back to GL's defaults, which other uploads expect.
				Gl.PixelStore(PixelStoreParameter.UnpackRowLength, 0);
				Gl.PixelStore(PixelStoreParameter.UnpackAlignment, 4);
			}
		}

		static int GetAlignment(int stride)
		{
			if (stride % 8 == 0) return 8;
			if (stride % 4 == 0) return 4;
			if (stride % 2 == 0) return 2;
			return 1;
		}

		/// <summary>
		/// Deletes the texture; the next forced bind creates a new one.
		/// </summary>
		public void Delete()
		{
			if (Name != 0)
			{
				Gl.DeleteTexture(Name);
				Name = 0;
				_width = 0;
				_height = 0;
			}
		}
	}
}
