/*
 * Holds four settings for an image downsampling step: whether it runs, whether to smooth and with
 * what coefficient, and whether to raise contrast. Every setter goes through the base class
 * UpdateValue, and the constructor applies the defaults through SetDefaults. SaveCore and LoadCore
 * write and read the values under their property names.
 */
using System;
using Dalledor.Setup.Settings;
using Dalledor.Storage;
using Dalledor.Systems.Config;

namespace Dalledor.IPL.Settings
{
	///// <summary>
	///// Настройки алгоритма уменьшения матрицы изображения.
	///// </summary>
	public sealed class VideoDownSampleAlgConfiguration : VideoProcessAlgConfigurationBase
	{
		/// <summary>
		/// The single source of default values, shared by the attributes, SetDefaultsCore and
		/// LoadCore, so changing a constant here changes all three.
		/// </summary>
		public static class Defaults
		{
			public const Boolean IsDownsampleEnabled = false;
			public const Int32 SmoothCoef = 3;
			public const Boolean IsNeedSmoothing = false;
			public const Boolean IsNeedContrast = false;
		}

		Boolean _isDownsampleEnabled;
		/// <summary>
		/// Backs IsNeedSmoothing, and the field beneath it backs IsNeedContrast. Storage keys come
		/// from the property names, so renaming these fields leaves saved data readable.
		/// </summary>
		Boolean _needIsNeedSmoothing;
		Boolean _needIsNeedContrast;
		Int32 _smoothCoef;

		///// <summary>
		///// Уменьшать ли размер изображения при предобработке.
		///// </summary>
		[ConfigurationParameter( Default = Defaults.IsDownsampleEnabled )]
		[SettingAttribute( "NeedDawnSample", Defaults.IsDownsampleEnabled, CategoryName = "Надо ли уменьшать." )]
		public Boolean IsDownsampleEnabled
		{
			get
			{
				return _isDownsampleEnabled;
			}
			set
			{
				UpdateValue( ref _isDownsampleEnabled, value );
			}
		}

		///// <summary>
		///// Коэфициент сглаживания изображения при предобработке.
		///// </summary>
		///// <csname>SmoothCoef</csname>
		///// <value>нет.</value>
		[ConfigurationParameter( Default = Defaults.SmoothCoef )]
		[SettingAttribute( "SmoothCoef", Defaults.SmoothCoef, CategoryName = "Коэф. сглаж." )]
		public Int32 SmoothCoef
		{
			get
			{
				return _smoothCoef;
			}
			set
			{
				UpdateValue( ref _smoothCoef, value );
			}
		}

		///// <summary>
		///// Нужно выполнять сглаживание или нет.
		///// </summary>
		///// <csname>IsNeedSmoothing</csname>
		///// <value>нет.</value>
		[ConfigurationParameter( Default = Defaults.IsNeedSmoothing )]
		[SettingAttribute( "IsNeedSmoothing", Defaults.IsNeedSmoothing, CategoryName = "Выполнять сглаживание." )]
		public Boolean IsNeedSmoothing
		{
			get
			{
				return _needIsNeedSmoothing;
			}
			set
			{
				UpdateValue( ref _needIsNeedSmoothing, value );
			}
		}

		///// <summary>
		///// Нужно повышать контраст или нет.
		///// </summary>
		///// <csname>IsNeedContrast</csname>
		///// <value>нет.</value>
		[ConfigurationParameter( Default = Defaults.IsNeedContrast )]
		[SettingAttribute( "IsNeedContrast", Defaults.IsNeedContrast, CategoryName = "Повышать контраст." )]
		public Boolean IsNeedContrast
		{
			get
			{
				return _needIsNeedContrast;
			}
			set
			{
				UpdateValue( ref _needIsNeedContrast, value );
			}
		}

		///// <summary>
		///// Создать экземпляр класса.
		///// </summary>
		public VideoDownSampleAlgConfiguration( )
		{
			SetDefaults( );
		}

		protected override void SetDefaultsCore( )
		{
			IsDownsampleEnabled = Defaults.IsDownsampleEnabled;
			IsNeedSmoothing = Defaults.IsNeedSmoothing;
			IsNeedContrast = Defaults.IsNeedContrast;
			SmoothCoef = Defaults.SmoothCoef;
		}

		protected override void SaveCore( IObjectStorageWriter writer )
		{
			// The SettingAttribute key of this property is NeedDawnSample, which differs from the
			// key IsDownsampleEnabled written here.
			writer.WriteParameter( nameof( IsDownsampleEnabled ), IsDownsampleEnabled );
			writer.WriteParameter( nameof( SmoothCoef ), SmoothCoef );
			writer.WriteParameter( nameof( IsNeedSmoothing ), IsNeedSmoothing );
			writer.WriteParameter( nameof( IsNeedContrast ), IsNeedContrast );
		}

		/// <summary>
		/// Any key the reader lacks falls back to its Defaults constant, not to the current value,
		/// so loading a partial store resets the absent settings.
		/// </summary>
		protected override void LoadCore( IObjectStorageReader reader )
		{
			IsDownsampleEnabled = reader.TryReadParameter( nameof( IsDownsampleEnabled ), Defaults.IsDownsampleEnabled );
			SmoothCoef = reader.TryReadParameter( nameof( SmoothCoef ), Defaults.SmoothCoef );
			IsNeedSmoothing = reader.TryReadParameter( nameof( IsNeedSmoothing ), Defaults.IsNeedSmoothing );
			IsNeedContrast = reader.TryReadParameter( nameof( IsNeedContrast ), Defaults.IsNeedContrast );
		}

		/// <summary>
		/// The cast holds as long as CloneCore returns an instance of the same class.
		/// </summary>
		public VideoDownSampleAlgConfiguration Clone( )
		{
			return (VideoDownSampleAlgConfiguration) CloneCore( );
		}
	}
}
