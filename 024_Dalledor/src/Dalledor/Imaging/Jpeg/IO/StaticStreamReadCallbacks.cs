using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Dalledor.Imaging.Jpeg.Native;

namespace Dalledor.Imaging.Jpeg.IO;

using Math = System.Math;

internal static partial class StaticStreamReadCallbacks
{
	/// <summary>
	/// Класс, расширяющий член даной структуры
	/// </summary>
	private unsafe struct jpeg_source_mgr_stream
	{
		/// <summary>
		/// Унаследованный менеджер констекта декомпрессии данных JPEG
		/// </summary>
		public jpeg_source_mgr jpeg_mgr;
		/// <summary>
		/// Указатель на закреплённый в памяти буфер потока
		/// </summary>
		public byte* buffer;
		/// <summary>
		/// Размер буфера
		/// </summary>
		public int buffer_size;
		/// <summary>
		/// Ручка (хендл) рабочего потока
		/// </summary>
		public IntPtr stream_handle;
		/// <summary>
		/// Ручка (хендл) буфера потока
		/// </summary>
		public IntPtr buffer_handle;
	}

	/// <summary>
	/// Физическая функция обратного вызова, инициализирующая контекст декомпрессии данных JPEG
	/// </summary>
	private static unsafe readonly InitializeSourceManagerCallback _onInit = init_stream_source;
	/// <summary>
	/// Физическая функция обратного вызова, заполняющая буфер декомпрессии данных
	/// </summary>
	private static unsafe readonly FillInputBufferCallback _onFillInputBuffer = fill_stream_input_buffer;
	/// <summary>
	/// Физическая функция обратного вызова, пропускающая некое кол-во байт декомпрессируемых данных
	/// </summary>
	private static unsafe readonly SkipInputDataCallback _onSkipInputData = skip_stream_input_data;
	/// <summary>
	/// Физическая функция обратного вызова, террминирующая контекст декомпрессии данных
	/// </summary>
	private static unsafe readonly TerminateSourceManagerCallback _onTerminateSource = term_stream_source;

	/// <summary>
	/// Делегированный указатель на метод освобождения члена чтения потока данных JPEG-декомпрессии
	/// </summary>
	public static unsafe readonly delegate*<jpeg_source_mgr*, void> FreeMethod = &Free;

	/// <summary>
	/// Выделяет неуправляемую память для структуры <seealso cref="jpeg_source_mgr_stream"/>, устанавливает на неё делегированные указатели обратного вызова и заполняет её значениями
	/// </summary>
	/// <param name="stream">Поток данных источника декомпрессии</param>
	/// <param name="bufferSize">Размер создаваемого буфера потока</param>
	/// <returns>Указатель на выделенную и заполненную структуру данных</returns>
	public static unsafe jpeg_source_mgr* Alloc(Stream stream, int bufferSize)
	{
		var srcmgr = Library.AllocStruct<jpeg_source_mgr_stream>();
		Setup(srcmgr, stream, bufferSize);
		// The cast works because jpeg_mgr is the first field of jpeg_source_mgr_stream, so both
		// pointers share one address. The codec sees only the standard part.
		return (jpeg_source_mgr*) srcmgr;
	}

	/// <summary>
	/// Освобождает неуправляемую память выделенную для структуры <seealso cref="jpeg_source_mgr_stream"/>
	/// </summary>
	/// <param name="ptr">Указатель на ячейку неуправляемой памяти</param>
	public static unsafe void Free(jpeg_source_mgr* ptr)
	{
		if (ptr == null) return;
		// Cast back to the extended struct to reach the handles stored after jpeg_mgr. The handles
		// are released before FreeStruct because they live inside the memory it frees.
		var src = (jpeg_source_mgr_stream*) ptr;
		ReleaseStreamHandle(src);
		FreeBuffer(src);
		Library.FreeStruct(src);
	}

