using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Reflection;
using Dalledor.Diagnostics.Logs;
using Dalledor.Localization;
using Dalledor.Setup.Controls;
using System.Windows.Forms;
using System.Drawing;

namespace Dalledor.Setup.Settings
{
	/// <summary>
	/// Specifies setting's metadata such as name, description and default value.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class SettingAttribute : Attribute
	{
		protected static readonly ILog Log = LogManager.GetLog( typeof( SettingAttribute ) );

		#region Categories support

		/// <summary>
		/// Shared by every SettingAttribute, so all settings naming the same category get the same
		/// SettingCategory instance. Keys are either plain names or "[id]" for string ids.
		/// </summary>
		private static readonly Dictionary<string, SettingCategory> _categories = new Dictionary<string, SettingCategory>();

		/// <summary>
		/// Null or empty names map to SettingCategory.Default and are never cached.
		/// </summary>
		protected static SettingCategory GetCategory( string name )
		{
			if ( string.IsNullOrEmpty( name ) )
				return SettingCategory.Default;
				
			SettingCategory category;
			if ( !_categories.TryGetValue( name, out category ) )
			{
				// The name serves as both the identifier and the display text of a non-localized
				// category.
				category = new SettingCategory( name, name );
				_categories.Add( name, category );
			}
			
			return category;
		}
		
		protected static SettingCategory GetCategoryFromStringId( string stringId )
		{
			if ( string.IsNullOrEmpty( stringId ) )
				return SettingCategory.Default;
				
			// Note that we should not interfere with GetCategory() in case there is a non-localized
			// category with the same name! So we use '[' and ']' as special characters in our case
			string key = '[' + stringId + ']';
			
			SettingCategory category;
			if ( !_categories.TryGetValue( key, out category ) )
			{
				// The raw string id, without brackets, is the category identifier, and its display
				// text comes from the LocalizedString.
				category = new SettingCategory( stringId, new LocalizedString( stringId, null ) );
				_categories.Add( key, category );
			}
			
			return category;
		}
		
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="SettingAttribute"/> class.
		/// </summary>
		public SettingAttribute()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SettingAttribute"/> class.
		/// </summary>
		/// <param name="displayName">Friendly name of the setting.</param>
		public SettingAttribute( string displayName )
		{
			DisplayName = displayName;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SettingAttribute"/> class.
		/// </summary>
		/// <param name="displayName">Friendly name of the setting.</param>
		/// <param name="defaultValue">The default value of the setting.</param>
		public SettingAttribute( string displayName, object defaultValue )
		{
			DisplayName = displayName;
			Default = defaultValue;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SettingAttribute"/> class.
		/// </summary>
		/// <param name="displayName">Friendly name of the setting.</param>
		/// <param name="defaultValue">The default value of the setting.</param>
		/// <param name="minValue">Minimum value.</param>
		/// <param name="maxValue">Maximum value.</param>
		public SettingAttribute( string displayName, object defaultValue, object minValue, object maxValue )
		{
			DisplayName = displayName;
			Default = defaultValue;
			Minimum = minValue;
			Maximum = maxValue;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SettingAttribute"/> class.
		/// </summary>
		/// <param name="displayName">Friendly name of the setting.</param>
		/// <param name="defaultValue">The default value of the setting.</param>
		/// <param name="minValue">Minimum value.</param>
		/// <param name="maxValue">Maximum value.</param>
		/// <param name="description">The description of the setting.</param>
		public SettingAttribute( string displayName, object defaultValue, object minValue, object maxValue, string description )
		{
			DisplayName = displayName;
			Default = defaultValue;
			Minimum = minValue;
			Maximum = maxValue;
			Description = description;
		}

		/// <summary>
		/// Friendly name of the setting.
		/// </summary>
		public string DisplayName { get; set; }
		
		public string DisplayNameStringId { get; set; }

		/// <summary>
		/// Extended order id. The higher is order id, the lower is the setting in resulting list.
		/// </summary>
		/// <remarks>
		/// For several settings with the same order id the order of their creation is preserved.
		/// </remarks>
		public int OrderId { get; set; }

		/// <summary>
		/// Hint string (or category) under which this setting is presented in UI.
		/// </summary>
		public string CategoryName { get; set; }
		
		public string CategoryNameStringId { get; set; }
		
		public SettingCategory Category
		{
			get
			{
				// CategoryNameStringId takes precedence; CategoryName is used only when no string
				// id is set.
				if ( string.IsNullOrEmpty( CategoryNameStringId ) )
					return GetCategory( CategoryName );
				
				return GetCategoryFromStringId( CategoryNameStringId );
			}
		}
		
		/// <summary>
		/// The default value of the setting.
		/// </summary>
		public object Default { get; set; }

		/// <summary>
		/// Maximum value, applicable for numeric types, dates and points.
		/// </summary>
		public object Maximum { get; set; }

		/// <summary>
		/// Minimum value, applicable for numeric types, dates and points.
		/// </summary>
		public object Minimum { get; set; }

		/// <summary>
		/// Step (increment) value, applicable for numeric types, dates and points.
		/// </summary>
		public object Step { get; set; }

		/// <summary>
		/// Indicates if the setting is advanced hence should not be presented by default.
		/// </summary>
		public bool Advanced { get; set; }

		/// <summary>
		/// The description of the setting.
		/// </summary>
		public string Description { get; set; }
		
		public string DescriptionStringId { get; set; }

		/// <summary>
		/// String format (numeric format code or format string).
		/// </summary>
		public string FormatString { get; set; } = "{0}";

		/// <summary>
		/// Falls back to def when value is null, when it cannot be converted to T, or when
		/// conversion throws. A badly typed Default, Minimum, Maximum or Step in an attribute
		/// therefore quietly becomes the type's fallback and is not reported.
		/// </summary>
		protected static T Unbox<T>( object value, T def )
		{
			if ( value == null )
				return def;

			// Does a direct cast when value is already a T, so ConvertEx only runs when the
			// attribute argument has a different type, e.g. an int literal 5 given for a byte
			// setting.
			if ( value is T )
				return (T)value;
			
			try
			{
				return (T)InternalUtility.ConvertEx( value, typeof( T ) );
			}
			catch
			{
				return def;
			}
		}
		
		/// <summary>
		/// The order of precedence is DisplayNameStringId, then DisplayName, then the member name.
		/// </summary>
		private IStringSource GetDisplayNameSource( string settingName )
		{
			if ( string.IsNullOrEmpty( DisplayNameStringId ) )
			{
				if ( !string.IsNullOrEmpty( DisplayName ) )
					return new ConstantString( DisplayName );
				
				// When no display name is specified, the setting name is used instead.
				return new ConstantString( settingName );
			}
			
			return new LocalizedString( DisplayNameStringId, null );
		}
		
		private IStringSource GetDescriptionSource()
		{
			// DescriptionStringId wins over Description. With neither set the result is null, not
			// an empty source.
			if ( !string.IsNullOrEmpty( DescriptionStringId) )
				return new LocalizedString( DescriptionStringId, null );
			if ( string.IsNullOrEmpty( Description ) )
				return null;

			return new ConstantString( Description );
		}

		/// <summary>
		/// Picks the setting class from the member type. Enums are checked first, then primitives,
		/// then the listed structs and classes. Any other type, including char and IntPtr, which
		/// are primitive but have no branch, leaves setting null.
		/// </summary>
		protected virtual IGeneralSetting CreateSetting( ISettingValueStorage storage, Type type, string name )
		{
			IGeneralSetting setting = null;
			IStringSource displayName = GetDisplayNameSource( name );
			IStringSource description = GetDescriptionSource();
			
			if ( type.IsEnum )
			{
				// If enumerated type is decorated with [Flags] attribute
				// use FlagSetting<T> to create the setting, otherwise use EnumSetting<T>
				Type metadataType = typeof( RestrictedSettingMetadata<> ).MakeGenericType( type );
				Type[] ctorTypes = new Type[] { metadataType };

				ConstructorInfo ctor;
				// Passing true also finds [Flags] inherited along the attribute chain. Any match
				// selects FlagSetting<T>, and everything else gets EnumSetting<T>.
				if ( type.GetCustomAttributes( typeof( FlagsAttribute ), true ).Length > 0 )
					ctor = typeof( FlagSetting<> ).MakeGenericType( type ).GetConstructor( ctorTypes );
				else
					ctor = typeof( EnumSetting<> ).MakeGenericType( type ).GetConstructor( ctorTypes );
					
				ParameterMetadata data = (ParameterMetadata)Activator.CreateInstance( metadataType );
				data.Name = name;
				data.IsAdvanced = Advanced;
				data.DisplayNameSource = displayName;
				data.DescriptionSource = description;
				data.Category = Category;
				// When no Default is given, the enum's zero value from Activator.CreateInstance is
				// used, even if no named member has that value. The property is set by name
				// through reflection because the metadata type is only known at run time.
				metadataType.GetProperty( "DefaultValue" ).SetValue( data, Default ?? Activator.CreateInstance( type ) );
				metadataType.GetProperty( "ValueStorage" ).SetValue( data, storage );
				
				// Both the FlagSetting<T> and EnumSetting<T> constructors are looked up with
				// exactly one RestrictedSettingMetadata<T> parameter. If that signature changes,
				// ctor becomes null and Invoke throws, which the callers catch and log.
				setting = (IGeneralSetting)ctor.Invoke( new object[] { data } );
			}
			
			else if ( type.IsPrimitive )
			{
				if ( type == typeof( bool ) )
				{
					setting = new BooleanSetting( new SettingMetadata<bool>()
					{
						ValueStorage = (ISettingValueStorage<bool>)storage,
						Name = name,
						DisplayNameSource = displayName,
						Category = Category,
						IsAdvanced = Advanced,
						FormatString = FormatString,
						DefaultValue = Unbox( Default, false ),
						DescriptionSource = description
					} );
				}
				else if ( type == typeof( byte ) )
				{
					setting = new ByteSetting( new IntervalSettingMetadata<byte>()
					{
						ValueStorage = (ISettingValueStorage<byte>)storage,
						Name = name,
						DisplayNameSource = displayName,
						Category = Category,
						IsAdvanced = Advanced,
						FormatString = FormatString,
						DefaultValue = Unbox( Default, (byte)0 ),
						MinimumValue = Unbox( Minimum, (byte)0 ),
						MaximumValue = Unbox( Maximum, (byte)255 ),
						Step = Unbox( Step, (byte)1 ),
						DescriptionSource = description,
						SafeMode = true
					} );
				}
				else if ( type == typeof( sbyte ) )
				{
					setting = new IntegerSetting<sbyte>( new IntervalSettingMetadata<sbyte>()
					{
						ValueStorage = (ISettingValueStorage<sbyte>)storage,
						Name = name,
						DisplayNameSource = displayName,
						Category = Category,
						IsAdvanced = Advanced,
						FormatString = FormatString,
						DefaultValue = Unbox( Default, (sbyte)0 ),
						MinimumValue = Unbox( Minimum, (sbyte)sbyte.MinValue ),
						MaximumValue = Unbox( Maximum, (sbyte)sbyte.MaxValue ),
						Step = Unbox( Step, (sbyte)1 ),
						DescriptionSource = description,
						SafeMode = true
					} );
				}
				else if ( type == typeof( short ) )
				{
					setting = new ShortSetting( new IntervalSettingMetadata<short>()
					{
						ValueStorage = (ISettingValueStorage<short>)storage,
						Name = name,
						DisplayNameSource = displayName,
						Category = Category,
						IsAdvanced = Advanced,
						FormatString = FormatString,
						DefaultValue = Unbox( Default, (short)0 ),
						MinimumValue = Unbox( Minimum, short.MinValue ),
						MaximumValue = Unbox( Maximum, short.MaxValue ),
						Step = Unbox( Step, (short)1 ),
						DescriptionSource = description,
						SafeMode = true
					} );
				}
				else if ( type == typeof( ushort ) )
				{
					setting = new IntegerSetting<ushort>( new IntervalSettingMetadata<ushort>()
					{
						ValueStorage = (ISettingValueStorage<ushort>)storage,
						Name = name,
						DisplayNameSource = displayName,
						Category = Category,
						IsAdvanced = Advanced,
						FormatString = FormatString,
						DefaultValue = Unbox( Default, (ushort)0 ),
						MinimumValue = Unbox( Minimum, (ushort)0 ),
						MaximumValue = Unbox( Maximum, ushort.MaxValue ),
						Step = Unbox( Step, (ushort)1 ),
						DescriptionSource = description,
						SafeMode = true
					} );
				}
				else if ( type == typeof( int ) )
				{
					setting = new IntegerSetting( new IntervalSettingMetadata<int>()
					{
						ValueStorage = (ISettingValueStorage<int>)storage,
						Name = name,
						DisplayNameSource = displayName,
						Category = Category,
						IsAdvanced = Advanced,
						FormatString = FormatString,
						DefaultValue = Unbox( Default, 0 ),
						MinimumValue = Unbox( Minimum, int.MinValue ),
						MaximumValue = Unbox( Maximum, int.MaxValue ),
						Step = Unbox( Step, 1 ),
						DescriptionSource = description,
						SafeMode = true
					} );
				}
				else if ( type == typeof( uint ) )
				{
					setting = new IntegerSetting<uint>( new IntervalSettingMetadata<uint>()
					{
						ValueStorage = (ISettingValueStorage<uint>)storage,
						Name = name,
						DisplayNameSource = displayName,
						Category = Category,
						IsAdvanced = Advanced,
						FormatString = FormatString,
						DefaultValue = Unbox( Default, (uint)0 ),
						MinimumValue = Unbox( Minimum, (uint)0 ),
						MaximumValue = Unbox( Maximum, uint.MaxValue ),
						Step = Unbox( Step, 1U ),
						DescriptionSource = description,
						SafeMode = true
					} );
				}
				else if ( type == typeof( long ) )
				{
					setting = new IntegerSetting<long>( new IntervalSettingMetadata<long>()
					{
						ValueStorage = (ISettingValueStorage<long>)storage,
						Name = name,
						DisplayNameSource = displayName,
						Category = Category,
						IsAdvanced = Advanced,
						FormatString = FormatString,
						DefaultValue = Unbox( Default, (long)0 ),
						MinimumValue = Unbox( Minimum, long.MinValue ),
						MaximumValue = Unbox( Maximum, long.MaxValue ),
						Step = Unbox( Step, 1L ),
						DescriptionSource = description,
						SafeMode = true
					} );
				}
				else if ( type == typeof( ulong ) )
				{
					setting = new IntegerSetting<ulong>( new IntervalSettingMetadata<ulong>()
					{
						ValueStorage = (ISettingValueStorage<ulong>)storage,
						Name = name,
						DisplayNameSource = displayName,
						Category = Category,
						IsAdvanced = Advanced,
						FormatString = FormatString,
						DefaultValue = Unbox( Default, (ulong)0 ),
						MinimumValue = Unbox( Minimum, (ulong)0 ),
						MaximumValue = Unbox( Maximum, ulong.MaxValue ),
						Step = Unbox( Step, 1UL ),
						DescriptionSource = description,
						SafeMode = true
					} );
				}
				else if ( type == typeof( float ) )
				{
					setting = new FloatSetting( new IntervalSettingMetadata<float>()
					{
						ValueStorage = (ISettingValueStorage<float>)storage,
						Name = name,
						DisplayNameSource = displayName,
						Category = Category,
						IsAdvanced = Advanced,
						FormatString = FormatString,
						DefaultValue = Unbox( Default, (float)0 ),
						MinimumValue = Unbox( Minimum, float.MinValue ),
						MaximumValue = Unbox( Maximum, float.MaxValue ),
						Step = Unbox( Step, 1F ),
						DescriptionSource = description,
						SafeMode = true
					} );
				}
				else if ( type == typeof( double ) )
				{
					setting = new DoubleSetting( new IntervalSettingMetadata<double>()
					{
						ValueStorage = (ISettingValueStorage<double>)storage,
						Name = name,
						DisplayNameSource = displayName,
						Category = Category,
						IsAdvanced = Advanced,
						FormatString = FormatString,
						DefaultValue = Unbox( Default, 0.0 ),
						MinimumValue = Unbox( Minimum, double.MinValue ),
						MaximumValue = Unbox( Maximum, double.MaxValue ),
						Step = Unbox( Step, 1.0 ),
						DescriptionSource = description,
						SafeMode = true
					} );
				}
			}
			else if ( type == typeof( decimal ) )
			{
				// decimal is not really primitive
				setting = new FloatSetting<decimal>( new IntervalSettingMetadata<decimal>()
				{
					ValueStorage = (ISettingValueStorage<decimal>)storage,
					Name = name,
					DisplayNameSource = displayName,
					Category = Category,
					IsAdvanced = Advanced,
					FormatString = FormatString,
					DefaultValue = Unbox( Default, (decimal)0 ),
					MinimumValue = Unbox( Minimum, decimal.MinValue ),
					MaximumValue = Unbox( Maximum, decimal.MaxValue ),
					Step = Unbox( Step, decimal.One ),
					DescriptionSource = description,
					SafeMode = true
				} );
			}
			else if ( type == typeof( DateTime ) )
			{
				// No Step is set for DateTime, unlike TimeSpan, which defaults to one millisecond.
				setting = new DateTimeSetting( new IntervalSettingMetadata<DateTime>()
				{
					ValueStorage = (ISettingValueStorage<DateTime>)storage,
					Name = name,
					DisplayNameSource = displayName,
					Category = Category,
					IsAdvanced = Advanced,
					FormatString = FormatString,
					DefaultValue = Unbox( Default, DateTime.Now ),
					MinimumValue = Unbox( Minimum, DateTimePicker.MinimumDateTime ),
					MaximumValue = Unbox( Maximum, DateTimePicker.MaximumDateTime ),
					DescriptionSource = description,
					SafeMode = true
				} );
			}
			else if ( type == typeof( TimeSpan ) )
			{
				setting = new TimeSpanSetting( new IntervalSettingMetadata<TimeSpan>()
				{
					ValueStorage = (ISettingValueStorage<TimeSpan>)storage,
					Name = name,
					DisplayNameSource = displayName,
					Category = Category,
					IsAdvanced = Advanced,
					FormatString = FormatString,
					DefaultValue = Unbox( Default, TimeSpan.Zero ),
					MinimumValue = Unbox( Minimum, TimeSpan.MinValue ),
					MaximumValue = Unbox( Maximum, TimeSpan.MaxValue ),
					Step = Unbox( Step, new TimeSpan( 0, 0, 0, 0, 1 ) ),
					DescriptionSource = description,
					SafeMode = true
				} );
			}
			else if ( type == typeof( IPAddress ) )
			{
				setting = new IPAddressSetting( new SettingMetadata<IPAddress>()
				{
					ValueStorage = (ISettingValueStorage<IPAddress>)storage,
					Name = name,
					DisplayNameSource = displayName,
					Category = Category,
					IsAdvanced = Advanced,
					FormatString = FormatString,
					DefaultValue = Unbox( Default, IPAddress.Loopback ),
					DescriptionSource = description
				} );
			}
			else if ( type == typeof( IPEndPoint ) )
			{
				setting = new IPEndPointSetting( new SettingMetadata<IPEndPoint>()
				{
					ValueStorage = (ISettingValueStorage<IPEndPoint>)storage,
					Name = name,
					DisplayNameSource = displayName,
					Category = Category,
					IsAdvanced = Advanced,
					FormatString = FormatString,
					DefaultValue = Unbox( Default, new IPEndPoint( IPAddress.Loopback, 0 ) ),
					DescriptionSource = description
				} );
			}
			else if ( type == typeof( Size ) )
			{
				setting = new SizeSetting( new IntervalSettingMetadata<Size>
				{
					ValueStorage = (ISettingValueStorage<Size>)storage,
					Name = name,
					DisplayNameSource = displayName,
					Category = Category,
					IsAdvanced = Advanced,
					FormatString = FormatString,
					DefaultValue = Unbox( Default, Size.Empty ),
					MinimumValue = Unbox( Minimum, new Size( int.MinValue, int.MinValue ) ),
					MaximumValue = Unbox( Maximum, new Size( int.MaxValue, int.MaxValue ) ),
					Step = Unbox( Step, new Size( 1, 1 ) ),
					DescriptionSource = description,
					SafeMode = true
				} );
			}
			else if ( type == typeof( SizeF ) )
			{
				setting = new SizeFSetting( new IntervalSettingMetadata<SizeF>()
				{
					ValueStorage = (ISettingValueStorage<SizeF>)storage,
					Name = name,
					DisplayNameSource = displayName,
					Category = Category,
					IsAdvanced = Advanced,
					FormatString = FormatString,
					DefaultValue = Unbox( Default, SizeF.Empty ),
					MinimumValue = Unbox( Minimum, new SizeF( float.MinValue, float.MinValue ) ),
					MaximumValue = Unbox( Maximum, new SizeF( float.MaxValue, float.MaxValue ) ),
					Step = Unbox( Step, new SizeF( 1, 1 ) ),
					DescriptionSource = description,
					SafeMode = true
				} );
			}
			else if ( type == typeof( Point ) )
			{
				setting = new PointSetting( new IntervalSettingMetadata<Point>
				{
					ValueStorage = (ISettingValueStorage<Point>)storage,
					Name = name,
					DisplayNameSource = displayName,
					Category = Category,
					IsAdvanced = Advanced,
					FormatString = FormatString,
					DefaultValue = Unbox( Default, Point.Empty ),
					MinimumValue = Unbox( Minimum, new Point( int.MinValue, int.MinValue ) ),
					MaximumValue = Unbox( Maximum, new Point( int.MaxValue, int.MaxValue ) ),
					Step = Unbox( Step, new Point( 1, 1 ) ),
					DescriptionSource = description,
					SafeMode = true
				} );
			}
			else if ( type == typeof( PointF ) )
			{
				setting = new PointFSetting( new IntervalSettingMetadata<PointF>()
				{
					ValueStorage = (ISettingValueStorage<PointF>)storage,
					Name = name,
					DisplayNameSource = displayName,
					Category = Category,
					IsAdvanced = Advanced,
					FormatString = FormatString,
					DefaultValue = Unbox( Default, PointF.Empty ),
					MinimumValue = Unbox( Minimum, new PointF( float.MinValue, float.MinValue ) ),
					MaximumValue = Unbox( Maximum, new PointF( float.MaxValue, float.MaxValue ) ),
					Step = Unbox( Step, new PointF( 1, 1 ) ),
					DescriptionSource = description,
					SafeMode = true
				} );
			}
			else if ( type == typeof( Rectangle ) )
			{
				setting = new RectangleSetting( new IntervalSettingMetadata<Rectangle>
				{
					ValueStorage = (ISettingValueStorage<Rectangle>)storage,
					Name = name,
					DisplayNameSource = displayName,
					Category = Category,
					IsAdvanced = Advanced,
					FormatString = FormatString,
					DefaultValue = Unbox( Default, Rectangle.Empty ),
					MinimumValue = Unbox( Minimum, new Rectangle( int.MinValue, int.MinValue, int.MinValue, int.MinValue ) ),
					MaximumValue = Unbox( Maximum, new Rectangle( int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue ) ),
					Step = Unbox( Step, new Rectangle( 1, 1, 1, 1 ) ),
					DescriptionSource = description,
					SafeMode = true
				} );
			}
			else if ( type == typeof( RectangleF ) )
			{
				setting = new RectangleFSetting( new IntervalSettingMetadata<RectangleF>()
				{
					ValueStorage = (ISettingValueStorage<RectangleF>)storage,
					Name = name,
					DisplayNameSource = displayName,
					Category = Category,
					IsAdvanced = Advanced,
					FormatString = FormatString,
					DefaultValue = Unbox( Default, RectangleF.Empty ),
					MinimumValue = Unbox( Minimum, new RectangleF( float.MinValue, float.MinValue, float.MinValue, float.MinValue ) ),
					MaximumValue = Unbox( Maximum, new RectangleF( float.MaxValue, float.MaxValue, float.MaxValue, float.MaxValue ) ),
					Step = Unbox( Step, new RectangleF( 1, 1, 1, 1 ) ),
					DescriptionSource = description,
					SafeMode = true
				} );
			}
			else if ( type == typeof( Color ) )
			{
				setting = new ColorSetting( new SettingMetadata<Color>()
				{
					ValueStorage = (ISettingValueStorage<Color>)storage,
					Name = name,
					DisplayNameSource = displayName,
					Category = Category,
					IsAdvanced = Advanced,
					FormatString = FormatString,
					DefaultValue = Unbox( Default, Color.Black ),
					DescriptionSource = description
				} );
			}
			else if ( type == typeof( string ) )
			{
				setting = new StringSetting( new StringSettingMetadata()
				{
					ValueStorage = (ISettingValueStorage<string>)storage,
					Name = name,
					DisplayNameSource = displayName,
					Category = Category,
					IsAdvanced = Advanced,
					FormatString = FormatString,
					DefaultValue = Default as string ?? ( Default == null ? "" : Default.ToString() ),
					DescriptionSource = description
				} );
			}

			// A null result is logged as a warning by _get_settings and the member is left out of
			// the list.
			return setting;
		}

		/// <summary>
		/// When obj is null, only static members can be read through the created storages. The
		/// returned list is already sorted by OrderId.
		/// </summary>
		private static IEnumerable<IGeneralSetting> _get_settings( Type type, Object obj )
		{
			List<IGeneralSetting> settings = new List<IGeneralSetting>();
			List<int> orderIds = new List<int>();

			//
			// Generate settings of all properties decorated with the SettingAttribute attribute
			//
			foreach ( PropertyInfo prop in type.GetProperties() )
			{
				Object[] attributes = prop.GetCustomAttributes( typeof( SettingAttribute ), true );
				// Only a member with exactly one SettingAttribute gets a setting. A member with
				// several is skipped without a warning here, while ResetObject uses the first one
				// and logs a warning.
				if ( attributes != null && attributes.Length == 1 )
				{
					// A failure on one member is logged and skipped, so the remaining members
					// still produce settings.
					try
					{
						SettingAttribute attrib = (SettingAttribute)attributes[0];
						IGeneralSetting setting = attrib.CreateSetting( obj, prop );

						if ( setting != null )
						{
							// If a property has a custom control, let it receive options from the attribute
							attributes = prop.GetCustomAttributes( typeof( SettingControlAttribute ), true );
							SettingControlOptions options = null;
							if ( attributes != null && attributes.Length == 1 )
							{
								try
								{
									// The options are built for the concrete setting class and the
									// member type, so a custom control can reject a pairing it
									// does not support.
									options = ((SettingControlAttribute)attributes[0]).GetSettingControlOptions( setting.GetType(), prop.PropertyType );
									setting.SettingControlOptions = options;
								}
								catch ( Exception err )
								{
									Log.Error( string.Format( "Error generating custom control for property '{0}' of object '{1}'.", prop.Name, obj ), err );
								}
							}
							else
								options = setting.SettingControlOptions;

							// When the attribute supplies no tooltip, the setting's description
							// fills it. This happens only for properties; the field branch below
							// leaves options untouched.
							if ( options != null && string.IsNullOrEmpty( options.ToolTip ) )
								options.ToolTip = setting.Description;

							// Let's find a suitable place for the setting from the extended order id view point
							int index = settings.Count;
							// Walk back over entries with a strictly greater OrderId so the new
							// entry goes after all entries with an equal or lower id. This keeps
							// the list sorted and stable. For example, with ids [0, 5, 5, 9], a
							// new 5 lands at index 3, after both existing 5s and before the 9.
							for ( ; index > 0 && orderIds[ index - 1 ] > attrib.OrderId; index-- )
							{ }
							settings.Insert( index, setting );
							// orderIds must be inserted at the same index as settings, because the
							// loop above reads orderIds[index - 1] as the id of settings[index -
							// 1].
							orderIds.Insert( index, attrib.OrderId );
						}
						else
							Log.WarnFormat( "Unable to generate setting for property '{0}' of object '{1}'.", prop.Name, obj );
					}
					catch ( Exception err )
					{
						Log.Error( string.Format( "Error generating setting for property '{0}' of object '{1}'.", prop.Name, obj ), err );
					}
				}
			}

			//
			// Generate settings of all fields decorated with the SettingAttribute attribute
			//
			foreach ( FieldInfo field in type.GetFields() )
			{
				Object[] attributes = field.GetCustomAttributes( typeof( SettingAttribute ), true );
				if ( attributes != null && attributes.Length == 1 )
				{
					try
					{
						SettingAttribute attrib = (SettingAttribute)attributes[ 0 ];
						IGeneralSetting setting = attrib.CreateSetting( obj, field );

						if ( setting != null )
						{
							// If a field has a custom control, let it receive options from the attribute
							attributes = field.GetCustomAttributes( typeof( SettingControlAttribute ), true );
							if ( attributes != null && attributes.Length == 1 )
							{
								try
								{
									setting.SettingControlOptions = ((SettingControlAttribute)attributes[0]).GetSettingControlOptions( setting.GetType(), field.FieldType );
								}
								catch ( Exception err )
								{
									Log.Error( string.Format( "Error generating custom control for field '{0}' of object '{1}'.", field.Name, obj ), err );
								}
							}

							// Let's find a suitable place for the setting from the extended order id view point
							int index = settings.Count;
							// Uses the same stable insertion as for properties. Fields are
							// inserted after properties, so among equal OrderIds every property
							// setting comes before every field setting.
							for ( ; index > 0 && orderIds[index - 1] > attrib.OrderId; index-- )
							{
							}
							settings.Insert( index, setting );
							orderIds.Insert( index, attrib.OrderId );
						}
						else
							Log.WarnFormat( "Unable to generate setting for field '{0}' of object '{1}'.", field.Name, obj );
					}
					catch ( Exception err )
					{
						Log.Error( string.Format( "Error generating setting for field '{0}' of object '{1}'.", field.Name, obj ), err );
					}
				}
			}

			return settings;
		}

		/// <summary>
		/// Gets the setting list based on the attributes of the specified object.
		/// </summary>
		/// <param name="obj">The object with SettingAttribute attributes set for some of its properties and/or fields.</param>
		/// <returns>The list of settings which can be represented in UI via SettingControl, passed to GeneralSettingsDialog form or saved and loaded from XML.</returns>
		public static IEnumerable<IGeneralSetting> GetSettings( object obj )
		{
			Verify.Argument.IsNotNull( obj, "obj" );
			// obj.GetType() is used, so members declared on the runtime type are included, not
			// just those of the static type at the call site.
			return _get_settings( obj.GetType(), obj );
		}

		/// <summary>
		/// Gets the setting list based on the attributes of the specified type.
		/// </summary>
		/// <param name="type">The type with SettingAttribute attributes set for some of its static properties and/or fields.</param>
		/// <returns>The list of settings which can be represented in UI via SettingControl, passed to GeneralSettingsDialog form or saved and loaded from XML.</returns>
		public static IEnumerable<IGeneralSetting> GetSettings( Type type )
		{
			Verify.Argument.IsNotNull( type, "type" );
			// No instance is supplied, so this is meant for types whose SettingAttribute members
			// are static.
			return _get_settings( type, null );
		}

		/// <summary>
		/// Resets underlying object properties and/or fields to their default values.
		/// </summary>
		/// <param name="obj">The object whose properties and/or fields should be reset.</param>
		/// <param name="resetStatic">Specifies whether static properties and fields should be reset.</param>
		public static void ResetObject( object obj, bool resetStatic )
		{
			Verify.Argument.IsNotNull( obj, "obj" );
			ResetObject( obj.GetType(), obj, resetStatic );
		}

		/// <summary>
		/// Resets underlying object properties and/or fields to their default values.
		/// </summary>
		/// <param name="obj">The object whose properties and/or fields should be reset.</param>
		public static void ResetObject( object obj )
		{
			Verify.Argument.IsNotNull( obj, "obj" );
			ResetObject( obj.GetType(), obj, true );
		}

		/// <summary>
		/// Resets underlying type static properties and/or fields to their default values.
		/// </summary>
		/// <param name="type">The object whose properties and/or fields should be reset.</param>
		public static void ResetObject( Type type )
		{
			// With a null object, instance members are skipped and only static members are reset.
			ResetObject( type, null, true );
		}

		/// <summary>
		/// Instance members are reset only when obj is not null, and static members only when
		/// resetStatic is true. Each member is reset on its own, so one failure does not stop the
		/// rest.
		/// </summary>
		private static void ResetObject( Type type, Object obj, bool resetStatic )
		{
			foreach ( PropertyInfo prop in type.GetProperties() )
			{
				// Check prop's attributes - if it is marked with the SettingAttribute,
				// read the default value from the attribute
				Object[] attributes = prop.GetCustomAttributes( typeof( SettingAttribute ), true );
				if ( attributes == null || attributes.Length == 0 )
					continue;

				if ( attributes.Length > 1 )
					Log.WarnFormat( "More than 1 SettingAttribute specified for property '{0}' of '{1}'.", prop.Name, type.Name );

				try
				{
					object value = ((SettingAttribute)attributes[0]).Default;

					// Setting/getting of static values requires null as the target ('this' pointer)
					object target = obj;
					// Whether a member is static is decided from the setter. A property without a
					// public setter makes GetSetMethod return null, and the resulting exception is
					// caught and logged below.
					if ( prop.GetSetMethod().IsStatic )
					{
						if ( !resetStatic )
							continue;
						target = null;
					}
					else if ( obj == null )
						continue;

					// If there is a value assigned to the SettingAttribute.Default we must convert
					// it to the type of the property, otherwise use an empty (zero) instance of the type
					if ( value == null )
						prop.SetValue( target, prop.PropertyType.IsValueType ? Activator.CreateInstance( prop.PropertyType ) : null, null );
					else
					{
						// The stored Default is converted to the member type before assignment,
						// so, for example, an int literal can initialize a double property.
						value = InternalUtility.ConvertEx( value, prop.PropertyType );
						prop.SetValue( target, value, null );
					}
				}
				catch ( Exception err )
				{
					Log.Error( string.Format( "Failed to reset value '{0}' of '{1}'.", prop.Name, type.Name ), err );
				}
			}

			foreach ( FieldInfo field in type.GetFields() )
			{
				// Check field's attributes - if it is marked with the SettingAttribute,
				// read the default value from the attribute
				Object[] attributes = field.GetCustomAttributes( typeof( SettingAttribute ), true );
				if ( attributes == null || attributes.Length == 0 )
					continue;

				if ( attributes.Length > 1 )
					Log.WarnFormat( "More than 1 SettingAttribute specified for field '{0}' of '{1}'.", field.Name, type.Name );

				try
				{
					SettingAttribute attrib = (SettingAttribute)attributes[0];
					object value = attrib.Default;
					// Setting/getting of static values requires null as the target ('this' pointer)
					if ( !field.IsStatic )
					{
						if ( obj == null )
							continue;
					}
					else if ( !resetStatic )
						continue;

					// If there is a value assigned to the SettingAttribute.Default we must convert
					// it to the type of the field, otherwise use an empty (zero) instance of the type
					if ( value == null )
						field.SetValue( obj, field.FieldType.IsValueType ? Activator.CreateInstance( field.FieldType ) : null );
					else
					{
						value = InternalUtility.ConvertEx( value, field.FieldType );
						field.SetValue( obj, value );
					}
				}
				catch ( Exception err )
				{
					Log.Error( string.Format( "Failed to reset value '{0}' of '{1}'.", field.Name, type.Name ), err );
				}
			}
		}

		/// <summary>
		/// Creates a setting based on the underlying object property.
		/// </summary>
		/// <param name="obj">The target object (null if the property is static).</param>
		/// <param name="prop">Property for which the setting should be created.</param>
		/// <returns>The setting, if it cannot be created then null is returned.</returns>
		public virtual IGeneralSetting CreateSetting( object obj, PropertyInfo prop )
		{
			Verify.Argument.IsNotNull( prop, "prop" );

			// The storage is what reads and writes the member on obj; the name doubles as the
			// fallback display name.
			return CreateSetting( PropertySettingValueStorage.Create( obj, prop ), prop.PropertyType, prop.Name );
		}

		/// <summary>
		/// Creates a setting based on the underlying object field.
		/// </summary>
		/// <param name="obj">The target object (null if the field is static).</param>
		/// <param name="field">Field for which the setting should be created.</param>
		/// <returns>The setting, if it cannot be created then null is returned.</returns>
		public virtual IGeneralSetting CreateSetting( object obj, FieldInfo field )
		{
			Verify.Argument.IsNotNull( field, "field" );
			
			return CreateSetting( FieldSettingValueStorage.Create( obj, field ), field.FieldType, field.Name );
		}
	}
}
