using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Runtime.InteropServices;
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;
using Dalledor.Video.AVI;
// ReSharper disable MemberCanBePrivate.Global

namespace Dalledor.Video
{
	/// <summary>
	/// Video stream inside an AVI file opened elsewhere. Width, height, bit depth and frame size
	/// are fixed by the first frame passed to the constructor, and every later frame is written
	/// with that layout.
	/// </summary>
	internal class VideoStream : AviStream
	{
		private uint _frameSize;
		#region Свойства
		/// <summary>
		/// The frame size
		/// </summary>
		public uint FrameSize => _frameSize;

		/// <summary>
		/// The framerate
		/// </summary>
		protected double _frameRate;
		public double FrameRate => _frameRate;

		private int _width;
		public int Width => _width;

		private int _height;
		public int Height => _height;

		private ushort _countBitsPerPixel;
		public ushort CountBitsPerPixel => _countBitsPerPixel;

		protected int _countFrames;
		public int CountFrames => _countFrames;

		protected int _firstFrame;
		public int FirstFrame => _firstFrame;

		private AVIAPI.AVICOMPRESSOPTIONS _compressOptions;
		public AVIAPI.AVICOMPRESSOPTIONS CompressOptions => _compressOptions;

		public AVIAPI.AVISTREAMINFO StreamInfo => GetStreamInfo(_aviStream);

		#endregion

		#region Конструктор

		/// <param name="codec">Видеокодек, который будет использоваться для кодирования</param>
		public VideoStream(IntPtr aviFile, bool writeCompressed, double frameRate, Bitmap firstFrame, VideoCodecInfo codec)
		{
			// Order matters: Initialize fills the size and bit-depth fields that CreateStream puts
			// into the stream header and format, and AddFrame needs the stream that CreateStream
			// opens.
			Initialize(aviFile, writeCompressed, frameRate, firstFrame);
			//create stream using AVIFileCreateStream to AVI file
			CreateStream(codec);
			//add first frame
			AddFrame(firstFrame);
		}
		#endregion

		#region Вспомогательные методы
		/// <summary>
		/// Initialize instance variables
		/// </summary>
		private void Initialize(IntPtr aviFile, bool writeCompressed, double frameRate, Bitmap firstFrameBitmap)
		{
			_aviFile = aviFile;
			_writeCompressed = writeCompressed;
			_frameRate = frameRate;
			_firstFrame = 0;

			BitmapData bd = firstFrameBitmap.LockBits(new Rectangle(0, 0, firstFrameBitmap.Width, firstFrameBitmap.Height), ImageLockMode.ReadOnly, firstFrameBitmap.PixelFormat);
			// Stride times height, so row padding is counted; e.g. 640x480 at 32 bpp gives a
			// stride of 2560 and 1 228 800 bytes. Convert.ToUInt32 throws OverflowException if the
			// product is negative.
			_frameSize = Convert.ToUInt32(bd.Stride * bd.Height);
			_width = firstFrameBitmap.Width; 
			_height = firstFrameBitmap.Height;
			_countBitsPerPixel = ConvertPixelFormatToBitCount(firstFrameBitmap.PixelFormat);

			firstFrameBitmap.UnlockBits(bd);
		}//Initialize

		/// <summary>
		/// Converts from PixelFormat to number of bits
		/// </summary>
		private ushort ConvertPixelFormatToBitCount(PixelFormat format)
		{
			// Relies on the enum member name. Names not starting with "Format" throw
			// ArgumentException, and names shorter than six characters make Substring throw
			// ArgumentOutOfRangeException.
			string formatStr = format.ToString();
			if (formatStr.Substring(0, 6) != "Format") // "Format"
			{
				throw new ArgumentException("Unknown pixel format: " + formatStr, nameof(format));
			}
			formatStr = formatStr.Substring(6, 2); // "24..." or "48..." or "32..."

			ushort countBitsPerPixel = 0;
            // "Format32bppArgb" gives "32", so both digits are used; "Format8bppIndexed" gives
            // "8b", so only the first character is parsed, giving 8.
            if (char.IsNumber(formatStr[1])) 
            {
				countBitsPerPixel = ushort.Parse(formatStr);
			}
            else
            {
				countBitsPerPixel = ushort.Parse(formatStr[0].ToString()); // 4, 8, 1, 3    
			}

			return countBitsPerPixel;
		} // ConvertPixelFormatToBitCount

