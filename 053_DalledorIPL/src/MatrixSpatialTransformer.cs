/*
 * Resamples grey and colour image matrices through a per-pixel map of source coordinates, using
 * bilinear interpolation. ApplyTransform must run first. For each output pixel it takes the source
 * point from a TransformData, keeps the floor coordinates and four double weights in a table, and
 * files a 16.16 fixed-point copy into one of five arrays according to where the source cell lies.
 * The single-argument Process overloads and Process1 walk the table with bound checks at each
 * pixel. The two-argument overloads walk the five arrays, so each loop reads only neighbours that
 * exist.
 */
using System;
using System.Collections.Generic;
using Dalledor.Imaging;

namespace Dalledor.IPL
{
	using Math = System.Math;
	/// <summary>
	/// Провести интерполяцию матрицы изображения, используя заранее вычисленные данные.
	/// </summary>
	public sealed class MatrixSpatialTransformer
	{
		/// <summary>
		/// Тип интерполяции.
		/// </summary>
		public enum Interpolation
		{
			/// <summary>
			/// Билинейная интерполяция.
			/// </summary>
			Bilinear = 0
		}

		/// <summary>
		/// Record per output pixel for the double-precision paths. X and Y are the floor of the
		/// source point, and Outside marks points past the image, whose weights are then ignored.
		/// </summary>
		private struct Position
		{
			public readonly Boolean Outside;
			public readonly Int32 X;
			public readonly Int32 Y;
			/// <summary>
			/// The weights pair with source pixels as follows: SLT with (X+1, Y+1), SRT with (X,
			/// Y+1), SLB with (X+1, Y) and SRB with (X, Y). They sum to 1 up to rounding.
			/// </summary>
			public readonly Double SLT;
			public readonly Double SRT;
			public readonly Double SLB;
			public readonly Double SRB;

			public Position( Int32 x, Int32 y, Double slt, Double srt, Double slb, Double srb, Boolean outside )
			{
				X = x;
				Y = y;
				SLT = slt;
				SRT = srt;
				SLB = slb;
				SRB = srb;
				Outside = outside;
			}

			public override string ToString( )
			{
				return string.Format( "X={0}, Y={1}, SLT={2}, SRT={3}, SLB={4}, SRB={5}", X, Y, SLT, SRT, SLB, SRB );
			}
		}

		/// <summary>
		/// Record per output pixel for the fixed-point paths. InputOffset is the flat index of
		/// source pixel (X, Y) and OutputOffset is the flat index of the output pixel. The four
		/// weights are the Position weights times 65536, truncated.
		/// </summary>
		private struct Position2
		{
			public readonly Int32 InputOffset;
			public readonly Int32 OutputOffset;
			public readonly Int32 SLT;
			public readonly Int32 SRT;
			public readonly Int32 SLB;
			public readonly Int32 SRB;

			/// <summary>
			/// left - bottom -> slt <br/>
			/// right - bottom -> srt <br/>
			/// left - top -> slb <br/>
			/// right - top -> srb
			/// </summary>
			public Position2( Int32 inputOffset, Int32 outputOffset, Int32 slt, Int32 srt, Int32 slb, Int32 srb )
			{
				InputOffset = inputOffset;
				OutputOffset = outputOffset;
				SLT = slt;
				SRT = srt;
				SLB = slb;
				SRB = srb;
			}
		}

		/// <summary>
		/// Значение пикселов за пределами изображения при интерполяции.
		/// </summary>
		public Byte OutsideValue { get; set; } = 0;

		private TransformData _transform;

		/// <summary>
		/// Информация о текущем преобразовании, используемом при интерполяции.
		/// </summary>
		public TransformData TransformData
		{
			get
			{
				return _transform;
			}
		}

		/// <summary>
		/// Indexed [x, y], so GetLength(0) is the width. It stays null until ApplyTransform runs,
		/// and every typed Process overload treats null as no transform applied and throws.
		/// </summary>
		Position[,] _posMatrix;
		/// <summary>
		/// The five arrays split the output pixels with no overlap: each pixel lands in exactly
		/// one, so the two-argument Process writes every output position once.
		/// </summary>
		Position2[] _outside;
		Position2[] _inside;
		Position2[] _right;
		Position2[] _bottom;
		Position2[] _rightBottom;

