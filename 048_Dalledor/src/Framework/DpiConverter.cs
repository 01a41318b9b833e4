using System;
using System.Drawing;

namespace Dalledor.Framework
{
	/// <summary>
	/// A display resolution in dots per inch, horizontal and vertical.
	/// </summary>
	public readonly struct Dpi : IEquatable<Dpi>
	{
		/// <summary>
		/// The resolution layouts are designed at: 96 dpi, 100% scaling.
		/// </summary>
		public static readonly Dpi Default = new Dpi(96);

		public Dpi(int dpi) : this(dpi, dpi)
		{
		}

		public Dpi(int x, int y)
		{
			Verify.Argument.IsPositive(x, nameof(x));
			Verify.Argument.IsPositive(y, nameof(y));

			X = x;
			Y = y;
		}

		public int X { get; }

		public int Y { get; }

		/// <summary>
		/// The resolution of the primary screen.
		/// </summary>
		public static Dpi Current
		{
			get
			{
				using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
				{
					return new Dpi((int)System.Math.Round(graphics.DpiX), (int)System.Math.Round(graphics.DpiY));
				}
			}
		}

		public bool Equals(Dpi other) => X == other.X && Y == other.Y;

		public override bool Equals(object obj) => obj is Dpi other && Equals(other);

		public override int GetHashCode() => (X * 397) ^ Y;

		public override string ToString() => $"{X}x{Y}";
	}

	/// <summary>
	/// Rescales lengths laid out at one resolution to another.
	/// </summary>
	public sealed class DpiConverter
	{
		public static readonly DpiConverter Identity = new DpiConverter(Dpi.Default, Dpi.Default);

		static DpiConverter _defaultToCurrent;

		public DpiConverter(Dpi from, Dpi to)
		{
			From = from;
			To = to;
		}

		/// <summary>
		/// From the design resolution to that of the primary screen.
		/// </summary>
		public static DpiConverter DefaultToCurrent
			=> _defaultToCurrent ??= new DpiConverter(Dpi.Default, Dpi.Current);

		public Dpi From { get; }

		public Dpi To { get; }

		public int RescaleX(int x) => (int)System.Math.Round((double)x * To.X / From.X);

		public int RescaleY(int y) => (int)System.Math.Round((double)y * To.Y / From.Y);

		public float RescaleX(float x) => x * To.X / From.X;

		public float RescaleY(float y) => y * To.Y / From.Y;
	}
}