	/// <summary>
	/// Заполняет члены структуры начальными условиями, подготавливая её к использованию
	/// </summary>
	/// <param name="srcmgr">Указатель на неуправляемую память, выделенную для структуры <seealso cref="jpeg_source_mgr_stream"/></param>
	/// <param name="stream">Поток данных для декомпрессии</param>
	/// <param name="bufferSize">Размер применяемого буфера</param>
	private static unsafe void Setup(jpeg_source_mgr_stream* srcmgr, Stream stream, int bufferSize)
	{
		// With no bytes available at start, the codec's first read calls fill_input_buffer. That
		// happens after init_source has pinned the buffer.
		SetNoDataAvailable(srcmgr);
		// The delegates are kept in static readonly fields, so the function pointers handed to
		// native code stay valid for the life of the process.
		srcmgr->jpeg_mgr.init_source = Marshal.GetFunctionPointerForDelegate(_onInit).ToPointer();
		srcmgr->jpeg_mgr.fill_input_buffer = Marshal.GetFunctionPointerForDelegate(_onFillInputBuffer).ToPointer();
		srcmgr->jpeg_mgr.skip_input_data = Marshal.GetFunctionPointerForDelegate(_onSkipInputData).ToPointer();
		// Restart-marker resync uses the library's default routine and needs no stream access.
		srcmgr->jpeg_mgr.resync_to_restart = (void*) jpeglib.jpeg_resync_to_restart;
		srcmgr->jpeg_mgr.term_source = Marshal.GetFunctionPointerForDelegate(_onTerminateSource).ToPointer();
		// The stream is held through a handle, because native memory cannot hold a managed
		// reference. It must be released in term_source or Free.
		srcmgr->stream_handle = InstanceHelper.GetPointer(stream);
		// Only the size is stored here. The buffer itself is allocated and pinned later in
		// init_stream_source.
		srcmgr->buffer_size = bufferSize;
	}

	/// <summary>
	/// Получает указатель на выделенную память структуры <seealso cref="jpeg_source_mgr_stream"/> из родительской структуры
	/// </summary>
	/// <param name="dinfo">Указатель на родительскую структуру</param>
	/// <returns>Указатель на структуру <seealso cref="jpeg_source_mgr_stream"/></returns>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static unsafe jpeg_source_mgr_stream* GetManager(jpeg_decompress_struct* dinfo)
	{
		return (jpeg_source_mgr_stream*) dinfo->src;
	}

	/// <summary>
	/// Устанавливает отсутствие данных для декомпрессии в буфере потока
	/// </summary>
	/// <param name="mgr">Указатель на структуру <seealso cref="jpeg_source_mgr_stream"/></param>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static unsafe void SetNoDataAvailable(jpeg_source_mgr_stream* mgr)
	{
		mgr->jpeg_mgr.next_input_byte = null;
		mgr->jpeg_mgr.bytes_in_buffer = UIntPtr.Zero;
	}

	/// <summary>
	/// Смещает текущую позицию буфера и кол-во неиспользованных данных
	/// </summary>
	/// <param name="mgr">Указатель на структуру <seealso cref="jpeg_source_mgr_stream"/></param>
	/// <param name="offset">Величина смещения</param>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static unsafe void AdvanceBufferPosition(jpeg_source_mgr_stream* mgr, int offset)
	{
		// The caller must keep offset within bytes_in_buffer. The count is converted through int,
		// so a larger offset would wrap the unsigned value.
		mgr->jpeg_mgr.next_input_byte += offset;
		mgr->jpeg_mgr.bytes_in_buffer = (UIntPtr) ((int) mgr->jpeg_mgr.bytes_in_buffer - offset);
	}

	/// <summary>
	/// Пропускает указанное кол-во входных байт, читая из потока, если поток не поддерживает семантику поиска (перемотки)
	/// </summary>
	/// <param name="src">Указатель на структуру <seealso cref="jpeg_source_mgr_stream"/></param>
	/// <param name="stream">Поток источник данных</param>
	/// <param name="num_bytes">Кол-во байт, которое требуется пропустить</param>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static unsafe void SkipDataByReading(jpeg_source_mgr_stream* src, Stream stream, int num_bytes)
	{
		// The pinned stream buffer is reused as scratch space. Its contents are thrown away, and
		// the caller then marks it empty.
		var buffer = InstanceHelper.GetInstance<byte[]>(src->buffer_handle);
		do
		{
			// Each read takes at most one buffer. With a 4096-byte buffer, a 10000-byte skip reads
			// 4096, 4096, then 1808.
			var count = Math.Min(src->buffer_size, num_bytes);
			var bytesRead = stream.Read(buffer, 0, count);
			// A zero-byte read means the stream ended before the skip finished.
			if (bytesRead == 0)
				throw new IOException("Attempt to read outside of stream boundaries.");
			num_bytes -= bytesRead;
		}
		while (num_bytes > 0);
	}

