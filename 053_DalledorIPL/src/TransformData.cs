using System;

namespace Dalledor.IPL
{
	/// <summary>
	/// Информация о преобразовании (в виде поточечного соответствия пикселей).
	/// </summary>
	public sealed class TransformData
	{
		/// <summary>
		/// Координаты точки в преобразованном изображении.
		/// </summary>
		public struct Point
		{
			/// <summary>
			/// X-координата точки в преобразованном изображении.
			/// </summary>
			public Double X;

			/// <summary>
			/// Y-координата точки в преобразованном изображении.
			/// </summary>
			public Double Y;

			public Point( Double x, Double y )
			{
				X = x;
				Y = y;
			}

			public override String ToString( )
			{
				return string.Format( "X={0}, Y={1}", X, Y );
			}
		}

		/// <summary>
		/// Ассоциативный массив элементов преобразования.
		/// </summary>
		public Point[] Data { get; }
		/// <summary>
		/// Ширина матрицы данных.
		/// </summary>
		public Int32 Width { get; }
		/// <summary>
		/// Высота матрицы данных.
		/// </summary>
		public Int32 Height { get; }

		/// <summary>
		/// Возвращает элемент преобразования в заданном референсе.
		/// </summary>
		public Point this[Int32 x, Int32 y]
		{
			get
			{
				// Data is row-major, so (x, y) lives at y * Width + x. For width 384, the point
				// (2, 1) is at index 386, and an x of Width or more reads into the next row.
				return Data[y * Width + x];
			}
			set
			{
				Data[y * Width + x] = value;
			}
		}

		/// <summary>
		/// Создать экземпляр класса.
		/// </summary>
		/// <param name="width">Ширина матрицы данных.</param>
		/// <param name="height">Высота матрицы данных.</param>
		public TransformData( Int32 width, Int32 height )
		{
			Width = width;
			Height = height;
			Data = new Point[width * height];
			InitialFillMatrix( );
		}

		/// <summary>
		/// Инициализация матрицы без преобразований.
		/// </summary>
		private void InitialFillMatrix( )
		{
			// The matrix starts as the identity mapping. A fresh transform reproduces the input
			// exactly, because SRB becomes 65536 and value × 65536 >> 16 = value.
			Int32 i = 0;
			for ( var yy = 0; yy < Height; ++yy )
			{
				for ( var xx = 0; xx < Width; ++xx )
				{
					Data[i] = new Point( xx, yy );
					++i;
				}
			}
		}
	}
}