		/// <summary>
		/// Применить преобразование.
		/// </summary>
		public void ApplyTransform( TransformData transform )
		{
			Verify.Argument.IsNotNull( transform, nameof( transform ) );

			_transform = transform;

			// Each call rebuilds all the precomputed state, so one instance can be reused for
			// another transform.
			_posMatrix = new Position[_transform.Width, _transform.Height];

			List<Position2> outside = new List<Position2>( );
			List<Position2> inside = new List<Position2>( );
			List<Position2> right = new List<Position2>( );
			List<Position2> bottom = new List<Position2>( );
			List<Position2> rightBottom = new List<Position2>( );

			for ( var y = 0; y < _transform.Height; ++y )
			{
				for ( var x = 0; x < _transform.Width; ++x )
				{
					var dd = _transform[x, y];

					var xd = dd.X;
					Double yd = dd.Y;

					var x0 = (Int32) Math.Floor( xd );
					var y0 = (Int32) Math.Floor( yd );

					// Example: source point (2.25, 3.5) gives x0 = 2, y0 = 3, dx = 0.25 and dy =
					// 0.5.
					var dx = xd - x0;
					var dy = yd - y0;

					// Points with a coordinate in [Width - 1, Width) or [Height - 1, Height) still
					// count as inside. Their missing neighbours are handled by the edge branches
					// and arrays below.
					Boolean isOutside = xd < 0 || yd < 0 || xd >= _transform.Width || yd >= _transform.Height;

					// For the example above this gives SLT = 0.125, SRT = 0.375, SLB = 0.125 and
					// SRB = 0.375.
					var p = _posMatrix[x, y] = new Position( x0, y0, dx * dy, ( 1 - dx ) * dy, dx * ( 1 - dy ), ( 1 - dx ) * ( 1 - dy ), isOutside );

					// Scaling by 65536 gives 16.16 fixed point, so the example weights become
					// 8192, 24576, 8192 and 24576, which sum to 65536. Truncation keeps the sum at
					// most 65536, so a weighted byte sum shifted right by 16 stays within 0..255.
					Position2 p2 = new Position2(
						x0 + y0 * _transform.Width,
						x + y * _transform.Width,
						(Int32) ( p.SLT * 65536.0 ),
						(Int32) ( p.SRT * 65536.0 ),
						(Int32) ( p.SLB * 65536.0 ),
						(Int32) ( p.SRB * 65536.0 ) );

					// The order of tests matters. Outside wins first, then the last column, split
					// by whether it is also the last row, then the last row alone. What remains
					// are interior cells whose four neighbours all exist.
					if ( isOutside )
					{
						outside.Add( p2 );
					}
					else if ( x0 == _transform.Width - 1 )
					{
						if ( y0 == _transform.Height - 1 )
						{
							rightBottom.Add( p2 );
						}
						else
						{
							right.Add( p2 );
						}
					}
					else if ( y0 == _transform.Height - 1 )
					{
						bottom.Add( p2 );
					}
					else
					{
						inside.Add( p2 );
					}
				}
			}

			_outside = outside.ToArray( );
			_inside = inside.ToArray( );
			_right = right.ToArray( );
			_bottom = bottom.ToArray( );
			_rightBottom = rightBottom.ToArray( );
		}

