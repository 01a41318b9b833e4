/*
 * Frames added to a created file are converted to packed RGB24 byte arrays and kept in memory, and
 * the whole strip is composed and written as a .bmp only when the file is closed. An opened file
 * is loaded as one bitmap instead, and each read locks only that frame's slice of columns and
 * converts it into the caller's matrix. Count and the close step both depend on whether the file
 * was created or opened.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Dalledor.Imaging;
using ColorMatrix = Dalledor.Imaging.ColorMatrix;

namespace Dalledor.Video.Container
{
  /// <summary>
  /// A container video file: the frames lie side by side in one 24-bit bitmap (.bmp), each frame
  /// <c>frameWidth</c> pixels wide, so the number of frames is the bitmap's width over the frame
  /// width. Frames written are kept until the file is closed, and then saved as one bitmap.
  /// </summary>
  [Serializable]
  public sealed class ContVideoFile : VideoFile
  {
    private readonly int _frameWidth;

    /// <summary>
    /// One packed buffer per added frame, in the order added; buffer k becomes columns k * width
    /// onward.
    /// </summary>
    private readonly List<byte[]> _frames = new List<byte[]>();

    /// <summary>
    /// The GDI bitmap is not serialized, so it is null after deserialization, and Count then loads
    /// the file only to measure it.
    /// </summary>
    [NonSerialized]
    private Bitmap _bitmap;

    public ContVideoFile(string path, int frameWidth)
      : base(path)
    {
      _frameWidth = frameWidth;
    }

    public override int Count
    {
      get
      {
        // A created file has nothing on disk yet, so its count is the number of buffered frames.
        if (_state == VideoFileState.Created)
          return _frames.Count;
        // Integer division drops a partial trailing frame: a bitmap 650 wide with frame width 64
        // gives 10.
        if (_bitmap != null)
          return _bitmap.Width / _frameWidth;
        using (var bitmap = new Bitmap(FullName))
          return bitmap.Width / _frameWidth;
      }
    }

    public override Type PreferredMatrixType
    {
      get { return typeof(ColorMatrix); }
    }

    public override IImageMatrix CreatePreferredMatrix()
    {
      return new ColorMatrix();
    }

    protected override void DoCreate(int width, int height, BitCount bitCount)
    {
      // Only the fixed frame width is accepted. Height and bit count are taken as given.
      if (width != _frameWidth)
        throw new ArgumentException("The frame width of the file is " + _frameWidth + ".", nameof(width));

      _width = width;
      _height = height;
      _bitCount = bitCount;
      _frames.Clear();
    }

    protected override void DoOpen()
    {
      _bitmap = new Bitmap(FullName);
      _width = _frameWidth;
      _height = _bitmap.Height;
      // Pixels are always read as 24-bit, whatever the bitmap holds.
      _bitCount = BitCount.RGB24;
    }

    protected override void DoClose()
    {
      // Closing a created file that received no frames writes nothing.
      if (_state == VideoFileState.Created && _frames.Count > 0)
        Save();

      _bitmap?.Dispose();
      _bitmap = null;
      _frames.Clear();
      _width = 0;
      _height = 0;
    }

    protected override void DoGetFrame(IImageMatrix matrix, int position)
    {
      // Frame n starts at x = n * frameWidth, so position 3 with width 64 locks columns 192 to
      // 255.
      var data = _bitmap.LockBits(new System.Drawing.Rectangle(position * _frameWidth, 0, _frameWidth, _height),
        ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
      try
      {
        ColorSpaceConverter.GetConverter<IFromPackedColorConverter>(ImageDataFormat.RGB24, matrix.DataFormat)
          .ConvertToMatrix(data.Scan0, data.Stride, _frameWidth, _height, matrix);
      }
      finally
      {
        _bitmap.UnlockBits(data);
      }
    }

    protected override void DoAddFrame(IImageMatrix matrix)
    {
      // Rows are packed at 3 * width bytes with no padding, so 64 × 48 takes 9216 bytes.
      var frame = new byte[3 * _width * _height];
      ColorSpaceConverter.GetConverter<IToPackedColorConverter>(matrix.DataFormat, ImageDataFormat.RGB24)
        .ConvertFromMatrix(matrix, frame, 3 * _width);
      _frames.Add(frame);
    }

    private void Save()
    {
      using (var bitmap = new Bitmap(_frames.Count * _width, _height, PixelFormat.Format24bppRgb))
      {
        var data = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, bitmap.Width, _height),
          ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
        try
        {
          // Row y of frame k lands at byte k * 3 * width within bitmap row y, and data.Stride is
          // used because bitmap rows may be padded. For width 64, frame 2, row 5, that is 5 *
          // stride + 384.
          for (int k = 0; k < _frames.Count; k++)
            for (int y = 0; y < _height; y++)
              Marshal.Copy(_frames[k], y * 3 * _width,
                data.Scan0 + y * data.Stride + k * 3 * _width, 3 * _width);
        }
        finally
        {
          bitmap.UnlockBits(data);
        }
        // Saving comes after UnlockBits, so the copied pixels are already in the bitmap.
        bitmap.Save(FullName, ImageFormat.Bmp);
      }
    }
  }
}
