using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Dalledor.Imaging.Jpeg.Native;

namespace Dalledor.Imaging.Jpeg.IO;

internal static partial class StaticStreamWriteCallbacks
{
	/// <summary>
	/// Класс, расширяющий член даной структуры
	/// </summary>
	private unsafe struct jpeg_destination_mgr_stream
	{
		/// <summary>
		/// Унаследованный менеджер констекта компрессии данных JPEG
		/// </summary>
		public jpeg_destination_mgr jpeg_mgr;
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
	/// Физическая функция обратного вызова, инициализирующая контекст компрессии данных JPEG
	/// </summary>
	private static unsafe readonly InitializeDestinationCallback _onInit = init_destination_stream;
	/// <summary>
	/// Физическая функция обратного вызова, обрабатывающая заполнение буфера компрессии данных
	/// </summary>
	private static unsafe readonly EmptyOutputBufferCallback _onEmpty = empty_output_buffer_stream;
	/// <summary>
	/// Физическая функция обратного вызова, террминирующая контекст компрессии данных
	/// </summary>
	private static unsafe readonly TerminateDestinationCallback _onTerminate = term_destination_stream;

	/// <summary>
	/// Делегированный указатель на метод освобождения члена записи потока данных JPEG-компрессии
	/// </summary>
	public static unsafe readonly delegate*<jpeg_destination_mgr*, void> FreeMethod = &Free;

	/// <summary>
	/// Выделяет неуправляемую память для структуры <seealso cref="jpeg_destination_mgr_stream"/>, устанавливает на неё делегированные указатели обратного вызова и заполняет её значениями
	/// </summary>
	/// <param name="stream">Поток данных назначения компрессии</param>
	/// <param name="bufferSize">Размер создаваемого буфера потока</param>
	/// <returns>Указатель на выделенную и заполненную структуру данных</returns>
	public static unsafe jpeg_destination_mgr* Alloc(Stream stream, int bufferSize)
	{
		// The cast on return works because jpeg_mgr is the first field, so the codec sees a
		// standard destination manager.
		var dstmgr = Library.AllocStruct<jpeg_destination_mgr_stream>();
		// The buffer does not exist until init_destination, so the struct starts with no free
		// space and no buffer handle.
		dstmgr->jpeg_mgr.next_output_byte = null;
		dstmgr->jpeg_mgr.free_in_buffer = UIntPtr.Zero;
		// The delegates are kept in static fields so these native function pointers stay valid.
		dstmgr->jpeg_mgr.init_destination = Marshal.GetFunctionPointerForDelegate(_onInit).ToPointer();
		dstmgr->jpeg_mgr.empty_output_buffer = Marshal.GetFunctionPointerForDelegate(_onEmpty).ToPointer();
		dstmgr->jpeg_mgr.term_destination = Marshal.GetFunctionPointerForDelegate(_onTerminate).ToPointer();
		dstmgr->buffer = default;
		dstmgr->buffer_size = bufferSize;
		dstmgr->stream_handle = InstanceHelper.GetPointer(stream);
		dstmgr->buffer_handle = IntPtr.Zero;
		return (jpeg_destination_mgr*) dstmgr;
	}

	/// <summary>
	/// Освобождает неуправляемую память выделенную для структуры <seealso cref="jpeg_destination_mgr_stream"/>
	/// </summary>
	/// <param name="dest">Указатель на ячейку неуправляемой памяти</param>
	public static unsafe void Free(jpeg_destination_mgr* dest)
	{
		if (dest == null) return;
		var ptr = (jpeg_destination_mgr_stream*) dest;
		ReleaseStreamHandle(ptr);
		FreeBuffer(ptr);
		// The handles are released first because they are stored inside the memory freed here.
		Library.FreeStruct(dest);
	}