		/// <summary>
		/// Get information about an open stream 
		/// </summary>
		private AVIAPI.AVISTREAMINFO GetStreamInfo(IntPtr aviStream)
		{
			// Any failure throws AviException, so reading the StreamInfo property can throw.
			AVIAPI.AVISTREAMINFO strhdr = new AVIAPI.AVISTREAMINFO();
			AVIErrorCode result = AVIAPI.AVIStreamInfo(StreamPointer, ref strhdr, Marshal.SizeOf(strhdr));
			if (result != AVIErrorCode.AVIERR_OK)
			{
				throw new AviException(string.Format(CultureInfo.InvariantCulture, "AVIAPI.AVIStreamInfo failed: {0}", result));
			}
			return strhdr;
		} // GetStreamInfo
        
		/// <summary>
		/// Multiplies the rate and the scale by 10 together until the rate is whole, keeping
		/// rate/scale equal to the requested fps: 29.97 becomes rate 2997 with scale 100, and 25
		/// stays 25 with scale 1.
		/// </summary>
		private void GetRateAndScale(ref double frameRate, ref int scale)
		{
			scale = 1;
            while (frameRate != (long)frameRate)
			{
				frameRate *= 10;
				scale *= 10;
			}
		} // GetRateAndScale

		/// <summary>
		/// Creating a stream using AVIFileCreateStream
		/// </summary>
		private void CreateStreamWithoutFormat()
		{
			int scale = 1;
			double rate = _frameRate;
			GetRateAndScale(ref rate, ref scale);
			// dwRate/dwScale gives the frame rate. The suggested buffer is one uncompressed frame,
			// and rcFrame comes from the first frame. The compressed path picks its codec
			// separately in CreateCompressedStream.
			AVIAPI.AVISTREAMINFO psi = new AVIAPI.AVISTREAMINFO
			                           {
			                           	fccType = FssType.streamtypeVIDEO,
			                           	fccHandler = AVIAPI.mmioStringToFOURCC("CVID", 0),
			                           	dwFlags = 0,
			                           	dwCaps = 0,
			                           	wPriority = 0,
			                           	wLanguage = 0,
			                           	dwScale = Convert.ToUInt32(scale),
			                           	dwRate = Convert.ToUInt32(rate),
			                           	dwStart = 0,
			                           	dwLength = 0,
			                           	dwInitialFrames = 0,
			                           	dwSuggestedBufferSize = Convert.ToUInt32(FrameSize),
			                           	dwQuality = -1,
			                           	dwSampleSize = 0,
			                           	rcFrame =
			                           	{
			                           		top = 0,
			                           		left = 0,
			                           		bottom = (uint) _height,
			                           		right = (uint) _width
			                           	},
			                           	dwEditCount = 0,
			                           	dwFormatChangeCount = 0,
			                           	szName = new char[64]
			                           };



			// _aviStream receives the raw stream; in compressed mode the compressed stream is
			// built on top of it.
			AVIErrorCode result = AVIAPI.AVIFileCreateStream(_aviFile, out _aviStream, ref psi);
			if (result != AVIErrorCode.AVIERR_OK)
				throw new AviException(string.Format(CultureInfo.InvariantCulture, "AVIAPI.AVIFileCreateStream failed: {0}", result));
		} // CreateStreamWithoutFormat

		/// <summary>
		/// Create AVI stream
		/// </summary>
		private void CreateStream(VideoCodecInfo codec)
		{
			// create stream using AVIFileCreateStream to AVI file
			CreateStreamWithoutFormat();

			// Uncompressed frames go to the raw stream, so the DIB format is set on it directly.
			// In compressed mode the format is set on the compressed stream instead.
			if (!_writeCompressed)
			{
				// call method which prepare AVI stream for uncompressed form of a DIB
				SetFormat(_aviStream);
				return;
			}
			// call method which create a compressed stream 
			// which will be used for writing compressed form of a DIB
			CreateCompressedStream(codec);
		} // CreateStream

