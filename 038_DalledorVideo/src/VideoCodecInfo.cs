/*
 * Keeps a process-wide list of video codecs identified by FourCC codes, together with a current
 * codec that serves elsewhere as the default. The static constructor seeds five known codecs and
 * makes the first, the uncompressed one, current. GetCodec looks up a code under a lock on the
 * list. It registers an unknown code on the fly, with a name built from the code's four bytes.
 * SetCurrentCodec and the codec chooser both go through GetCodec. ChooseCompressorSTD shows the
 * system compression dialog over a scratch AVI stream and maps the codec picked there back into
 * this list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;


using System.Windows.Forms;
using Dalledor.Video.AVI;
// ReSharper disable MemberCanBePrivate.Global

namespace Dalledor.Video
{
    /// <summary>
    /// Описание видео кодека
    /// </summary>
    public class VideoCodecInfo
    {	
        // Работа со статическим списком видео-кодеков

        #region Переменные
        /// <summary>
        /// Лог
        /// </summary>
        private static readonly ILog Log;

        /// <summary>
        /// Список всех кодеков
        /// </summary>
        private static readonly List<VideoCodecInfo> _codecs;
	    #endregion

        #region Свойства

        /// <summary>
        /// Текущий видео кодек
        /// </summary>
        public static VideoCodecInfo CurrentCodec { get; private set; }

        /// <summary>
        /// Все известные программе видео-кодеки
        /// </summary>
        public static IEnumerable<VideoCodecInfo> Codecs => _codecs;

        /// <summary>
        /// Несжатый видео поток
        /// </summary>
        public static VideoCodecInfo Uncompressed
	    {
	        get
	        {
	            lock (_codecs)
	            {
	                // Reads the list under its own lock, as every access to _codecs here does,
	                // because GetCodec may add entries from other threads.
	                return _codecs.Find(c => c.FourCC == 541215044u); // 'DIB '
	            }
	            
	        }
	    }

        /// <summary>
        /// XViD видеокодек от XVid.org
        /// </summary>
        public static VideoCodecInfo XVID
	    {
			get
			{
                lock (_codecs)
                {
                    return _codecs.Find(c => c.FourCC == 1684633208u); // 'xvid'
                }
                
			}
	    }

	    #endregion

	    #region Конструктор
		[CLSCompliant(false)]
		public VideoCodecInfo(uint fourcc, string name)
	    {
	        FourCC = fourcc;
	        Name = name;
	    }

	    #endregion

	    #region Методы

        /// <summary>
        /// Отображает кодек в строку
        /// </summary>
        /// <returns></returns>
	    public override string ToString()
	    {
	        return Name;
	    }

        /// <summary>
        /// Вызывает "стандартный" диалог выбора видеокодека
        /// </summary>
        /// <param name="hwnd">Дескриптор родительского окна</param>
        /// <returns>Выбранный кодек или null, если выбор не был осуществлен</returns>
        public static VideoCodecInfo ChooseCompressorSTD(IntPtr hwnd)
        {
            try
            {
                // The dialog needs a real stream to offer options for, so a scratch file named
                // tmp.avi is created in the application's base directory.
                string tmpFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tmp.avi");
                
                AVIAPI.AVIFileInit();
                IntPtr ppfile;
                AVIAPI.AVIFileOpen(out ppfile, tmpFile,
                                                                             AVIFileMode.OF_WRITE | AVIFileMode.OF_CREATE,
                                                                             IntPtr.Zero);

                // These settings only give the dialog a video stream to describe; the frame
                // rectangle's right and bottom stay at zero.
                AVIAPI.AVISTREAMINFO psi = new AVIAPI.AVISTREAMINFO
                                           {
                                               fccType = FssType.streamtypeVIDEO,
                                               fccHandler = AVIAPI.mmioStringToFOURCC("CVID", 0),
                                               dwScale = 1,
                                               dwRate = 25, // 25fps
                                               dwQuality = -1,
                                               dwSampleSize = 0,
                                               rcFrame =
                                               {
                                                   top = 0,
                                                   left = 0
                                               },
                                               dwEditCount = 0,
                                               dwFormatChangeCount = 0,
                                               szName = new char[64]
                                           };

                IntPtr pavi;
                AVIAPI.AVIFileCreateStream(ppfile, out pavi, ref psi);

                AVIAPI.AVICOMPRESSOPTIONS_CLASS opts = new AVIAPI.AVICOMPRESSOPTIONS_CLASS
                { fccType = 1935960438u, lpParms = IntPtr.Zero, lpFormat = IntPtr.Zero };
                // Shows the compression options dialog for this one stream, with hwnd as owner,
                // and the choice is written into opts.
                AVIAPI.AVISaveOptions(hwnd, 3u, 1, ref pavi, ref opts);
                // Frees the option data the dialog filled in, but fccHandler is still read from
                // opts afterwards. GetCodec maps that handler, and a handler of zero yields null.
                AVIAPI.AVISaveOptionsFree(1, ref opts);

                // Здесь у нас инициализировался класс opts
                VideoCodecInfo codec = GetCodec(opts.fccHandler);
                AVIAPI.AVIStreamRelease(pavi);
                AVIAPI.AVIFileRelease(ppfile);
                AVIAPI.AVIFileExit();
                return codec;
            }
            catch (Exception e)
            {
                Log.Error("KernelMISCSetup.ChooseCompressorSTD", e);
            }
            // Any exception is logged and reported as null, the same result as when no codec is
            // chosen.
            return null;
        }

	    #region Лаяут
	    static VideoCodecInfo()
	    {
	        Log = LogManager.GetCurrentClassLog();
            _codecs = new List<VideoCodecInfo>();
	        lock (_codecs)
	        {
                _codecs.Add(new VideoCodecInfo(541215044u, "Без сжатия"));         // 'DIB '
                _codecs.Add(new VideoCodecInfo(1684633208u, "XVID"));              // 'xvid'
                _codecs.Add(new VideoCodecInfo(1701605997u, "Microsoft RLE"));     // 'mrle'
                _codecs.Add(new VideoCodecInfo(1668707181u, "Microsoft Video 1")); // 'msvc'
                _codecs.Add(new VideoCodecInfo(2021026148u, "DIVX_"));             // 'divx'
	        }
	        // The first seeded entry, the uncompressed codec, stays the default until
	        // SetCurrentCodec changes it.
	        CurrentCodec = _codecs[0];
	    }

	    #endregion

	    #region Работа с кодеками

        /// <summary>
        /// Устанавливает текущий видеокодек
        /// </summary>
        [CLSCompliant(false)]
		public static bool SetCurrentCodec(uint fourcc)
	    {
	        // GetCodec registers an unknown non-zero code, which then becomes current. So this
	        // method returns false only for zero, or when AddCodec returns null.
	        VideoCodecInfo info = GetCodec(fourcc);
	        if (info == null)
	        {
	            return false;
	        }
	        CurrentCodec = info;
	        return true;
        }

        /// <summary>
        /// Конвертирует один из стандартных кодков (числовой 4-байтный идентификатор) в AVI кодек
        /// </summary>
        [CLSCompliant(false)]
        public static string FourCCToString(uint fourcc)
        {
            try
            {
                byte[] chArray = new byte[4];
                // The least significant byte comes first. For example, 0x64636261 gives the bytes
                // 0x61, 0x62, 0x63, 0x64, which ASCII decodes as "abcd"; bytes above 0x7F decode
                // as '?'.
                chArray[0] = (byte)(fourcc & 0xff);
                fourcc = fourcc >> 8;
                chArray[1] = (byte)(fourcc & 0xff);
                fourcc = fourcc >> 8;
                chArray[2] = (byte)(fourcc & 0xff);
                fourcc = fourcc >> 8;
                chArray[3] = (byte)(fourcc & 0xff);
                return Encoding.ASCII.GetString(chArray);
            }
            catch (Exception e)
            {
                Log.Error("VideoCodecInfo.FourCCToString", e);
                return string.Empty;
            }
        }



        /// <summary>
        /// Получить кодек по его fourcc
        /// </summary>
        [CLSCompliant(false)]
        public static VideoCodecInfo GetCodec(uint fourcc)
        {
			// Zero counts as no codec and is never registered.
			if (fourcc == 0)
				return null;
            VideoCodecInfo codecInfo = null;

            lock (_codecs)
            {
                codecInfo = _codecs.Find(c => c.FourCC == fourcc);
            }
			// The lock is released between this lookup and AddCodec, which is why AddCodec
			// searches the list again.
			if (codecInfo != null)
			{
				return codecInfo;
			}
            
            // Если мы забрались сюда, то такого кодека у нас нет
            return AddCodec(fourcc);
        }

        /// <summary>
        /// Добавить новый кодек, про который ничего не указывают
        /// </summary>
        private static VideoCodecInfo AddCodec(uint fourcc)
        {
            lock (_codecs)
            {
                try
                {
                    // Checked again under the lock. If another thread registered the code in the
                    // meantime, the method falls through and returns null instead of that entry.
                    if (_codecs.Find(c => c.FourCC == fourcc) == null)
                    {
                        // The display name is the raw four-character text of the code, so a code
                        // for "abcd" is listed as abcd.
                        string name = FourCCToString(fourcc);
                        VideoCodecInfo info = new VideoCodecInfo(fourcc, name);
                        _codecs.Add(info);
                        return info;
                    }
                }
                catch (Exception e)
                {
                    Log.Error("VideoCodecInfo.AddCodec", e);
                }
            }
            return null;
        }


	    #endregion

        /// <summary>
        /// Отображаемое имя кодека
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Идентификатор кодека
        /// </summary>
        [CLSCompliant(false)]
        public uint FourCC { get; private set; }

	    #endregion

    }


}