	/// <summary>
	/// Получает указатель на выделенную память структуры <seealso cref="jpeg_destination_mgr_stream"/> из родительской структуры
	/// </summary>
	/// <param name="cinfo">Указатель на родительскую структуру</param>
	/// <returns>Указатель на структуру <seealso cref="jpeg_destination_mgr_stream"/></returns>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static unsafe jpeg_destination_mgr_stream* GetManager(jpeg_compress_struct* cinfo)
	{
		return (jpeg_destination_mgr_stream*) cinfo->dest;
	}

	/// <summary>
	/// Пишет данные буфера в поток данных назначения компрессии
	/// </summary>
	/// <param name="mgr">Указатель на структуру <seealso cref="jpeg_destination_mgr_stream"/></param>
	/// <param name="count">Количество байт для записи в поток</param>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static unsafe void Write(jpeg_destination_mgr_stream* mgr, int count)
	{
		var stream = InstanceHelper.GetInstance<Stream>(mgr->stream_handle);
		var buffer = InstanceHelper.GetInstance<byte[]>(mgr->buffer_handle);
		stream.Write(buffer, 0, count);
	}

	/// <summary>
	/// Сбрасывает значение буфера компрессии данных
	/// </summary>
	/// <param name="mgr">Указатель на структуру <seealso cref="jpeg_destination_mgr_stream"/></param>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static unsafe void ResetBuffer(jpeg_destination_mgr_stream* mgr)
	{
		mgr->jpeg_mgr.next_output_byte = mgr->buffer;
		mgr->jpeg_mgr.free_in_buffer = (UIntPtr) mgr->buffer_size;
	}

	/// <summary>
	/// Инициализирует контекст компрессии данных в поток, выделяет закреплённый в памяти буфер
	/// </summary>
	/// <param name="cinfo">Указатель на структуру, содержащую память контекста компрессии</param>
	private static unsafe void init_destination_stream(jpeg_compress_struct* cinfo)
	{
		var manager = GetManager(cinfo);
		// The array is pinned because the codec writes straight to its address through
		// next_output_byte.
		var hbuffer = GCHandle.Alloc(new byte[manager->buffer_size], GCHandleType.Pinned);
		manager->buffer_handle = GCHandle.ToIntPtr(hbuffer);
		manager->buffer = (byte*) hbuffer.AddrOfPinnedObject().ToPointer();
		// A fresh buffer offers buffer_size free bytes, starting at its first byte.
		ResetBuffer(manager);
	}

	/// <summary>
	/// Записывает заполненный буфер данных компрессии в поток, сбрасывает его значения
	/// </summary>
	/// <param name="cinfo">Указатель на структуру, содержащую память контекста компрессии</param>
	/// <returns>Код результата выполнения операции</returns>
	private static unsafe byte empty_output_buffer_stream(jpeg_compress_struct* cinfo)
	{
		var manager = GetManager(cinfo);
		// The codec calls this when the buffer is full, so the whole buffer is written regardless
		// of free_in_buffer.
		Write(manager, manager->buffer_size);
		ResetBuffer(manager);
		// Returning 1 tells the codec the buffer was emptied and compression can continue.
		return 1;
	}

	/// <summary>
	/// Освобождает неуправляемые ресурсы
	/// </summary>
	/// <param name="cinfo">Указатель на структуру, содержащую память контекста компрессии</param>
	private static unsafe void term_destination_stream(jpeg_compress_struct* cinfo)
	{
		var manager = GetManager(cinfo);
		try
		{
			// The bytes used are the buffer size minus the free space. For example, 4096 - 1000
			// gives 3096 bytes to flush.
			var size = manager->buffer_size - (int) cinfo->dest->free_in_buffer;
			// There is nothing to write when the buffer is untouched or the stream handle has
			// already been released.
			if (size > 0 && manager->stream_handle != IntPtr.Zero)
				Write(manager, size);
		}
		finally
		{
			// The finally block releases the buffer and stream handles even if the final Write
			// throws.
			FreeBuffer(manager);
			ReleaseStreamHandle(manager);
		}
	}
}
