using Dalledor.Setup.Settings;
using Dalledor.Storage;

namespace Dalledor.IPL.Settings
{
	///// <summary>
	///// Настройки алгоритма коррекции искажений.
	///// </summary>
	public sealed class CorrectDistortionAlgConfiguration : VideoProcessAlgConfigurationBase
	{
		/// <summary>
		/// Fields without a constant here start at 0 and are reset to 0 by SetDefaultsCore.
		/// </summary>
		public static class Defaults
		{
			public const bool IsActive = false;
			public const double ScaleX = 1;
			public const double ScaleY = 1;
			public const int ResizeWidth = 384;
			public const int ResizeHeight = 288;
			public const bool NeedResize = false;
		}

		bool _isActive;
		bool _needResize;

		double _angle;
		double _k1;
		double _k2;
		double _scaleX;
		double _scaleY;
		int _offsetX;
		int _offsetY;
		double _shearX;
		double _shearY;
		int _centerX;
		int _centerY;
		int _cutRight;
		int _cutLeft;
		int _cutTop;
		int _cutBottom;
		int _resizeWidth;
		int _resizeHeight;

		///// <summary>
		///// Активен ли алгоритм.
		///// </summary>
		public bool IsActive
		{
			get
			{
				return _isActive;
			}
			set
			{
				UpdateValue( ref _isActive, value );
			}
		}

		///// <summary>
		///// Угол поворота в градусах.
		///// </summary>
		public double Angle
		{
			get
			{
				return _angle;
			}
			set
			{
				UpdateValue( ref _angle, value );
			}
		}

		///// <summary>
		///// Смещение по оси X.
		///// </summary>
		public int OffsetX
		{
			get
			{
				return _offsetX;
			}
			set
			{
				UpdateValue( ref _offsetX, value );
			}
		}

		///// <summary>
		///// Смещение по оси Y.
		///// </summary>
		public int OffsetY
		{
			get
			{
				return _offsetY;
			}
			set
			{
				UpdateValue( ref _offsetY, value );
			}
		}

		///// <summary>
		///// Коэфициент K1.
		///// </summary>
		public double K1
		{
			get
			{
				return _k1;
			}
			set
			{
				UpdateValue( ref _k1, value );
			}
		}

		///// <summary>
		///// Коэфициент K2.
		///// </summary>
		public double K2
		{
			get
			{
				return _k2;
			}
			set
			{
				UpdateValue( ref _k2, value );
			}
		}

		///// <summary>
		///// Масштаб по оси X.
		///// </summary>
		public double ScaleX
		{
			get
			{
				return _scaleX;
			}
			set
			{
				UpdateValue( ref _scaleX, value );
			}
		}

		///// <summary>
		///// Масштаб по оси Y.
		///// </summary>
		public double ScaleY
		{
			get
			{
				return _scaleY;
			}
			set
			{
				UpdateValue( ref _scaleY, value );
			}
		}

		///// <summary>
		///// Скос по оси X.
		///// </summary>
		public double ShearX
		{
			get
			{
				return _shearX;
			}
			set
			{
				UpdateValue( ref _shearX, value );
			}
		}

		///// <summary>
		///// Скос по оси Y.
		///// </summary>
		public double ShearY
		{
			get
			{
				return _shearY;
			}
			set
			{
				UpdateValue( ref _shearY, value );
			}
		}

		///// <summary>
		///// Центр по оси X.
		///// </summary>
		public int CenterX
		{
			get
			{
				return _centerX;
			}
			set
			{
				UpdateValue( ref _centerX, value );
			}
		}

		///// <summary>
		///// Центр по оси Y.
		///// </summary>
		public int CenterY
		{
			get
			{
				return _centerY;
			}
			set
			{
				UpdateValue( ref _centerY, value );
			}
		}

		///// <summary>
		///// Ширина исходного видео.
		///// </summary>
		public int ResizeWidth
		{
			get
			{
				return _resizeWidth;
			}
			set
			{
				UpdateValue( ref _resizeWidth, value );
			}
		}

		///// <summary>
		///// Высота исходного видео.
		///// </summary>
		public int ResizeHeight
		{
			get
			{
				return _resizeHeight;
			}
			set
			{
				UpdateValue( ref _resizeHeight, value );
			}
		}

		/// <summary>
		/// Обрезка изображения слева.
		/// </summary>
		public int CutLeft
		{
			get
			{
				return _cutLeft;
			}
			set
			{
				UpdateValue( ref _cutLeft, value );
			}
		}

		/// <summary>
		/// Обрезка изображения справа.
		/// </summary>
		public int CutRight
		{
			get
			{
				return _cutRight;
			}
			set
			{
				UpdateValue( ref _cutRight, value );
			}
		}

		/// <summary>
		/// Обрезка изображения сверху.
		/// </summary>
		public int CutTop
		{
			get
			{
				return _cutTop;
			}
			set
			{
				UpdateValue( ref _cutTop, value );
			}
		}

		/// <summary>
		/// Обрезка изображения снизу.
		/// </summary>
		public int CutBottom
		{
			get
			{
				return _cutBottom;
			}
			set
			{
				UpdateValue( ref _cutBottom, value );
			}
		}

		/// <summary>
		/// Нужно ли изменение размера.
		/// </summary>
		public bool NeedResize
		{
			get
			{
				return _needResize;
			}
			set
			{
				UpdateValue( ref _needResize, value );
			}
		}