		/// <summary>
		/// Провести преобразование матрицы (при использовании фиксированной точки).
		/// </summary>
		public Matrix Process( Matrix matrix )
		{
			// Double-precision path: walks the output pixels in row order and checks at each pixel
			// which right and lower neighbours exist.
			Verify.Argument.IsNotNull( matrix, nameof( matrix ) );

			if ( _posMatrix == null )
			{
				throw new InvalidOperationException( "Не применена матрица преобразований." );
			}

			if ( matrix.Width != _posMatrix.GetLength( 0 ) || matrix.Height != _posMatrix.GetLength( 1 ) )
			{
				throw new ArgumentException( "Размер изображения и матрицы преобразований не совпадают." );
			}

			Int32 width = matrix.Width;
			Int32 height = matrix.Height;

			Matrix result = new Matrix( width, height );
			Byte[] r = result.Data;

			// Incremented once per pixel with y outer and x inner, so it always equals x + y *
			// width.
			Int32 outputOffset = 0;

			for ( var y = 0; y < height; ++y )
			{
				for ( var x = 0; x < width; ++x )
				{
					var p = _posMatrix[x, y];

					if ( p.Outside )
					{
						r[outputOffset++] = OutsideValue;
					}
					else
					{
						Int32 inputOffset = p.X + width * p.Y;

						// SRB always applies. The right neighbour needs X below width - 1, the
						// lower one needs Y below height - 1, and the diagonal needs both; on the
						// last column or row the other weights are left out.
						Double value = ( p.SRB * matrix.Data[inputOffset] );

						if ( p.X < width - 1 )
						{
							value += ( p.SLB * matrix.Data[inputOffset + 1] );
						}

						if ( p.Y < height - 1 )
						{
							value += ( p.SRT * matrix.Data[inputOffset + width] );

							if ( p.X < width - 1 )
							{
								value += ( p.SLT * matrix.Data[inputOffset + width + 1] );
							}
						}

						r[outputOffset++] = (Byte) value;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Провести преобразование матрицы (при использовании фиксированной точки).
		/// </summary>
		public void Process( Matrix input, Matrix output )
		{
			Verify.Argument.IsNotNull( input, nameof( input ) );
			Verify.Argument.IsNotNull( output, nameof( output ) );

			if ( _posMatrix == null )
			{
				throw new InvalidOperationException( "Не применена матрица преобразований." );
			}

			if ( input.Width != _posMatrix.GetLength( 0 ) || input.Height != _posMatrix.GetLength( 1 ) )
			{
				throw new ArgumentException( "Размер изображения и матрицы преобразований не совпадают." );
			}

			Int32 width = input.Width;
			Int32 height = input.Height;

			// The caller's output is resized to the input size, and its pixels are then set only
			// through the five arrays.
			output.Resize( width, height );
			Byte[] r = output.Data;
			Byte[] rm = input.Data;


			Byte outsideValue = OutsideValue;

			for ( var i = 0; i < _outside.Length; ++i )
			{
				r[_outside[i].OutputOffset] = outsideValue;
			}

			// Interior cells have x0 <= width - 2 and y0 <= height - 2, so all four neighbours are
			// in range. Each product is at most 255 * 65536, and the weights sum to at most 65536,
			// so the total fits in Int32.
			foreach ( Position2 p in _inside )
			{
				Int32 inputOffset = p.InputOffset;
				Int32 value = ( p.SRB * rm[inputOffset] );
				Int32 value1 = ( p.SLB * rm[inputOffset + 1] );
				Int32 value2 = ( p.SRT * rm[inputOffset + width] );
				Int32 value3 = ( p.SLT * rm[inputOffset + width + 1] );

				// The shift by 16 undoes the 65536 scale. With the example weights and source
				// values 100, 200, 100 and 200 for SRB, SLB, SRT and SLT, the sum is 8192000,
				// which gives 125.
				r[p.OutputOffset] = (Byte) ( ( value + value1 + value2 + value3 ) >> 16 );
			}

			// Last column: only SRB and SRT are used, because x0 + 1 is past the end of the row.
			foreach ( Position2 p in _right )
			{
				Int32 inputOffset = p.InputOffset;
				Int32 value = ( p.SRB * rm[inputOffset] );
				Int32 value2 = ( p.SRT * rm[inputOffset + width] );

				r[p.OutputOffset] = (Byte) ( ( value + value2 ) >> 16 );
			}

			// Last row: only SRB and SLB are used, because y0 + 1 is past the last row.
			foreach ( Position2 p in _bottom )
			{
				Int32 inputOffset = p.InputOffset;
				Int32 value = ( p.SRB * rm[inputOffset] );
				Int32 value1 = ( p.SLB * rm[inputOffset + 1] );

				r[p.OutputOffset] = (Byte) ( ( value +  value1 ) >> 16 );
			}

			foreach ( Position2 p in _rightBottom )
			{
				Int32 inputOffset = p.InputOffset;
				Int32 value = ( p.SRB * rm[inputOffset] );

				r[p.OutputOffset] = (Byte) ( value >> 16 );
			}
		}

		/// <summary>
		/// Провести преобразование цветной матрицы (при использовании фиксированной точки).
		/// </summary>
		public void Process( ColorMatrix input, ColorMatrix output )
		{
			Verify.Argument.IsNotNull( input, nameof( input ) );

			if ( _posMatrix == null )
			{
				throw new InvalidOperationException( "Не применена матрица преобразований" );
			}

			if ( input.Width != _posMatrix.GetLength( 0 ) || input.Height != _posMatrix.GetLength( 1 ) )
			{
				throw new ArgumentException( "Размер изображения и матрицы преобразований не совпадают" );
			}

			Int32 width = input.Width;
			Int32 height = input.Height;

			output.Resize( width, height );
			Color24[] r = output.Data;
			Color24[] rm = input.Data;

			Color24 outsideColor = new Color24( OutsideValue );
			// One local is reused for every pixel, and all three of its channels are set before
			// each store, so no value carries over.
			Color24 color = default( Color24 );

			for ( var i = 0; i < _outside.Length; ++i )
			{
				r[_outside[i].OutputOffset] = outsideColor;
			}

			foreach ( Position2 p in _inside )
			{
				Int32 inputOffset = p.InputOffset;
				Color24 c00 = rm[inputOffset];
				Color24 c10 = rm[inputOffset + 1];
				Color24 c01 = rm[inputOffset + width];
				Color24 c11 = rm[inputOffset + width + 1];

				// Same fixed-point weighting as the grey path, applied per channel. c00, c10, c01
				// and c11 are the pixels (X, Y), (X+1, Y), (X, Y+1) and (X+1, Y+1).
				color.B = (Byte) ( ( c00.B * p.SRB + c10.B * p.SLB + c01.B * p.SRT + c11.B * p.SLT ) >> 16 );
				color.G = (Byte) ( ( c00.G * p.SRB + c10.G * p.SLB + c01.G * p.SRT + c11.G * p.SLT ) >> 16 );
				color.R = (Byte) ( ( c00.R * p.SRB + c10.R * p.SLB + c01.R * p.SRT + c11.R * p.SLT ) >> 16 );

				r[p.OutputOffset] = color;
			}

			foreach ( Position2 p in _right )
			{
				Int32 inputOffset = p.InputOffset;
				Color24 c00 = rm[inputOffset];
				Color24 c01 = rm[inputOffset + width];

				color.B = (Byte) ( ( c00.B * p.SRB + c01.B * p.SRT ) >> 16 );
				color.G = (Byte) ( ( c00.G * p.SRB + c01.G * p.SRT ) >> 16 );
				color.R = (Byte) ( ( c00.R * p.SRB + c01.R * p.SRT ) >> 16 );

				r[p.OutputOffset] = color;
			}

			foreach ( Position2 p in _bottom )
			{
				Int32 inputOffset = p.InputOffset;
				Color24 c00 = rm[inputOffset];
				Color24 c10 = rm[inputOffset + 1];

				color.B = (Byte) ( ( c00.B * p.SRB + c10.B * p.SLB ) >> 16 );
				color.G = (Byte) ( ( c00.G * p.SRB + c10.G * p.SLB ) >> 16 );
				color.R = (Byte) ( ( c00.R * p.SRB + c10.R * p.SLB ) >> 16 );

				r[p.OutputOffset] = color;
			}

			foreach ( Position2 p in _rightBottom )
			{
				Color24 c00 = rm[p.InputOffset];

				color.B = (Byte) ( ( c00.B * p.SRB ) >> 16 );
				color.G = (Byte) ( ( c00.G * p.SRB ) >> 16 );
				color.R = (Byte) ( ( c00.R * p.SRB ) >> 16 );

				r[p.OutputOffset] = color;
			}
		}

		/// <summary>
		/// Tests ColorMatrix before Matrix and returns a new matrix of that kind. Any other type,
		/// including null, throws NotSupportedException.
		/// </summary>
		public IImageMatrix Process( IImageMatrix matrix )
		{
			if ( matrix is ColorMatrix )
			{
				return Process( (ColorMatrix) matrix );
			}
			else if ( matrix is Matrix )
			{
				return Process( (Matrix) matrix );
			}

			throw new NotSupportedException( "Неподдерживаемый тип матриц." );
		}

		/// <summary>
		/// Both arguments must be the same kind. A mixed pair or a null argument throws
		/// NotSupportedException rather than an argument error.
		/// </summary>
		public void Process( IImageMatrix input, IImageMatrix output )
		{
			if ( input is ColorMatrix && output is ColorMatrix )
			{
				Process( (ColorMatrix) input, (ColorMatrix) output );
			}
			else if ( input is Matrix && output is Matrix )
			{
				Process( (Matrix) input, (Matrix) output );
			}
			else
			{
				throw new NotSupportedException( "Неподдерживаемый тип матриц." );
			}
		}

		/// <summary>
		/// Colour version of the double-precision path: the same neighbour checks repeated for R, G
		/// and B, with each channel truncated to a byte.
		/// </summary>
		public ColorMatrix Process( ColorMatrix matrix )
		{
			Verify.Argument.IsNotNull( matrix, nameof( matrix ) );

			if ( _posMatrix == null )
			{
				throw new InvalidOperationException( "Не применена матрица преобразований." );
			}

			if ( matrix.Width != _posMatrix.GetLength( 0 ) || matrix.Height != _posMatrix.GetLength( 1 ) )
			{
				throw new ArgumentException( "Размер изображения и матрицы преобразований не совпадают." );
			}

			Int32 width = matrix.Width;
			Int32 height = matrix.Height;

			ColorMatrix result = new ColorMatrix( width, height );
			Color24[] r = result.Data;

			Int32 outputOffset = 0;

			for ( var y = 0; y < height; ++y )
			{
				for ( var x = 0; x < width; ++x )
				{
					var p = _posMatrix[x, y];

					if ( p.Outside )
					{
						r[outputOffset].R = OutsideValue;
						r[outputOffset].G = OutsideValue;
						r[outputOffset].B = OutsideValue;
						outputOffset++;
					}
					else
					{
						Int32 inputOffset = p.X + width * p.Y;

						Double valueR = ( p.SRB * matrix.Data[inputOffset].R );
						Double valueG = ( p.SRB * matrix.Data[inputOffset].G );
						Double valueB = ( p.SRB * matrix.Data[inputOffset].B );

						if ( p.X < width - 1 )
						{
							valueR += ( p.SLB * matrix.Data[inputOffset + 1].R );
							valueG += ( p.SLB * matrix.Data[inputOffset + 1].G );
							valueB += ( p.SLB * matrix.Data[inputOffset + 1].B );
						}

						if ( p.Y < height - 1 )
						{
							valueR += ( p.SRT * matrix.Data[inputOffset + width].R );
							valueG += ( p.SRT * matrix.Data[inputOffset + width].G );
							valueB += ( p.SRT * matrix.Data[inputOffset + width].B );
							if ( p.X < width - 1 )
							{
								valueR += ( p.SLT * matrix.Data[inputOffset + width + 1].R );
								valueG += ( p.SLT * matrix.Data[inputOffset + width + 1].G );
								valueB += ( p.SLT * matrix.Data[inputOffset + width + 1].B );
							}
						}
						r[outputOffset].R = (Byte) valueR;
						r[outputOffset].G = (Byte) valueG;
						r[outputOffset].B = (Byte) valueB;
						outputOffset++;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Провести преобразование матрицы (при использовании фиксированной точки).
		/// </summary>
		public Matrix Process1( Matrix matrix )
		{
			// Same steps as Process(Matrix), but reads and writes through the matrix indexers at
			// [x, y] instead of flat offsets.
			Verify.Argument.IsNotNull( matrix, nameof( matrix ) );

			if ( _posMatrix == null )
			{
				throw new InvalidOperationException( "Не применена матрица преобразований" );
			}

			if ( matrix.Width != _posMatrix.GetLength( 0 ) || matrix.Height != _posMatrix.GetLength( 1 ) )
			{
				throw new ArgumentException( "Размер изображения и матрицы преобразований не совпадают" );
			}

			Matrix result = new Matrix( matrix.Width, matrix.Height );

			Int32 width = matrix.Width;
			Int32 height = matrix.Height;

			for ( var y = 0; y < height; ++y )
			{
				for ( var x = 0; x < width; ++x )
				{
					var p = _posMatrix[x, y];

					if ( p.Outside )
					{
						result[x, y] = OutsideValue;
					}
					else
					{
						Double value = ( p.SRB * matrix[p.X, p.Y] );

						if ( p.X < width - 1 )
						{
							value += ( p.SLB * matrix[p.X + 1, p.Y] );
						}

						if ( p.Y < height - 1 )
						{
							value += ( p.SRT * matrix[p.X, p.Y + 1] );

							if ( p.X < width - 1 )
							{
								value += ( p.SLT * matrix[p.X + 1, p.Y + 1] );
							}
						}

						result[x, y] = (Byte) value;
					}
				}
			}

			return result;
		}
	}
}
