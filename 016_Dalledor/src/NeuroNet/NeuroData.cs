using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Dalledor.NeuroNet
{
	/// <summary>
	/// Специализированный класс для работы с входыми и выходными данными нейронной сети.
	/// </summary>
	public sealed unsafe partial class NeuroData : IDisposable, ICloneable
	{
		/// <summary>
		/// These unmanaged blocks are released by FreeUnmanagedMemory, which both Dispose and the
		/// finalizer call.
		/// </summary>
		private NeuroLayer*		_layers_data;

		private double*			_weights;
		private double*			_activities;
		private ulong			_weights_len, _activities_len;

		private int				_num_layers;
		private int				_input_size;
		private int				_output_size;

		/// <summary>
		/// Set once in each constructor and never changed afterwards.
		/// </summary>
		private readonly bool	_sse2;

		#region static random
		static readonly Random rnd=new Random();
		#endregion

		#region Конструкторы

		/// <summary>
		/// Создает экземпляр класса NeuroData из указанного потока и с указанным форматом файла.
		/// </summary>
		/// <param name="stream">Поток cтруктуры сети.</param>
		/// <param name="format">Формат файла.</param>
		public NeuroData( Stream stream, NeuroDataFormat format )
		{
			//Throws if source stream is invalid
			if( null==stream )
				throw new ArgumentNullException("stream");
			// These checks run before any reader is created, so a null or unreadable stream fails
			// here with an argument exception.
			if( false==stream.CanRead )
				throw new ArgumentException("Stream is not readable.","stream");

			//Create appropriate stream reader
			IStorageFormatReader reader=StorageFormatProvider.CreateReader( stream, format );
			// A null reader means no reader exists for this format. Nothing has been read from the
			// stream yet.
			if( null==reader )
				throw new NotSupportedException("Format is not supported.");

			//Determine system capabilities
			_sse2=Processor.SupportsSSE2;

			//Load Stream
			LoadData( reader );
		}

		/// <summary>
		/// Создает экземпляр класса NeuroData из указанного потока с автоматическим
		/// определением формата файла.
		/// </summary>
		/// <param name="rcn">Поток cтруктуры сети.</param>
		public NeuroData( Stream rcn )
		{
			//make sure we can read from the stream
			if( null==rcn )
				throw new ArgumentNullException("rcn");
			if( false==rcn.CanRead )
				throw new ArgumentException("Stream is not readable.","rcn");

			//Create a default reader to check the signature
			IStorageFormatReader reader=StorageFormatProvider.CreateDefaultReader( rcn );
			// The default reader checks the signature. When that fails, this throws with no
			// message.
			if( null==reader )
				throw new NotSupportedException();

			//Determine system capabilities
			_sse2=Processor.SupportsSSE2;

			//Now reader is initialized, let it provide the input to the 
			//stream
			LoadData( reader );
		}

		/// <summary>
		/// Создает экземпляр класса NeuroData без инициализации.
		/// </summary>
		private NeuroData( bool sse2 )
		{
			// Every pointer stays null and every size stays zero. Only the SSE2 flag comes from
			// the caller.
			_sse2=sse2;
		}
		#endregion

		#region IDisposable implementation

		~NeuroData() { Dispose( false ); }

		#region

		private void Dispose_Cleanup()
		{
			FreeUnmanagedMemory();
		}

		private void Panic_Dispose_Cleanup()
		{
			FreeUnmanagedMemory();
		}
		#endregion

		[HandleProcessCorruptedStateExceptions]
		protected void Dispose( bool disposing )
		{
			if( disposing )
				Dispose_Cleanup();
			else
				Panic_Dispose_Cleanup();
		}

		public void Dispose()
		{
			Dispose( true );
			GC.SuppressFinalize( this );
			GC.KeepAlive( this );
		}

		#endregion

		#region Статические методы, создающие экземпляр класса

		/// <summary>
		/// Создает экземпляр класса NeuroData из встроенного ресурса.
		/// </summary>
		/// <param name="resname">Имя встроенного ресурса.</param>
		/// <returns>Созданный экземпляр класса.</returns>
		public static NeuroData FromEmbeddedResource( string resname )
		{
			// The resource is looked up in the assembly of the method calling this one, not in
			// this library.
			return FromEmbeddedResource( Assembly.GetCallingAssembly(), resname );
		}

		/// <summary>
		/// Создает экземпляр класса NeuroData из встроенного ресурса переданной сборки (<seealso cref="T:System.Reflection.Assembly"/>).
		/// </summary>
		/// <param name="resname">Имя встроенного ресурса.</param>
		/// <returns>Созданный экземпляр класса.</returns>
		public static NeuroData FromEmbeddedResource( Assembly a, string resname )
		{
			if( null==a ) throw new ArgumentNullException("a");
			// An empty name is rejected with the same exception type as a null name.
			if( String.IsNullOrEmpty(resname) ) throw new ArgumentNullException("resname");

			Stream stream=null;
			NeuroData data=null;

			// GetManifestResourceStream returns null for an unknown name. The constructor then
			// throws ArgumentNullException naming "rcn".
			try
			{
				//load the resource stream from assembly
				stream=a.GetManifestResourceStream( resname );

				//load
				data=new NeuroData( stream );
			}
			finally
			{
				// The stream is closed whether loading succeeded or threw.
				if( stream!=null )
					stream.Close();
			}

			return data;
		}

		/// <summary>
		/// Создает экземпляр класса NeuroData из файла.
		/// </summary>
		/// <param name="filename">Имя файла.</param>
		/// <returns>Созданный экземпляр класса.</returns>
		public static NeuroData FromFile( string filename, NeuroDataFormat format )
		{
			FileStream fs=null;
			NeuroData data=null;

			try
			{
				// While loading, other processes can read the file but cannot write to it.
				fs=new FileStream( filename, FileMode.Open, FileAccess.Read, FileShare.Read );
				data=new NeuroData( fs, format );
			}
			finally
			{
				if( fs != null )
					fs.Close();
			}

			return data;
		}

		/// <summary>
		/// Создает экземпляр класса NeuroData из файла с определением формата по расширению файла.
		/// </summary>
		/// <param name="filename">Имя файла.</param>
		/// <returns>Созданный экземпляр класса.</returns>
		public static NeuroData FromFile( string filename )
		{
			// Path.GetExtension includes the leading dot. An unrecognised or empty extension maps
			// to None, and None falls back to DefaultFormat.
			NeuroDataFormat format=StorageFormatProvider.GetFormatForExtension( Path.GetExtension(filename) );
			if( NeuroDataFormat.None==format )
				format=StorageFormatProvider.DefaultFormat;

			return FromFile( filename, format );
		
		}
		#endregion

		/// <summary>
		/// Количество слоев искусственной нейронной сети.
		/// </summary>
		public int LayersCount{ get{ return _num_layers; } }
	
		/// <summary>
		/// Количество входов нейронной сети. Величина <see cref="P:Dalledor.NeuroNet.NeuroData.InputSize"/> соответствует числу входов в обучающем множестве.
		/// </summary>
		public int InputSize{ get{ return _input_size; } }

		/// <summary>
		///  Количество выходов всей искусственной нейронной сети. Величина <see cref="P:Dalledor.NeuroNet.NeuroData.OutputSize"/> соответствует числу выходов в обучающем множестве.
		/// </summary>
		public int OutputSize{ get{ return _output_size; } }
	
		/// <summary>
		/// Смешивает весовые коэффициенты искусственной нейронной сети в заданных пределах, задаваемых максимальным отклонением.
		/// </summary>
		/// <param name="val">Максимальное отклонение искусственной нейронной сети.</param>
		/// <exception cref="T:System.ArgumentException">
		/// Если val меньше или равно 0, будет выброшено исключение типа <see cref="T:System.ArgumentException"/>.
		/// </exception>
		public void Shake( double val )
		{
			// Zero and negative values are rejected. A positive value becomes symmetric limits,
			// e.g. 0.1 gives -0.1 and 0.1.
			if( val<=0 )
				throw new ArgumentException("must be >= 0","val");
			Shake( -val, val );
		}

		#region Save overloads

		/// <summary>
		/// Сохраняет текущую структуру искусственной нейронной сети в файл указанного формата.
		/// </summary>
		/// <param name="filename">Имя файла.</param>
		/// <param name="format">Формат файла.</param>
		public void Save( string filename, NeuroDataFormat format )
		{
			FileStream fs=null;
			try
			{
				// FileMode.Create truncates an existing file before the format is checked. If no
				// writer is found, the file is left empty.
				fs=new FileStream( filename, FileMode.Create, FileAccess.Write, FileShare.None );
				IStorageFormatWriter writer=StorageFormatProvider.CreateWriter( fs, format );
				if( null==writer )
					throw new NotSupportedException("Format is not supported.");

				writer.Write( _layers_data, _num_layers );
			}
			finally
			{
				if( fs != null )
					fs.Close();
			}

			//ensure 'this' is not garbage collected before call is completed
			GC.KeepAlive( this );
		}

		/// <summary>
		/// Сохраняет текущую структуру искусственной нейронной сети в файл с определением формата по расширению файла.
		/// </summary>
		/// <param name="filename">Имя файла.</param>
		public void Save( string filename )
		{
			NeuroDataFormat format=StorageFormatProvider.GetFormatForExtension( Path.GetExtension(filename) );
			if( NeuroDataFormat.None==format )
				format=StorageFormatProvider.DefaultFormat;

			Save( filename, format );
		}

		/// <summary>
		/// Сохраняет текущую структуру искусственной нейронной сети в поток указанного формата.
		/// </summary>
		/// <param name="stream">Поток записи.</param>
		/// <param name="format">Формат записи.</param>
		public void Save( Stream stream, NeuroDataFormat format )
		{
			if( null==stream )
				throw new ArgumentNullException( "stream" );

			// This overload never closes the stream; the caller keeps ownership of it.
			if( false==stream.CanWrite )
				throw new ArgumentException( "Stream is not writeable.", "stream" );

			IStorageFormatWriter writer=StorageFormatProvider.CreateWriter( stream, format );
			if( null==writer )
				throw new NotSupportedException( "Format is not supported." );

			writer.Write( _layers_data, _num_layers );

			//ensure 'this' is not garbage collected before call is completed
			GC.KeepAlive( this );
		}

		/// <summary>
		/// Сохраняет текущую структуру искусственной нейронной сети в поток.
		/// </summary>
		/// <param name="rcn">Поток записи.</param>
		public void Save( Stream rcn )
		{
			if( null==rcn )
				throw new ArgumentNullException("rcn");
			if( false==rcn.CanWrite )
				throw new ArgumentException("Stream is not writeable.","rcn");

			// When no default writer exists this throws NotImplementedException, unlike the
			// NotSupportedException of the format overload.
			IStorageFormatWriter writer=StorageFormatProvider.CreateDefaultWriter( rcn );
			if( null==writer )
				throw new NotImplementedException("RCN format writer is not implemented.");

			writer.Write( _layers_data, _num_layers );

			//ensure 'this' is not garbage collected before call is completed
			GC.KeepAlive( this );
		}

		/// <summary>
		/// Сохраняет текущую структуру искусственной нейронной сети в переданный экземпляр
		/// класса <see cref="T:Dalledor.NeuroNet.NeuroDataStorageSlot"/>.
		/// </summary>
		/// <param name="slot">Внутренняя память экземпляра класса NeuroData.</param>
		public void Save( NeuroDataStorageSlot slot )
		{
			if( null==slot )
				throw new ArgumentNullException("slot");

			// The slot receives this network's weights and activities together with their element
			// counts.
			slot.StoreData( _weights, _weights_len, _activities, _activities_len );

			//ensure 'this' is not garbage collected before call is completed
			GC.KeepAlive( this );
		}

		/// <summary>
		/// Сохраняет текущую структуру искусственной нейронной сети в экземпляр
		/// класса <see cref="T:Dalledor.NeuroNet.NeuroDataStorageSlot"/> и возвращает его.
		/// </summary>
		/// <returns>Сохраненные данные.</returns>
		public NeuroDataStorageSlot Save()
		{
			// Each call creates a new slot. The caller owns it, and Dispose releases its unmanaged
			// memory.
			NeuroDataStorageSlot slot=new NeuroDataStorageSlot();
			slot.StoreData( _weights, _weights_len, _activities, _activities_len );

			//ensure 'this' is not garbage collected before call is completed
			GC.KeepAlive( this );

			return slot;
		}

		/// <summary>
		/// Восстанавливает структуру искусственной нейронной сети из экземпляра
		/// класса <see cref="T:Dalledor.NeuroNet.NeuroDataStorageSlot"/>.
		/// </summary>
		/// <param name="slot">Внутренняя память экземпляра класса NeuroData.</param>
		public void Load( NeuroDataStorageSlot slot )
		{
			if( null==slot )
				throw new ArgumentNullException("slot");

			// RestoreData writes into this network's existing buffers, so both counts must match
			// exactly.
			if( false==slot.ValidateData( _weights_len, _activities_len ) )
				throw new ArgumentException("Невозможно загрузить, заданные в слоте данные не удовлетворяют по структуре.","slot");

			slot.RestoreData( _weights, _activities );

			//ensure 'this' is not garbage collected before call is completed
			GC.KeepAlive( this );
		}
		#endregion

		#region Convert function

		/// <summary>
		/// Преобразовывает данные рекуррентной искусственной нейронной сети из одного формата записи в другой.
		/// </summary>
		/// <param name="source">Поток с исходным файлом.</param>
		/// <param name="sourceFormat">Формат исходного файла.</param>
		/// <param name="target">Поток результирующего файла.</param>
		/// <param name="targetFormat">Формат результирующего файла.</param>
		public static void Convert( Stream source, NeuroDataFormat sourceFormat, Stream target, NeuroDataFormat targetFormat )
		{
			// Equal formats are rejected before anything is read from the source.
			if( sourceFormat==targetFormat )
				throw new ArgumentException("Target format must differ from source.","targetFormat");

			NeuroData rdata=null;
			try
			{
				rdata=new NeuroData( source, sourceFormat );
			}
			catch( Exception e )
			{
				// Every load failure is wrapped, argument errors included, with the original kept
				// as the inner exception.
				throw new Exception( "Error loading source data.", e );
			}

			if( rdata != null )
			{
				try
				{
					rdata.Save( target, targetFormat );
				}
				catch( Exception e )
				{
					throw new Exception( "Error saving data.", e );
				}

				// This releases the memory immediately instead of waiting for the finalizer. If
				// saving throws, this line is skipped and the finalizer releases it.
				rdata.FreeUnmanagedMemory();
			}
		}
		#endregion

		/// <summary>
		/// Указатель на внутреннее представление структуры сети.
		/// </summary>
		internal NeuroLayer* Data{get{return _layers_data;}}

		/// <summary>
		/// Определяет, обнаружен ли процессор, поддерживающий инструкции SSE2.
		/// </summary>
		internal bool SSE2{get{ return _sse2; }}
	}
}