		/// <summary>
		/// Create compressed AVI stream
		/// </summary>
		/// <param name="codec">Видеокодек, который будет использоваться для кодирования</param>
		private void CreateCompressedStream(VideoCodecInfo codec)
		{
			// A null codec falls back to VideoCodecInfo.CurrentCodec, which the static constructor
			// sets to the first list entry.
			AVIAPI.AVICOMPRESSOPTIONS_CLASS psco = new AVIAPI.AVICOMPRESSOPTIONS_CLASS
			{
				fccType = 1935960438u, // 'vids'
				lpParms = IntPtr.Zero,
				lpFormat = IntPtr.Zero,
				fccHandler = codec == null ? VideoCodecInfo.CurrentCodec.FourCC : codec.FourCC
			};

			// The struct copy is kept and exposed through CompressOptions.
			_compressOptions = psco.ToStruct();
			// call AVIAPI.AVIMakeCompressedStream to make compressed AVI stream
			int result = AVIAPI.AVIMakeCompressedStream(out _compressedStream, _aviStream, ref _compressOptions, 0);
			if (result != 0)
			{
				throw new AviException(string.Format(CultureInfo.InvariantCulture, "AVIAPI.AVIMakeCompressedStream failed: {0}", result));
			}

			// finally call method which prepare AVI stream for compressed form of a DIB
			SetFormat(_compressedStream);
		} // CreateCompressedStream

		/// <summary>
		/// Add frame to AVI file
		/// </summary>
		/// <param name="bmp">Bitmap object</param>
		public void AddFrame(Bitmap bmp)
		{
            try
            {
                // Null or zero-sized bitmaps are skipped and do not advance the frame count. The
                // bitmap below is flipped vertically in place (Rotate180FlipX is a vertical flip),
                // so the caller's object stays flipped after the call.
                if (null == bmp || 0 == bmp.Width || 0 == bmp.Height) { return; }
                //rotate DIB with lower left corner origin for writing properly
                bmp.RotateFlip(RotateFlipType.Rotate180FlipX);

                // lock bitmap bits and get pointer to them
                BitmapData bd = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height),
                                             ImageLockMode.ReadOnly, bmp.PixelFormat);
                // AVIAPI.AVIStreamWrite to write frame from pointer
                uint result = AVIAPI.AVIStreamWrite(_writeCompressed ? _compressedStream : StreamPointer, _countFrames, 1,
                                            bd.Scan0, bd.Stride * bd.Height, 0, 0, 0);
                bmp.UnlockBits(bd);

                // This exception is caught below and only logged, so the frame count does not
                // advance and the caller sees no error.
                if (result != 0)
                {
                    throw new AviException(string.Format(CultureInfo.InvariantCulture, "AVIAPI.AVIStreamWrite failed: {0}", result));
                }

                // count frames
                _countFrames++;
            }
            catch (Exception e)
            {
                // Every exception in this method is logged and swallowed.
                Log.Error("VideoStream.AddFrame", e);
            }
		} // AddFrame
		#endregion

		#region 16.09.05
		/// <summary>
		/// Set stream format for avi stream. 
		/// Writes the data that describes the format of new stream itself.
		/// For a video stream, this is a structure of type BITMAPINFOHEADER
		/// Call can be made before any data is written to the stream
		/// </summary>
		/// <param name="aviStream">new avi stream</param>
		private void SetFormat(IntPtr aviStream)
		{
			// A positive biHeight marks a bottom-up DIB, which is why AddFrame flips each bitmap
			// before writing. biSizeImage includes the stride padding.
			AVIAPI.BITMAPINFOHEADER bih = new AVIAPI.BITMAPINFOHEADER();
			bih.biSize = (uint)Marshal.SizeOf(bih);
			bih.biWidth = _width;
			bih.biHeight = _height;
			bih.biPlanes = 1;
			bih.biBitCount = _countBitsPerPixel;
			bih.biSizeImage = _frameSize;
			
			// Has to run before any frame is written; the constructor writes the first frame only
			// after CreateStream has returned.
			AVIErrorCode result = AVIAPI.AVIStreamSetFormat(aviStream, 0, ref bih, Convert.ToInt32(bih.biSize));
			if (result != AVIErrorCode.AVIERR_OK)
				throw new AviException(string.Format(CultureInfo.InvariantCulture, "AVIAPI.AVIStreamSetFormat failed: {0}", result)); 
		} // SetFormat
        #endregion

		private static readonly ILog Log = LogManager.GetCurrentClassLog();

	} // VideoStream
}
