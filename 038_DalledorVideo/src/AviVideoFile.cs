/*
 * Reads and writes AVI video through the Windows AVIFile functions, treating each video stream as
 * a sequence of frames copied to or from image matrices. Creating or opening a file fills _streams
 * and chooses an IAviFormatProvider from the bit count. A frame read decodes a DIB through the
 * stream's get-frame object and passes its rows to a color-space converter. A frame write packs a
 * Matrix or ColorMatrix into padded DIB rows and appends it at the stream's current length. The
 * file, stream and get-frame interfaces stay in _ppfile and _streams until DoClose releases them.
 * Native frame reads and writes share the _syncAvi lock.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Globalization;
using System.Runtime.InteropServices;
using Dalledor.Imaging;
using Dalledor.Verify;
using Dalledor.Video.AVI;
using Matrix = Dalledor.Imaging.Matrix;
using ColorMatrix = Dalledor.Imaging.ColorMatrix;

namespace Dalledor.Video
{
  /// <summary>
  /// Представляет возможности работы с файлами формата AVI.
  /// </summary>
  [Serializable]
  public sealed class AviVideoFile : VideoFile, IDisposable
  {
    /// <summary>
    /// Индекс видеопотока по умолчанию.
    /// </summary>
    private const int DEFAULT_STREAM_NUM = 0;

    /// <summary>
    /// Хранит информацию о видеопотоке.
    /// </summary>
    private struct StreamInfo
    {
      /// <summary>
      /// Указатель на объект потока.
      /// </summary>
      public IntPtr Ptr;

      /// <summary>
      /// Указатель на объект получения кадров.
      /// </summary>
      public IntPtr GetFrameObject;

      /// <summary>
      /// Имя видепотока.
      /// </summary>
      public string Name;
    }

    /// <summary>
    /// Содержит сведения о видеопотоках.
    /// </summary>
    private readonly List<StreamInfo> _streams = new List<StreamInfo>();

    /// <summary>
    /// Синхронизирует чтение видеопотоков.
    /// </summary>
    private readonly object _syncAvi = new object();

    /// <summary>
    /// Содержит признак наличия цветовой палитры.
    /// </summary>
    private readonly bool _hasPalette;

    /// <summary>
    /// Хранит смещени данных с учетом цветовой палитры.
    /// </summary>
    private uint _offset;

    /// <summary>
    /// Содержит адрес интерфейса объекта файла.
    /// </summary>
    private IntPtr _ppfile = IntPtr.Zero;

    /// <summary>
    /// CreateFormatProvider sets this from the bit count during create or open, and DoClose sets it
    /// to null. While it is null, PreferredMatrixType and CreatePreferredMatrix return null.
    /// </summary>
    private IAviFormatProvider _formatProvider;

    public override Type PreferredMatrixType
    {
      get { return _formatProvider?.PreferredMatrixType; }
    }

    /// <summary>
    /// Возвращает количество кардов видеороликa.
    /// </summary>
    public override int Count
    {
      // When the file is closed, this getter opens it only for the duration of the call. The
      // finally block closes it again only if this getter did the opening, so a session that was
      // already open stays open even when AVIFileInfo fails.
      get
      {
        var hasOpened = false;
        var count = 0;

        try
        {
          if (!IsOpen)
          {
            Open();
            hasOpened = true;
          }

          AVIAPI.AVIFILEINFO fileInfo = new AVIAPI.AVIFILEINFO();

          var error = AVIAPI.AVIFileInfo(_ppfile,
            ref fileInfo,
            Marshal.SizeOf(fileInfo));

          if (error != AVIErrorCode.AVIERR_OK)

            throw new System.IO.IOException(string.Format(CultureInfo.InvariantCulture,
              "Error in AVIFileInfo [0x{0:X}]", error),
              (int) error);

          // dwLength of AVIFILEINFO describes the whole file; GetFrameCount reads the same field
          // for a single stream instead.
          count = (int) fileInfo.dwLength;
        }
        finally
        {
          if (hasOpened)
          {
            Close();
          }
        }

        return count;
      }
    }

    /// <summary>
    /// Возвращает информацию о наличии цветовой палитры.
    /// </summary>
    public bool HasPalette
    {
      get { return _hasPalette; }
    }

    /// <summary>
    /// Возвращает имена видеопотоков.
    /// </summary>
    public string[] Streams
    {
      get
      {
        // Returns a fresh array, so callers cannot change _streams. After opening, the names come
        // from the stream headers; after Create they are the caller's strings as passed, which may
        // be null or empty.
        var streams = new string[_streams.Count];

        for (var i = 0; i < _streams.Count; i++)
        {
          streams[i] = _streams[i].Name;
        }

        return streams;
      }
    }

    /// <summary>
    /// Возвращает количество видеопотоков.
    /// </summary>
    public int StreamCount
    {
      get { return _streams.Count; }
    }


    /// <summary>
    /// Конструктор по умолчанию.
    /// </summary>
    /// <param name="path">Путь к исходному файлу</param>
    /// <param name="hasPalette">Содержит информацию о наличии цветовой палитры.</param>
    public AviVideoFile(string path, bool hasPalette = true)
      : base(path)
    {
      _hasPalette = hasPalette;

      // Initialises the AVIFile library for this object; Dispose undoes it with AVIFileExit after
      // closing.
      AVIAPI.AVIFileInit();
    }


    /// <summary>
    /// Закрывает видеосессию.
    /// </summary>
    public void Dispose()
    {
      // Closing first releases the get-frame, stream and file interfaces while the library is
      // still initialised.
      Close();

      AVIAPI.AVIFileExit();
    }


    /// <summary>
    /// Создает AVI файл.
    /// </summary>
    /// <param name="fileName">Имя файла.</param>
    /// <param name="width">Ширина кадра видео.</param>
    /// <param name="height">Высота кадра видео.</param>
    /// <param name="bitCount">Количество бит на пиксел изображения.</param>
    /// <returns>Экземпляр объекта файла.</returns>
    public static AviVideoFile CreateFile(string fileName, int width, int height, BitCount bitCount)
    {
      var file = new AviVideoFile(fileName);
      file.Create(width, height, bitCount);

      return file;
    }

    /// <summary>
    /// Открывает файл
    /// </summary>
    /// <param name="fileName">Имя файла.</param>
    /// <returns>Экземпляр объекта файла.</returns>
    public static AviVideoFile OpenFile(string fileName)
    {
      var file = new AviVideoFile(fileName);
      // The returned file is already open with its streams loaded; the caller owns it and must
      // dispose it.
      file.Open();
      return file;
    }

    public override IImageMatrix CreatePreferredMatrix()
    {
      return _formatProvider?.CreatePreferredMatrix();
    }

    public void Create(int width, int height, BitCount bitCount, string[] streams)
    {
      // Creates one stream per entry of streams. The state is set here because this path calls
      // InternalCreate directly rather than going through DoCreate.
      InternalCreate(width, height, bitCount, streams);

      _state = VideoFileState.Created;
    }

    public void AddFrame(IImageMatrix matrix, int streamNum)
    {
      InternalAddFrame(matrix, streamNum);
    }

    /// <summary>
    /// Возвращает количество кадров в файле.
    /// </summary>
    /// <param name="streamNum">Номер потока.</param>
    /// <returns>Количество кадров в файле.</returns>
    public int GetFrameCount(int streamNum)
    {
      // _streams is filled only by create or open and emptied by DoClose, so this check needs one
      // of those to have run; it happens before the temporary open below.
      if (streamNum < 0 || streamNum >= _streams.Count)
      {
        throw new ArgumentException("Некорректный номер видеопотока.");
      }

      bool hasOpened = false;
      int count = 0;

      try
      {
        if (!IsOpen)
        {
          Open();
          hasOpened = true;
        }

        AVIAPI.AVISTREAMINFO streamInfo = new AVIAPI.AVISTREAMINFO();
        AVIErrorCode error = AVIAPI.AVIStreamInfo(_streams[streamNum].Ptr, ref streamInfo, Marshal.SizeOf(streamInfo));

        if (error != AVIErrorCode.AVIERR_OK)
          throw new System.IO.IOException(string.Format(CultureInfo.InvariantCulture,
            "Error in AVIStreamInfo [0x{0:X}]", error),
            (int)error);

        // This is the stream's length in frames, which InternalAddFrame uses as the position of
        // the next frame.
        count = (int)streamInfo.dwLength;
      }
      finally
      {
        if (hasOpened)
        {
          Close();
        }
      }

      return count;
    }

    /// <summary>
    /// Возвращает кадр.
    /// </summary>
    /// <param name="matrix">Матрица, в которую будет скопировано изображение кадра.</param>
    /// <param name="streamNum">Номер видеопотока.</param>
    /// <param name="position">Позиция в кадре.</param>
    public void GetFrame(IImageMatrix matrix, int position, int streamNum)
    {
      InternalGetFrame(matrix, position, streamNum);
    }


    /// <summary>
    /// Создает файл.
    /// </summary>
    /// <param name="width">Ширина кадра видео.</param>
    /// <param name="height">Высота кадра видео.</param>
    /// <param name="bitCount">Количество бит на пиксел изображения.</param>
    protected override void DoCreate(int width, int height, BitCount bitCount)
    {
      // Creates a single stream, which DoGetFrame and DoAddFrame reach as DEFAULT_STREAM_NUM,
      // index 0.
      InternalCreate(width, height, bitCount, new string[] { "nodefined" });
    }

    /// <summary>
    /// Открывает файл.
    /// </summary>
    protected override void DoOpen()
    {
      InternalOpen();
    }


    /// <summary>
    /// Закрывает видеоролик и освобождает структуры памяти, 
    /// выделенные для работы с видеороликом.
    /// </summary>
    protected override void DoClose()
    {
      // Width, height and the palette offset are reset so that no value from this session carries
      // into the next create or open.
      _width = 0;
      _height = 0;

      _offset = 0;

      // For each stream the get-frame object is released first, then the stream; the file
      // interface is released only after all streams are done.
      foreach (var streamInfo in _streams)
      {
        // Освобождение интерфейса класса получения видеокадров.
        AVIAPI.AVIStreamGetFrameClose(streamInfo.GetFrameObject);

        // Освобождение интерфейса потока.
        if (streamInfo.Ptr != IntPtr.Zero)
        {
          AVIAPI.AVIStreamRelease(streamInfo.Ptr);
        }
      }
      // Clearing the list makes stream indices from this session invalid, so the range checks in
      // GetFrameCount, InternalGetFrame and InternalAddFrame reject them until the next create or
      // open.
      _streams.Clear();

      // Освобождение интерфеса файла.
      if (_ppfile != IntPtr.Zero)
      {
        AVIAPI.AVIFileRelease(_ppfile);
        _ppfile = IntPtr.Zero;
      }

      _formatProvider = null;
    }


    /// <summary>
    /// Получает кадр ролика.
    /// </summary>
    /// <param name="matrix">Матрица, в которую будет скопировано изображение кадра.</param>
    /// <param name="position">Позиция кадра в ролике.</param>
    protected override void DoGetFrame(IImageMatrix matrix, int position)
    {
      InternalGetFrame(matrix, position, DEFAULT_STREAM_NUM);
    }


    /// <summary>
    /// Добавляет видеокадр.
    /// </summary>
    /// <param name="matrix">Матрица, содержащая изображение кадра.</param>
    protected override void DoAddFrame(IImageMatrix matrix)
    {
      InternalAddFrame(matrix, DEFAULT_STREAM_NUM);
    }

    /// <summary>
    /// Возвращает информацию о видеофайле.
    /// </summary>
    /// <returns>Информацию о видеофайле.</returns>
    public override string ToString()
    {
      // Example: a 640 by 480 Y8 file with two streams gives 'movie.avi':
      // 640x480xY8[bpp]x2[streams] with palette, because the bit count prints as its enum name.
      return string.Format(
        CultureInfo.InvariantCulture,
        "'{0}': {1}x{2}x{3}[bpp]x{4}[streams] {5}", 
        OriginalPath, 
        _width, 
        _height,
        _bitCount,
        StreamCount,
        _hasPalette ? "with palette" : "w/out palette");
    }


    /// <summary>
    /// Создает AVI файл.
    /// </summary>
    /// <param name="width">Ширина кадра видео.</param>
    /// <param name="height">Высота кадра видео.</param>
    /// <param name="bitCount">Количество бит на пиксел изображения.</param>
    /// <param name="streams">Иена видеопотоков.</param>
    private void InternalCreate(int width, int height, BitCount bitCount, string[] streams)
    {
      //
      // Проверка входного параметра.
      Argument.IsPositive(width, "width");
      Argument.IsPositive(height, "height");
      // The size and state checks run before the format provider is made and before any file is
      // created on disk.
      Verify.State.IsFalse(IsOpen, "Файл уже открыт.");

      // Choosing the provider first means an unsupported bit count throws before AVIFileOpen
      // creates the file.
      CreateFormatProvider(bitCount);

      // From here on _ppfile holds the file interface, and DoClose releases it.
      AVIErrorCode result = AVIAPI.AVIFileOpen(out _ppfile, FullName, AVIFileMode.OF_WRITE | AVIFileMode.OF_CREATE,
        IntPtr.Zero);

      if (result != 0)
      {
        throw new AviException(result);
      }

      AVIAPI.AVISTREAMINFO psi = new AVIAPI.AVISTREAMINFO();

      // Заполняем структуру AVISTREAMINFO для видеопотока.
      psi.fccType = FssType.streamtypeVIDEO;
      psi.fccHandler = FourCC.FromText("DIB ");
      psi.dwCaps = 0;
      psi.wPriority = 0;
      psi.wLanguage = 0;
      // The frame rate is dwRate divided by dwScale: 1000000 / 40000 = 25 frames per second.
      psi.dwScale = 40000; // for bitrate 25 frame per second
      psi.dwRate = 1000000; // i.e. bitrate.
      psi.dwStart = 0;
      psi.dwLength = 0;
      psi.dwInitialFrames = 0;
      psi.dwSuggestedBufferSize = 0;
      psi.dwQuality = 0x2710; // DEFAULT QUALITY.
      psi.dwSampleSize = 0;
      psi.dwEditCount = 0;
      psi.dwFormatChangeCount = 0;
      // One 64-character name buffer and one AVISTREAMINFO are reused for every stream created in
      // the loop below.
      psi.szName = new char[64];

      // Задаем прямоугольник, занимаемый видеопотоком на экране
      psi.rcFrame.left = 0;
      psi.rcFrame.top = 0;
      // The frame rectangle covers the whole picture, from (0,0) to (width,height).
      psi.rcFrame.right = (uint)width;
      psi.rcFrame.bottom = (uint)height;

      _streams.Clear();

      for (var i = 0; i < streams.Length; i++)
      {
        // Создаем видеопоток
        if (!string.IsNullOrEmpty(streams[i]))
        {
          // Convert clears the buffer before copying, so a shorter name never keeps the tail of
          // the previous stream's name. Names longer than 64 characters are cut.
          Convert(streams[i], psi.szName);
        }
        else
        {
          // An unnamed stream gets a generated header name, for example 'Stream 2' for index 2.
          // StreamInfo.Name below still keeps the caller's null or empty value.
          Convert(string.Format(CultureInfo.InvariantCulture, "Stream {0}", i), psi.szName);
        }

        StreamInfo stream = new StreamInfo { Name = streams[i] };

        // stream.Ptr receives the new stream interface. If a later step throws, streams from
        // earlier iterations are still in _streams, and DoClose releases them.
        result = AVIAPI.AVIFileCreateStream(_ppfile, out stream.Ptr, ref psi);

        if (result != AVIErrorCode.AVIERR_OK)
        {
          throw new System.IO.IOException(string.Format(CultureInfo.InvariantCulture,
            "Error in AVIFileCreateStream() [0x{0}].", result), (int)result);
        }

        AVIAPI.BITMAPINFOHEADER format = _formatProvider.CreateBIH(width, height);

        // Палитра для градаций серого.
        if (_hasPalette && (bitCount == BitCount.Y8))
        {
          // The format block is the header followed by biClrUsed palette entries of four bytes
          // each; for example, 256 colours add 1024 bytes after the header.
          int formatSize = Marshal.SizeOf(format) + (int)(4 * format.biClrUsed);
          byte[] formatData = new byte[formatSize];

          IntPtr gcHandleArray = Marshal.AllocHGlobal(Marshal.SizeOf(format));
          Marshal.StructureToPtr(format, gcHandleArray, false);
          // Only biSize bytes of the marshalled header are copied, and the palette entries are
          // written from offset biSize onward.
          Marshal.Copy(gcHandleArray, formatData, 0, (int)format.biSize);
          Marshal.FreeHGlobal(gcHandleArray);

          for (uint n = 0; n < format.biClrUsed; n++)
          {
            // Entry n is the grey value (n, n, n, 0), so pixel value 128 maps to the colour
            // 128,128,128.
            formatData[format.biSize + n * 4 + 0] = (byte)n;
            formatData[format.biSize + n * 4 + 1] = (byte)n;
            formatData[format.biSize + n * 4 + 2] = (byte)n;
            formatData[format.biSize + n * 4 + 3] = 0;
          }

          IntPtr dataPtr = Marshal.AllocHGlobal(formatSize);
          Marshal.Copy(formatData, 0, dataPtr, formatSize);

          // Both branches set the format at position 0, before any frame is written, and the
          // shared check below handles either result.
          result = AVIAPI.AVIStreamSetFormat(stream.Ptr, 0, dataPtr, formatSize);

          Marshal.FreeHGlobal(dataPtr);
        }
        else
        {
          int formatSize = Marshal.SizeOf(format);
          IntPtr dataPtr = Marshal.AllocHGlobal(formatSize);
          Marshal.StructureToPtr(format, dataPtr, false);

          result = AVIAPI.AVIStreamSetFormat(stream.Ptr, 0, dataPtr, formatSize);

          Marshal.FreeHGlobal(dataPtr);
        }

        if (result != AVIErrorCode.AVIERR_OK)
        {
          throw new System.IO.IOException(string.Format(CultureInfo.InvariantCulture,
            "Error in AVIStreamSetFormat() [0x{0:X}].", result), (int)result);
        }

        _streams.Add(stream);
      }

      // Size and bit count are stored only after every stream has been created and formatted, so a
      // throw above leaves them unchanged.
      _bitCount = bitCount;
      _width = width;
      _height = height;
    }


    private void InternalOpen()
    {
      if (IsOpen)
      {
        throw new System.InvalidOperationException("Файл уже открыт.");
      }

      AVIAPI.AVIFileInit();
      try
      {
        // Opens the file with OF_SHARE_DENY_WRITE for reading. Any failure from here on reaches
        // the catch, which closes the partly opened file before rethrowing.
        AVIErrorCode result = AVIAPI.AVIFileOpen(out _ppfile, FullName, AVIFileMode.OF_SHARE_DENY_WRITE, IntPtr.Zero);
        if (result != AVIErrorCode.AVIERR_OK)
        {
          throw new System.IO.IOException("Error in AVIFileOpen().", (int)result);
        }

        AVIAPI.AVIFILEINFO fileInfo = new AVIAPI.AVIFILEINFO();
        result = AVIAPI.AVIFileInfo(_ppfile, ref fileInfo, Marshal.SizeOf(fileInfo));
        if (result != AVIErrorCode.AVIERR_OK)
        { 
          throw new System.IO.IOException("Error in AVIFileInfo().", (int)result);
        }

        // The frame size comes from the file header, not from the individual streams.
        _width = (int)fileInfo.dwWidth;
        _height = (int)fileInfo.dwHeight;

        int streamsCount = (int)fileInfo.dwStreams;

        _streams.Clear();
        for (int i = 0; i < streamsCount; i++)
        {
          StreamInfo stream = new StreamInfo();

          // Asks for the i-th video stream. AVIERR_NODATA means there is none at that index, and
          // it is skipped without an entry, so _streams can hold fewer entries than dwStreams.
          result = AVIAPI.AVIFileGetStream(_ppfile, out stream.Ptr, FssType.streamtypeVIDEO, i);

          // Поток данных изображения может отсутствовать.
          if (result != AVIErrorCode.AVIERR_NODATA)
          {
            if (result != AVIErrorCode.AVIERR_OK)
            {
              throw new System.IO.IOException(string.Format("Error in AVIFileGetStream(): {0}.", result), (int)result);
            }

            // Получаем информацию о текущем потоке
            AVIAPI.AVISTREAMINFO streamInfo = new AVIAPI.AVISTREAMINFO();
            result = AVIAPI.AVIStreamInfo(stream.Ptr, ref streamInfo, Marshal.SizeOf(streamInfo));

            if (result != AVIErrorCode.AVIERR_OK)
            {
              throw new System.IO.IOException(string.Format("Error in AVIStreamInfo(): {0}.", result), (int)result);
            }

            // The stream name is read from the header's name buffer up to its first NUL.
            stream.Name = Convert(streamInfo.szName);

            // Получаем указатель интерфейса на объект
            // класса для получения видеокадров; этот объект 
            // содержит все необходимые сведения для раскодировки и 
            // вывода видеопотока.
            stream.GetFrameObject = AVIAPI.AVIStreamGetFrameOpen(stream.Ptr, IntPtr.Zero);

            if (stream.GetFrameObject == IntPtr.Zero)
            {
              throw new System.IO.IOException("Error in AVIStreamGetFrameOpen().");
            }


            // Определяем смещение видеоданных кадра со учетом цветового кода.
            // Для каждой группы колоров указывается свой код.
            // Из-за этого производится корректировка смещения.

            // Если кодов нет, смещение равно 0.

            if (streamInfo.dwLength != 0)
            {
              // Decoding frame 0 gives a header whose bit count and palette size set _bitCount and
              // _offset. Each stream that has frames overwrites them, so the last such stream
              // wins, and an empty stream leaves them unchanged.
              IntPtr ptr = AVIAPI.AVIStreamGetFrame(stream.GetFrameObject, 0);

              if (ptr == IntPtr.Zero)
              {
                throw new System.IO.IOException("Error in AVIStreamGetFrame().");
              }

              AVIAPI.BITMAPINFOHEADER bi = (AVIAPI.BITMAPINFOHEADER)Marshal.PtrToStructure(
                                               ptr, typeof(AVIAPI.BITMAPINFOHEADER));

              _bitCount = (BitCount)bi.biBitCount;

              if (_hasPalette)
              {
                // Example: 256 used colours give _offset = 1024, the number of bytes
                // InternalGetFrame skips between header and pixels. Without the palette flag the
                // offset stays 0.
                _offset = 4 * bi.biClrUsed;
              }
            }

            _streams.Add(stream);
          }
        }

        // Throws for any bit count other than Y8 and RGB24, and the catch below then closes the
        // file.
        CreateFormatProvider(_bitCount);
      }
      catch
      {
        // Close releases whatever was acquired so far before the original exception is rethrown.
        Close();
        throw;
      }
    }


    /// <summary>
    /// Возвращает матрицу, содержащую изображение кадра.
    /// </summary>
    /// <param name="matrix">Матрица, в которую будет скопировано изображение кадра.</param>
    /// <param name="position">Позиция кадра в ролике.</param>
    /// <param name="streamNum">Номер видеопотока.</param>
    private void InternalGetFrame(IImageMatrix matrix, int position, int streamNum)
    {
      //
      // Проверка входных параметров.
      Argument.IsNotNull(matrix, "matrix");
      Argument.IsInRange(0, streamNum, _streams.Count - 1, "streamNum");
      Verify.State.IsTrue(IsOpen, "File is not opened.");

      IntPtr ptr = IntPtr.Zero;

      lock (_syncAvi)
      {
        // The lock serialises this decode call with other frame reads and with frame writes.
        ptr = AVIAPI.AVIStreamGetFrame(_streams[streamNum].GetFrameObject, position);
      }

      if (ptr == IntPtr.Zero)
      {
        throw new System.InvalidOperationException("AVIStreamGetFrame fail.");
      }

      AVIAPI.BITMAPINFOHEADER bih = (AVIAPI.BITMAPINFOHEADER)Marshal.PtrToStructure(ptr, typeof(AVIAPI.BITMAPINFOHEADER));

      // Pixels start after the header plus the _offset palette bytes. For example, a 40-byte
      // header with 1024 palette bytes puts them 1064 bytes past ptr.
      IntPtr imagePtr = new IntPtr(ptr.ToInt64() + Marshal.SizeOf(bih) + _offset);


      int h = System.Math.Abs(bih.biHeight);
      int w = bih.biWidth;

      // The row length is width times bytes per pixel, rounded up to a multiple of 4. RGB24 at
      // width 10 gives 30, padded to 32; Y8 at width 10 gives 10, padded to 12.
      int stride = w * (short)_bitCount / 8;
      //-- word boundary alignment
      stride = stride + (4 - stride%4)%4;

      // A positive biHeight marks a bottom-up DIB, so the pointer moves to the last stored row and
      // the stride becomes negative, letting the converter walk rows from top to bottom. Example:
      // h 480 and stride 32 start 15328 bytes in.
      if (bih.biHeight > 0)
      {
        imagePtr = imagePtr + stride*(h - 1);
        stride = -stride;
      }

      // The converter is chosen by the provider's packed format and the target matrix's format,
      // and it fills matrix from the rows located above.
      ColorSpaceConverter.GetConverter<IFromPackedColorConverter>(
        _formatProvider.DataFormat, matrix.DataFormat)
        .ConvertToMatrix(imagePtr, stride, w, h, matrix);
    }

    #region AddFrame's methods
    /// <summary>
    /// Dispatches on the runtime matrix type. m and cm have concrete static types, so these calls
    /// bind to the typed overloads below rather than back to this method.
    /// </summary>
    private int InternalAddFrame(IImageMatrix matrix, int streamNum)
    {
      Argument.IsNotNull(matrix, "matrix");
      Argument.IsInRange(0, streamNum, _streams.Count - 1, "streamNum");
      Verify.State.IsTrue(IsOpen, "File is not opened.");

      var m = matrix as Matrix;
      if (m != null)
      {
        return InternalAddFrame(m, streamNum);
      }
      var cm = matrix as ColorMatrix;
      if (cm != null)
      {
        return InternalAddFrame(cm, streamNum);
      }

      throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture,
        "Матрица типа {0} не поддерживается.", matrix.GetType().Name));
    }

    private void CreateFormatProvider(BitCount bitCount)
    {
      // Only Y8 and RGB24 have providers. Any other bit count throws and leaves the previous
      // provider in place.
      switch (bitCount)
      {
      case BitCount.Y8:
        _formatProvider = new AviY8FormatProvider();
        break;
      case BitCount.RGB24:
        _formatProvider = new AviRGB24FormatProvider();
        break;

      default:
        throw new ArgumentException("Неподдерживаемый формат.", nameof(bitCount));
      }
    }

    private int InternalAddFrame(Matrix matrix, int streamNum)
    {
      // Frames are appended: a stream holding 5 frames gets the new one at position 5, which is
      // also the returned value.
      int position = GetFrameCount(streamNum);
      byte[] data;

      switch (_bitCount)
      {
      case BitCount.Y8:

        // The Y8 provider pads each row to the 4-byte stride of its header.
        data = _formatProvider.GetFrameData(matrix);

        break;
      case BitCount.RGB24:

        int stride = 3 * _width;
        // Rows are padded to 4 bytes, as in the header and on read.
        stride += (4 - stride % 4) % 4;

        // src starts past the end of matrix.Data and moves back one row for each output row, so
        // DIB row 0 is the matrix's last row, matching bottom-up storage. This expects Data to
        // hold width times height grey values.
        int src = matrix.Data.Length;
        data = new byte[stride * Height];
        var src_data = matrix.Data;

        for (int i = 0; i < Height; i++)
        {
          src = src - _width;
          int src_stride = i * stride;
          for (int j = 0; j < _width; j++)
          {
            // Each grey byte is written three times, once for each colour byte. The padding bytes
            // at the end of each row stay zero from the new array.
            var v = src_data[src + j];
            data[src_stride++] = v;
            data[src_stride++] = v;
            data[src_stride++] = v;
          }
        }

        break;
      default:
        throw new NotImplementedException(string.Format(CultureInfo.InvariantCulture,
          "No implementation for BitCount = {0}.", _bitCount));
      }

      WriteFrame(_streams[streamNum].Ptr, position, data);

      return position;
    }

    private unsafe int InternalAddFrame(ColorMatrix colorMatrix, int streamNum)
    {
      // Bytes per pixel come from _bitCount, the file's format, not from the matrix. At width 10,
      // Y8 gives 12 bytes per row and RGB24 gives 32.
      int stride = colorMatrix.Width * ((short)_bitCount / 8);
      stride += (4 - stride % 4) % 4;
      int length = colorMatrix.Height * stride;
      IntPtr data = IntPtr.Zero; 
      int position = GetFrameCount(streamNum);

      try
      {
        data = Marshal.AllocHGlobal(length);
        AVIErrorCode error;

        switch (_bitCount)
        {
        case BitCount.Y8:
          // Reads each Color24 as three bytes in blue, green, red order and writes one luma byte
          // per pixel into the first Width bytes of each padded row. Rows are taken in matrix
          // order.
          fixed (Color24* ptr = colorMatrix.Data)
          {
            var pbyColor = (byte*)ptr;
            var pb = (byte*)(void*)data;
            var pe = pb + length;

            while (pb != pe)
            {
              byte r, g, b, y;
              var pb2 = pb;
              var pe2 = pb2 + colorMatrix.Width;
              // The weights 4915, 9667 and 1802 sum to 16384, so the shift by 14 gives a weighted
              // average in 0..255. For white, 255*16384 >> 14 = 255.
              while (pb2 != pe2)
              {
                b = *pbyColor++;
                g = *pbyColor++;
                r = *pbyColor++;

                *pb2++ = (byte)((r*4915 + g*9667 + b*1802) >> 14);
              }
              pb += stride;
            }
          }
          break;

        case BitCount.RGB24:
          fixed (Color24* ptr = colorMatrix.Data)
          {
            // Starts at the first pixel of the matrix's last row and copies Width*3 bytes per row
            // while moving up, so the buffer holds rows bottom-up.
            var pbyColor = (byte*)(ptr + (colorMatrix.Width*(colorMatrix.Height-1)));
            var pb = (byte*)(void*)data;
            var pe = pb + length;
            var step = colorMatrix.Width;
            while (pb != pe)
            {
              Native.Kernel32.CopyMemory(pb, pbyColor, step*3);
              pb += stride;
              pbyColor -= step*3;
            }
          }
          break;

        default:
          throw new NotImplementedException(string.Format(CultureInfo.InvariantCulture,
            "No implementation for BitCount = {0}.", _bitCount));
        }

        lock (_syncAvi)
        {
          // Writes one frame of length bytes at position, under the same lock that frame reads
          // use.
          error = (AVIErrorCode)AVIAPI.AVIStreamWrite(
            _streams[streamNum].Ptr,
            position,
            1,
            data,
            length,
            16,
            0,
            0);
        }

        if (error != AVIErrorCode.AVIERR_OK)
        {
          throw new AviException(error);
        }
      }
      finally
      {
        // The finally frees the unmanaged buffer whether packing or the write throws.
        if (data != IntPtr.Zero)
        {
          Marshal.FreeHGlobal(data);
        }
      }

      return position;
    }

    /// <summary>
    /// Copies the managed frame bytes into an unmanaged buffer for AVIStreamWrite and frees that
    /// buffer in the finally, even when the write fails.
    /// </summary>
    private void WriteFrame(IntPtr stream, int frameNum, byte[] data)
    {
      IntPtr imdata = IntPtr.Zero;
      try
      {
        imdata = Marshal.AllocHGlobal(data.Length);
        Marshal.Copy(data, 0, imdata, data.Length);
        AVIErrorCode error;

        lock (_syncAvi)
        {
          error = (AVIErrorCode)AVIAPI.AVIStreamWrite(
            stream,
            frameNum,
            1,
            imdata,
            data.Length,
            16,
            0,
            0);
        }

        if (error != AVIErrorCode.AVIERR_OK)
        {
          throw new AviException(error);
        }
      }
      finally
      {
        if (imdata != IntPtr.Zero)
        {
          Marshal.FreeHGlobal(imdata);
        }
      }
    }
    #endregion

    /// <summary>
    /// A null or empty source leaves dest untouched. Otherwise dest is zeroed and filled with at
    /// most dest.Length characters, so a 70-character name keeps its first 64.
    /// </summary>
    private static void Convert(string source, char[] dest)
    {
      if (string.IsNullOrEmpty(source))
      {
        return;
      }

      Array.Clear(dest, 0, dest.Length);

      string value = source.Length > dest.Length ? source.Substring(0, dest.Length) : source;
      int i = 0;
      foreach (char n in value)
      {
        dest[i] = n;
        i++;
      }
    }

    /// <summary>
    /// Stops at the first NUL, which drops the unused tail of the fixed 64-character header buffer.
    /// A buffer with no NUL is read in full.
    /// </summary>
    private static string Convert(char[] source)
    {
      System.Text.StringBuilder builder = new System.Text.StringBuilder();
      foreach (char ch in source)
      {
        if (ch == '\0')
        {
          break;
        }

        builder.Append(Char.ConvertFromUtf32(ch));
      }

      return builder.ToString();
    }
  }
}