		///// <summary>
		///// Создать экземпляр класса.
		///// </summary>
		public CorrectDistortionAlgConfiguration( )
		{
			// Defaults are applied at construction, so ScaleX and ScaleY start at 1 and the resize
			// size starts at 384 × 288, rather than all being 0.
			SetDefaults( );
		}

		/// <summary>
		/// Установить параметры по умолчанию.
		/// </summary>
		protected override void SetDefaultsCore( )
		{
			// The values listed in Defaults are set. Angle, offsets, K1, K2, shear, centre
			// and cuts are reset to 0.
			IsActive = Defaults.IsActive;
			Angle = 0;
			OffsetX = 0;
			OffsetY = 0;
			K1 = 0;
			K2 = 0;
			ShearX = 0;
			ShearY = 0;
			CenterX = 0;
			CenterY = 0;
			CutLeft = 0;
			CutRight = 0;
			CutTop = 0;
			CutBottom = 0;
			ScaleX = Defaults.ScaleX;
			ScaleY = Defaults.ScaleY;
			NeedResize = Defaults.NeedResize;
			ResizeWidth = Defaults.ResizeWidth;
			ResizeHeight = Defaults.ResizeHeight;
		}

		/// <summary>
		/// Произвести сохранение.
		/// </summary>
		protected override void SaveCore( IObjectStorageWriter writer )
		{
			// Storage keys are the property names via nameof, so renaming a property stops values
			// saved under the old name from being found.
			writer.WriteParameter( nameof( IsActive ), IsActive );
			writer.WriteParameter( nameof( Angle ), Angle );
			writer.WriteParameter( nameof( OffsetX ), OffsetX );
			writer.WriteParameter( nameof( OffsetY ), OffsetY );
			writer.WriteParameter( nameof( K1 ), K1 );
			writer.WriteParameter( nameof( K2 ), K2 );
			writer.WriteParameter( nameof( ScaleX ), ScaleX );
			writer.WriteParameter( nameof( ScaleY ), ScaleY );
			writer.WriteParameter( nameof( ShearX ), ShearX );
			writer.WriteParameter( nameof( ShearY ), ShearY );
			writer.WriteParameter( nameof( CenterX ), CenterX );
			writer.WriteParameter( nameof( CenterY ), CenterY );
			writer.WriteParameter( nameof( ResizeWidth ), ResizeWidth );
			writer.WriteParameter( nameof( ResizeHeight ), ResizeHeight );
			writer.WriteParameter( nameof( CutLeft ), CutLeft );
			writer.WriteParameter( nameof( CutRight ), CutRight );
			writer.WriteParameter( nameof( CutTop ), CutTop );
			writer.WriteParameter( nameof( CutBottom ), CutBottom );
			writer.WriteParameter( nameof( NeedResize ), NeedResize );
		}

		/// <summary>
		/// Произвести загрузку.
		/// </summary>
		protected override void LoadCore( IObjectStorageReader reader )
		{
			Verify.Argument.IsNotNull( reader, nameof( reader ) );

			// Missing keys fall back in two ways. IsActive, ScaleX, ScaleY, the resize size and
			// NeedResize take Defaults. The rest keep their current value, which is 0 on a fresh
			// instance because SetDefaultsCore sets them to 0.
			IsActive = reader.TryReadParameter( nameof( IsActive ), Defaults.IsActive );
			Angle = reader.TryReadParameter( nameof( Angle ), Angle );
			OffsetX = reader.TryReadParameter( nameof( OffsetX ), OffsetX );
			OffsetY = reader.TryReadParameter( nameof( OffsetY ), OffsetY );
			K1 = reader.TryReadParameter( nameof( K1 ), K1 );
			K2 = reader.TryReadParameter( nameof( K2 ), K2 );
			ScaleX = reader.TryReadParameter( nameof( ScaleX ), Defaults.ScaleX );
			ScaleY = reader.TryReadParameter( nameof( ScaleY ), Defaults.ScaleY );
			ShearX = reader.TryReadParameter( nameof( ShearX ), ShearX );
			ShearY = reader.TryReadParameter( nameof( ShearY ), ShearY );
			CenterX = reader.TryReadParameter( nameof( CenterX ), CenterX );
			CenterY = reader.TryReadParameter( nameof( CenterY ), CenterY );
			ResizeWidth = reader.TryReadParameter( nameof( ResizeWidth ), Defaults.ResizeWidth );
			ResizeHeight = reader.TryReadParameter( nameof( ResizeHeight ), Defaults.ResizeHeight );
			CutLeft = reader.TryReadParameter( nameof( CutLeft ), CutLeft );
			CutRight = reader.TryReadParameter( nameof( CutRight ), CutRight );
			CutTop = reader.TryReadParameter( nameof( CutTop ), CutTop );
			CutBottom = reader.TryReadParameter( nameof( CutBottom ), CutBottom );
			NeedResize = reader.TryReadParameter( nameof( NeedResize ), Defaults.NeedResize );
		}

		/// <summary>
		/// Создать копию конфигурации.
		/// </summary>
		public CorrectDistortionAlgConfiguration Clone( )
		{
			// The cast relies on CloneCore returning this same runtime type.
			return (CorrectDistortionAlgConfiguration) CloneCore( );
		}
	}
}