	/// <summary>
	/// Инициализирует контекст декомпрессии данных из потока, выделяет закреплённый в памяти буфер
	/// </summary>
	/// <param name="dinfo">Указатель на структуру, содержащую память контекста декомпрессии</param>
	private static unsafe void init_stream_source(jpeg_decompress_struct* dinfo)
	{
		var srcmgr = GetManager(dinfo);
		// The array is pinned so its address stays fixed while the codec reads through
		// next_input_byte.
		var hbuffer = GCHandle.Alloc(new byte[srcmgr->buffer_size], GCHandleType.Pinned);
		srcmgr->buffer_handle = GCHandle.ToIntPtr(hbuffer);
		srcmgr->buffer = (byte*) hbuffer.AddrOfPinnedObject().ToPointer();
	}

	/// <summary>
	/// Заполняет буфер данных для декомпрессии из потока
	/// </summary>
	/// <param name="dinfo">Указатель на структуру, содержащую память контекста декомпрессии</param>
	/// <returns>Код результата выполнения операции</returns>
	private static unsafe byte fill_stream_input_buffer(jpeg_decompress_struct* dinfo)
	{
		var srcmgr = GetManager(dinfo);
		var stream = InstanceHelper.GetInstance<Stream>(srcmgr->stream_handle);
		var buffer = InstanceHelper.GetInstance<byte[]>(srcmgr->buffer_handle);

		// This reads up to a full buffer. With a 4096-byte buffer and 1000 bytes left, 1000 are
		// loaded. The next call loads 0.
		var loaded = stream.Read(buffer, 0, buffer.Length);
		if (loaded <= 0)
		{
			// At the end of the stream an EOI marker is supplied so the codec can finish the image.
			buffer[0] = 0xFF;
			buffer[1] = Constants.JPEG_EOI;
			loaded = 2;
		}
		srcmgr->jpeg_mgr.bytes_in_buffer = (UIntPtr) loaded;
		srcmgr->jpeg_mgr.next_input_byte = srcmgr->buffer;
		// It returns 1, because the buffer always holds either stream data or an end marker.
		return Constants.TRUE;
	}

	/// <summary>
	/// Пропускает некоторое кол-во байт из данных декомпрессии буфера потока
	/// </summary>
	/// <param name="dinfo">Указатель на структуру, содержащую память контекста декомпрессии</param>
	/// <param name="num_bytes">Кол-во байт, которое требуется пропустить</param>
	private static unsafe void skip_stream_input_data(jpeg_decompress_struct* dinfo, int num_bytes)
	{
		// Nothing to skip
		if (num_bytes <= 0) return;

		var srcmgr = GetManager(dinfo);
		// The skip fits inside the buffered data, so only the buffer position moves.
		if (num_bytes <= (int) srcmgr->jpeg_mgr.bytes_in_buffer)
		{
			AdvanceBufferPosition(srcmgr, num_bytes);
		}
		else
		{
			// Require to skip more bytes than exist in the buffer
			num_bytes -= (int) srcmgr->jpeg_mgr.bytes_in_buffer;
			// The buffered bytes count toward the skip. With 100 bytes buffered and a 250-byte
			// skip, 150 bytes are skipped in the stream itself.
			var stream = InstanceHelper.GetInstance<Stream>(srcmgr->stream_handle);
			if (stream.CanSeek)
				stream.Seek(num_bytes, SeekOrigin.Current);
			else
				SkipDataByReading(srcmgr, stream, num_bytes);

			// The buffered data was consumed as part of the skip, so the next read calls
			// fill_input_buffer and gets data from the new stream position.
			SetNoDataAvailable(srcmgr);
		}
	}

	/// <summary>
	/// Освобождает неуправляемые ресурсы
	/// </summary>
	/// <param name="dinfo">Указатель на структуру, содержащую память контекста декомпрессии</param>
	private static unsafe void term_stream_source(jpeg_decompress_struct* dinfo)
	{
		var srcmgr = GetManager(dinfo);
		// Handles are released here, and again through Free, which can still run afterwards on the
		// same struct.
		ReleaseStreamHandle(srcmgr);
		FreeBuffer(srcmgr);
		// Clearing the pointers keeps the codec from reading the unpinned buffer.
		SetNoDataAvailable(srcmgr);
	}
}
