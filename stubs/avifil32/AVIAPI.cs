// Stand-in for Windows' Video for Windows API (avifil32.dll), which does not exist on this machine.
// It keeps the called functions' names, structures and error codes, and does the called work for
// real in managed code: it writes and reads RIFF AVI files with uncompressed ("DIB ") video streams,
// the formats (RGB24, Y8 with its grey palette) that the callers produce. Handles are opaque numbers
// into a table of managed objects. There are no codecs here: asking for a compressed stream is
// refused with AVIERR_NOCOMPRESSOR and the codec dialog is never shown (it reports "cancelled").
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Dalledor.Video.AVI
{
    /// <summary>Result codes of the AVIFile functions (the HRESULT values of vfw.h).</summary>
    public enum AVIErrorCode : uint
    {
        AVIERR_OK = 0,
        AVIERR_UNSUPPORTED = 0x80044065,
        AVIERR_BADFORMAT = 0x80044066,
        AVIERR_MEMORY = 0x80044067,
        AVIERR_INTERNAL = 0x80044068,
        AVIERR_BADFLAGS = 0x80044069,
        AVIERR_BADPARAM = 0x8004406A,
        AVIERR_BADSIZE = 0x8004406B,
        AVIERR_BADHANDLE = 0x8004406C,
        AVIERR_FILEREAD = 0x8004406D,
        AVIERR_FILEWRITE = 0x8004406E,
        AVIERR_FILEOPEN = 0x8004406F,
        AVIERR_COMPRESSOR = 0x80044070,
        AVIERR_NOCOMPRESSOR = 0x80044071,
        AVIERR_READONLY = 0x80044072,
        AVIERR_NODATA = 0x80044073,
        AVIERR_BUFFERTOOSMALL = 0x80044074,
        AVIERR_CANTCOMPRESS = 0x80044075,
        AVIERR_USERABORT = 0x800440C6,
        AVIERR_ERROR = 0x800440C7,
        AVIERR_UNKNOWN = 0xFFFFFFFF
    }

    /// <summary>Open modes of AVIFileOpen (the OF_ flags of OpenFile).</summary>
    [Flags]
    public enum AVIFileMode : uint
    {
        OF_READ = 0x0000,
        OF_WRITE = 0x0001,
        OF_READWRITE = 0x0002,
        OF_SHARE_DENY_WRITE = 0x0020,
        OF_CREATE = 0x1000
    }

    /// <summary>Stream type codes (FOURCC 'vids', 'auds').</summary>
    public static class FssType
    {
        public static readonly uint streamtypeVIDEO = FourCC.FromText("vids");
        public static readonly uint streamtypeAUDIO = FourCC.FromText("auds");
    }

    public static class AVIAPI
    {
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct RECT
        {
            public uint left;
            public uint top;
            public uint right;
            public uint bottom;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct BITMAPINFOHEADER
        {
            public uint biSize;
            public int biWidth;
            public int biHeight;
            public ushort biPlanes;
            public ushort biBitCount;
            public uint biCompression;
            public uint biSizeImage;
            public int biXPelsPerMeter;
            public int biYPelsPerMeter;
            public uint biClrUsed;
            public uint biClrImportant;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
        public struct AVISTREAMINFO
        {
            public uint fccType;
            public uint fccHandler;
            public uint dwFlags;
            public uint dwCaps;
            public ushort wPriority;
            public ushort wLanguage;
            public uint dwScale;
            public uint dwRate;
            public uint dwStart;
            public uint dwLength;
            public uint dwInitialFrames;
            public uint dwSuggestedBufferSize;
            public int dwQuality;
            public uint dwSampleSize;
            public RECT rcFrame;
            public uint dwEditCount;
            public uint dwFormatChangeCount;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public char[] szName;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
        public struct AVIFILEINFO
        {
            public uint dwMaxBytesPerSecond;
            public uint dwFlags;
            public uint dwCaps;
            public uint dwStreams;
            public uint dwSuggestedBufferSize;
            public uint dwWidth;
            public uint dwHeight;
            public uint dwScale;
            public uint dwRate;
            public uint dwLength;
            public uint dwEditCount;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public char[] szFileType;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct AVICOMPRESSOPTIONS
        {
            public uint fccType;
            public uint fccHandler;
            public uint dwKeyFrameEvery;
            public uint dwQuality;
            public uint dwBytesPerSecond;
            public uint dwFlags;
            public IntPtr lpFormat;
            public uint cbFormat;
            public IntPtr lpParms;
            public uint cbParms;
            public uint dwInterleaveEvery;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class AVICOMPRESSOPTIONS_CLASS
        {
            public uint fccType;
            public uint fccHandler;
            public uint dwKeyFrameEvery;
            public uint dwQuality;
            public uint dwBytesPerSecond;
            public uint dwFlags;
            public IntPtr lpFormat;
            public uint cbFormat;
            public IntPtr lpParms;
            public uint cbParms;
            public uint dwInterleaveEvery;

            public AVICOMPRESSOPTIONS ToStruct()
            {
                return new AVICOMPRESSOPTIONS
                {
                    fccType = fccType, fccHandler = fccHandler, dwKeyFrameEvery = dwKeyFrameEvery,
                    dwQuality = dwQuality, dwBytesPerSecond = dwBytesPerSecond, dwFlags = dwFlags,
                    lpFormat = lpFormat, cbFormat = cbFormat, lpParms = lpParms, cbParms = cbParms,
                    dwInterleaveEvery = dwInterleaveEvery
                };
            }
        }

        #region Handle table

        private sealed class AviFileObject
        {
            public string Path;
            public bool Writable;
            public readonly List<AviStreamObject> Streams = new List<AviStreamObject>();
        }

        private sealed class AviStreamObject
        {
            public AviFileObject File;
            public AVISTREAMINFO Info;
            public byte[] Format = new byte[0];
            public readonly List<byte[]> Frames = new List<byte[]>();
        }

        private sealed class GetFrameObject
        {
            public AviStreamObject Stream;
            public IntPtr Buffer;
        }

        private static readonly object Sync = new object();
        private static readonly Dictionary<long, object> Handles = new Dictionary<long, object>();
        private static long _nextHandle = 0x10000;

        private static IntPtr AddHandle(object value)
        {
            lock (Sync)
            {
                _nextHandle += 16;
                Handles.Add(_nextHandle, value);
                return new IntPtr(_nextHandle);
            }
        }

        private static T GetHandle<T>(IntPtr handle) where T : class
        {
            lock (Sync)
            {
                return Handles.TryGetValue(handle.ToInt64(), out var value) ? value as T : null;
            }
        }

        private static bool RemoveHandle(IntPtr handle)
        {
            lock (Sync)
            {
                return Handles.Remove(handle.ToInt64());
            }
        }

        #endregion

        /// <summary>
        /// Does nothing in this stub. In avifil32 it initialises the AVIFile library and must be
        /// paired with AVIFileExit; the functions here work without either call.
        /// </summary>
        public static void AVIFileInit()
        {
        }

        public static void AVIFileExit()
        {
        }

        public static uint mmioStringToFOURCC(string sz, int uFlags)
        {
            var text = (sz ?? string.Empty).PadRight(4).Substring(0, 4);
            // MMIO_TOUPPER
            if ((uFlags & 0x0010) != 0)
                text = text.ToUpperInvariant();
            return FourCC.FromText(text);
        }

        /// <summary>
        /// pclsidHandler is ignored: the stub always reads and writes RIFF AVI itself, whereas
        /// avifil32 picks the file handler from it, or from the file's extension when it is null.
        /// </summary>
        public static AVIErrorCode AVIFileOpen(out IntPtr ppfile, string szFile, AVIFileMode uMode, IntPtr pclsidHandler)
        {
            ppfile = IntPtr.Zero;
            var file = new AviFileObject { Path = szFile };
            try
            {
                if ((uMode & AVIFileMode.OF_CREATE) != 0)
                {
                    // OF_CREATE makes the file at once, or cuts an existing one to zero length.
                    File.WriteAllBytes(szFile, new byte[0]);
                    file.Writable = true;
                }
                else
                {
                    if (!File.Exists(szFile))
                        return AVIErrorCode.AVIERR_FILEOPEN;
                    if (!AviRiff.Read(File.ReadAllBytes(szFile), file))
                        return AVIErrorCode.AVIERR_BADFORMAT;
                    file.Writable = (uMode & (AVIFileMode.OF_WRITE | AVIFileMode.OF_READWRITE)) != 0;
                }
            }
            catch (IOException)
            {
                return AVIErrorCode.AVIERR_FILEOPEN;
            }
            catch (UnauthorizedAccessException)
            {
                return AVIErrorCode.AVIERR_FILEOPEN;
            }

            ppfile = AddHandle(file);
            return AVIErrorCode.AVIERR_OK;
        }

        /// <summary>
        /// dwMaxBytesPerSecond, dwFlags, dwCaps and dwEditCount stay 0 here, and lSize is ignored.
        /// avifil32 fills the flags and data rate from the file's header and copies at most lSize
        /// bytes.
        /// </summary>
        public static AVIErrorCode AVIFileInfo(IntPtr pfile, ref AVIFILEINFO pfi, int lSize)
        {
            var file = GetHandle<AviFileObject>(pfile);
            if (file == null)
                return AVIErrorCode.AVIERR_BADHANDLE;

            var info = new AVIFILEINFO { szFileType = new char[64], dwStreams = (uint)file.Streams.Count };
            foreach (var s in file.Streams)
            {
                info.dwLength = System.Math.Max(info.dwLength, (uint)s.Frames.Count);
                info.dwSuggestedBufferSize = System.Math.Max(info.dwSuggestedBufferSize, MaxFrameSize(s));
                if (s.Info.fccType == FssType.streamtypeVIDEO && info.dwWidth == 0)
                {
                    var bih = FormatHeader(s);
                    info.dwWidth = (uint)System.Math.Abs(bih.biWidth);
                    info.dwHeight = (uint)System.Math.Abs(bih.biHeight);
                    info.dwScale = s.Info.dwScale;
                    info.dwRate = s.Info.dwRate;
                }
            }
            "AVI".CopyTo(0, info.szFileType, 0, 3);
            pfi = info;
            return AVIErrorCode.AVIERR_OK;
        }

        public static AVIErrorCode AVIFileCreateStream(IntPtr pfile, out IntPtr ppavi, ref AVISTREAMINFO ptr_streaminfo)
        {
            ppavi = IntPtr.Zero;
            var file = GetHandle<AviFileObject>(pfile);
            if (file == null)
                return AVIErrorCode.AVIERR_BADHANDLE;
            if (!file.Writable)
                return AVIErrorCode.AVIERR_READONLY;

            var info = ptr_streaminfo;
            info.szName = (char[])(info.szName ?? new char[64]).Clone();
            info.dwLength = 0;
            var stream = new AviStreamObject { File = file, Info = info };
            file.Streams.Add(stream);
            ppavi = AddHandle(stream);
            return AVIErrorCode.AVIERR_OK;
        }

        public static AVIErrorCode AVIFileGetStream(IntPtr pfile, out IntPtr ppaviStream, uint fccType, int lParam)
        {
            ppaviStream = IntPtr.Zero;
            var file = GetHandle<AviFileObject>(pfile);
            if (file == null)
                return AVIErrorCode.AVIERR_BADHANDLE;

            // lParam counts the streams of the asked type (all streams when fccType is 0).
            var n = 0;
            foreach (var s in file.Streams)
            {
                if (fccType != 0 && s.Info.fccType != fccType)
                    continue;
                if (n++ == lParam)
                {
                    ppaviStream = AddHandle(s);
                    return AVIErrorCode.AVIERR_OK;
                }
            }
            return AVIErrorCode.AVIERR_NODATA;
        }

        /// <summary>
        /// Always returns 0 and drops the handle at once, while avifil32 returns the remaining
        /// reference count and closes the file only when that count reaches zero. A writable file
        /// gets all its content written only here, so nothing written through its streams reaches
        /// disk before this call.
        /// </summary>
        public static int AVIFileRelease(IntPtr pfile)
        {
            var file = GetHandle<AviFileObject>(pfile);
            if (file == null)
                return 0;
            RemoveHandle(pfile);
            if (file.Writable)
                File.WriteAllBytes(file.Path, AviRiff.Write(file));
            return 0;
        }

        /// <summary>
        /// Forgets only the handle and returns 0, with no reference count as in avifil32. The
        /// stream's frames stay with its file until AVIFileRelease writes them.
        /// </summary>
        public static int AVIStreamRelease(IntPtr aviStream)
        {
            RemoveHandle(aviStream);
            return 0;
        }

        public static AVIErrorCode AVIStreamInfo(IntPtr pAVIStream, ref AVISTREAMINFO psi, int lSize)
        {
            var s = GetHandle<AviStreamObject>(pAVIStream);
            if (s == null)
                return AVIErrorCode.AVIERR_BADHANDLE;
            var info = s.Info;
            info.szName = (char[])(info.szName ?? new char[64]).Clone();
            info.dwLength = (uint)s.Frames.Count;
            info.dwSuggestedBufferSize = MaxFrameSize(s);
            psi = info;
            return AVIErrorCode.AVIERR_OK;
        }

        public static AVIErrorCode AVIStreamSetFormat(IntPtr aviStream, int lPos, IntPtr lpFormat, int cbFormat)
        {
            var s = GetHandle<AviStreamObject>(aviStream);
            if (s == null)
                return AVIErrorCode.AVIERR_BADHANDLE;
            if (lpFormat == IntPtr.Zero || cbFormat < 0)
                return AVIErrorCode.AVIERR_BADPARAM;
            var format = new byte[cbFormat];
            Marshal.Copy(lpFormat, format, 0, cbFormat);
            s.Format = format;
            return AVIErrorCode.AVIERR_OK;
        }

        public static AVIErrorCode AVIStreamSetFormat(IntPtr aviStream, int lPos, ref BITMAPINFOHEADER lpFormat, int cbFormat)
        {
            var size = Marshal.SizeOf(typeof(BITMAPINFOHEADER));
            var ptr = Marshal.AllocHGlobal(System.Math.Max(size, cbFormat));
            try
            {
                Marshal.StructureToPtr(lpFormat, ptr, false);
                return AVIStreamSetFormat(aviStream, lPos, ptr, System.Math.Min(size, cbFormat));
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
        }

        /// <summary>
        /// Gives only the BITMAPINFOHEADER part of the stored format: a palette after it is not
        /// copied, and a format shorter than the header comes back all zero. cbFormat is set to the
        /// whole stored size without checking the caller's value, whereas avifil32 copies up to
        /// cbFormat bytes.
        /// </summary>
        public static AVIErrorCode AVIStreamReadFormat(IntPtr aviStream, int lPos, ref BITMAPINFOHEADER lpFormat, ref int cbFormat)
        {
            var s = GetHandle<AviStreamObject>(aviStream);
            if (s == null)
                return AVIErrorCode.AVIERR_BADHANDLE;
            lpFormat = FormatHeader(s);
            cbFormat = s.Format.Length;
            return AVIErrorCode.AVIERR_OK;
        }

        /// <summary>
        /// Only one sample per call is accepted here, and dwFlags is ignored: every frame is
        /// indexed as a key frame when the file is written. The two dummy arguments stand where
        /// avifil32 reports the samples and bytes written; nothing is reported through them.
        /// </summary>
        public static uint AVIStreamWrite(IntPtr aviStream, int lStart, int lSamples, IntPtr lpBuffer, int cbBuffer, int dwFlags, int dummy1, int dummy2)
        {
            var s = GetHandle<AviStreamObject>(aviStream);
            if (s == null)
                return (uint)AVIErrorCode.AVIERR_BADHANDLE;
            if (!s.File.Writable)
                return (uint)AVIErrorCode.AVIERR_READONLY;
            if (lpBuffer == IntPtr.Zero || cbBuffer < 0 || lSamples != 1 || lStart < 0)
                return (uint)AVIErrorCode.AVIERR_BADPARAM;

            var data = new byte[cbBuffer];
            Marshal.Copy(lpBuffer, data, 0, cbBuffer);
            // A frame written past the end extends the stream with empty frames up to it.
            while (s.Frames.Count < lStart)
                s.Frames.Add(new byte[0]);
            if (lStart < s.Frames.Count)
                s.Frames[lStart] = data;
            else
                s.Frames.Add(data);
            return (uint)AVIErrorCode.AVIERR_OK;
        }

        /// <summary>
        /// Reads just the frame at lStart, whatever lSamples asks for, where avifil32 reads as many
        /// samples as are asked and fit the buffer.
        /// </summary>
        public static AVIErrorCode AVIStreamRead(IntPtr pavi, int lStart, int lSamples, IntPtr lpBuffer, int cbBuffer, out int plBytes, out int plSamples)
        {
            plBytes = 0;
            plSamples = 0;
            var s = GetHandle<AviStreamObject>(pavi);
            if (s == null)
                return AVIErrorCode.AVIERR_BADHANDLE;
            if (lStart < 0 || lStart >= s.Frames.Count)
                return AVIErrorCode.AVIERR_BADPARAM;

            var frame = s.Frames[lStart];
            // Without a buffer only the size is told.
            if (lpBuffer == IntPtr.Zero)
            {
                plBytes = frame.Length;
                plSamples = 1;
                return AVIErrorCode.AVIERR_OK;
            }
            if (cbBuffer < frame.Length)
                return AVIErrorCode.AVIERR_BUFFERTOOSMALL;
            Marshal.Copy(frame, 0, lpBuffer, frame.Length);
            plBytes = frame.Length;
            plSamples = 1;
            return AVIErrorCode.AVIERR_OK;
        }

        /// <summary>
        /// lpbiWanted is ignored: frames come back in the stream's own format, whereas avifil32 can
        /// convert them to the format asked for.
        /// </summary>
        public static IntPtr AVIStreamGetFrameOpen(IntPtr pAVIStream, IntPtr lpbiWanted)
        {
            var s = GetHandle<AviStreamObject>(pAVIStream);
            // Only uncompressed frames can be handed out: there are no decompressors here.
            if (s == null || FormatHeader(s).biCompression != 0)
                return IntPtr.Zero;
            return AddHandle(new GetFrameObject { Stream = s });
        }

        /// <summary>
        /// Returns a packed DIB: the stream's format (header and palette, if any) followed by the
        /// frame's pixels. The memory stays valid until the next call on the same object.
        /// </summary>
        public static IntPtr AVIStreamGetFrame(IntPtr pGetFrameObj, int lPos)
        {
            var gf = GetHandle<GetFrameObject>(pGetFrameObj);
            if (gf == null || lPos < 0 || lPos >= gf.Stream.Frames.Count)
                return IntPtr.Zero;

            var format = gf.Stream.Format;
            var frame = gf.Stream.Frames[lPos];
            if (gf.Buffer != IntPtr.Zero)
                Marshal.FreeHGlobal(gf.Buffer);
            gf.Buffer = Marshal.AllocHGlobal(format.Length + frame.Length);
            Marshal.Copy(format, 0, gf.Buffer, format.Length);
            Marshal.Copy(frame, 0, gf.Buffer + format.Length, frame.Length);
            return gf.Buffer;
        }

        public static int AVIStreamGetFrameClose(IntPtr pGetFrameObj)
        {
            var gf = GetHandle<GetFrameObject>(pGetFrameObj);
            if (gf == null)
                return 0;
            RemoveHandle(pGetFrameObj);
            if (gf.Buffer != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(gf.Buffer);
                gf.Buffer = IntPtr.Zero;
            }
            return 0;
        }

        public static int AVIMakeCompressedStream(out IntPtr ppsCompressed, IntPtr aviStream, ref AVICOMPRESSOPTIONS ao, int dummy)
        {
            ppsCompressed = IntPtr.Zero;
            return unchecked((int)AVIErrorCode.AVIERR_NOCOMPRESSOR);
        }

        /// <summary>The codec dialog: there is no codec to choose here, so it ends as cancelled.</summary>
        public static bool AVISaveOptions(IntPtr hwnd, uint uiFlags, int nStreams, ref IntPtr ppavi, ref AVICOMPRESSOPTIONS_CLASS plpOptions)
        {
            return false;
        }

        public static int AVISaveOptionsFree(int nStreams, ref AVICOMPRESSOPTIONS_CLASS plpOptions)
        {
            return 0;
        }

        private static BITMAPINFOHEADER FormatHeader(AviStreamObject s)
        {
            var size = Marshal.SizeOf(typeof(BITMAPINFOHEADER));
            if (s.Format.Length < size)
                return new BITMAPINFOHEADER();
            var handle = GCHandle.Alloc(s.Format, GCHandleType.Pinned);
            try
            {
                return (BITMAPINFOHEADER)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(BITMAPINFOHEADER));
            }
            finally
            {
                handle.Free();
            }
        }

        private static uint MaxFrameSize(AviStreamObject s)
        {
            var max = 0;
            foreach (var f in s.Frames)
                max = System.Math.Max(max, f.Length);
            return (uint)max;
        }

        /// <summary>The RIFF AVI file layout: hdrl (avih, strl: strh strf strn), movi, idx1.</summary>
        private static class AviRiff
        {
            private const uint AVIF_HASINDEX = 0x10;
            private const uint AVIIF_KEYFRAME = 0x10;

            public static byte[] Write(AviFileObject file)
            {
                using (var ms = new MemoryStream())
                using (var w = new BinaryWriter(ms, Encoding.ASCII))
                {
                    var riff = BeginList(w, "RIFF", "AVI ");

                    var hdrl = BeginList(w, "LIST", "hdrl");
                    var first = file.Streams.Count > 0 ? file.Streams[0] : null;
                    var frames = 0;
                    uint maxFrame = 0;
                    foreach (var s in file.Streams)
                    {
                        frames = System.Math.Max(frames, s.Frames.Count);
                        maxFrame = System.Math.Max(maxFrame, MaxFrameSize(s));
                    }
                    var bih0 = first != null ? FormatHeader(first) : new BITMAPINFOHEADER();
                    w.Write(Encoding.ASCII.GetBytes("avih"));
                    w.Write(56);
                    var usPerFrame = first != null && first.Info.dwRate != 0 ? (uint)(1000000.0 * first.Info.dwScale / first.Info.dwRate) : 0u;
                    w.Write(usPerFrame);
                    w.Write(usPerFrame == 0 ? 0u : (uint)(maxFrame * (1000000.0 / usPerFrame)));
                    w.Write(0u);
                    w.Write(AVIF_HASINDEX);
                    w.Write((uint)frames);
                    w.Write(0u);
                    w.Write((uint)file.Streams.Count);
                    w.Write(maxFrame);
                    w.Write((uint)System.Math.Abs(bih0.biWidth));
                    w.Write((uint)System.Math.Abs(bih0.biHeight));
                    w.Write(0u); w.Write(0u); w.Write(0u); w.Write(0u);

                    foreach (var s in file.Streams)
                    {
                        var strl = BeginList(w, "LIST", "strl");
                        var i = s.Info;
                        w.Write(Encoding.ASCII.GetBytes("strh"));
                        w.Write(56);
                        w.Write(i.fccType); w.Write(i.fccHandler); w.Write(i.dwFlags);
                        w.Write(i.wPriority); w.Write(i.wLanguage);
                        w.Write(i.dwInitialFrames); w.Write(i.dwScale); w.Write(i.dwRate); w.Write(i.dwStart);
                        w.Write((uint)s.Frames.Count); w.Write(MaxFrameSize(s)); w.Write(i.dwQuality); w.Write(i.dwSampleSize);
                        w.Write((short)i.rcFrame.left); w.Write((short)i.rcFrame.top);
                        w.Write((short)i.rcFrame.right); w.Write((short)i.rcFrame.bottom);
                        WriteChunk(w, "strf", s.Format);
                        var name = new string(i.szName ?? new char[0]).Split('\0')[0];
                        if (name.Length > 0)
                            WriteChunk(w, "strn", Encoding.Default.GetBytes(name + "\0"));
                        EndList(w, strl);
                    }
                    EndList(w, hdrl);

                    var movi = BeginList(w, "LIST", "movi");
                    var moviStart = movi + 8;
                    var index = new List<uint[]>();
                    for (var n = 0; n < frames; n++)
                    {
                        for (var k = 0; k < file.Streams.Count; k++)
                        {
                            var s = file.Streams[k];
                            if (n >= s.Frames.Count)
                                continue;
                            // Every chunk is tagged "NNdb" (uncompressed video) whatever the
                            // stream's type. avifil32 tags audio chunks "NNwb" and compressed
                            // video "NNdc".
                            var id = string.Format("{0:00}db", k);
                            index.Add(new[] { FourCC.FromText(id), AVIIF_KEYFRAME, (uint)(ms.Position - moviStart), (uint)s.Frames[n].Length });
                            WriteChunk(w, id, s.Frames[n]);
                        }
                    }
                    EndList(w, movi);

                    w.Write(Encoding.ASCII.GetBytes("idx1"));
                    w.Write(index.Count * 16);
                    foreach (var e in index)
                        foreach (var v in e)
                            w.Write(v);

                    EndList(w, riff);
                    w.Flush();
                    return ms.ToArray();
                }
            }

            private static long BeginList(BinaryWriter w, string kind, string type)
            {
                var pos = w.BaseStream.Position;
                w.Write(Encoding.ASCII.GetBytes(kind));
                w.Write(0);
                w.Write(Encoding.ASCII.GetBytes(type));
                return pos;
            }

            private static void EndList(BinaryWriter w, long start)
            {
                var end = w.BaseStream.Position;
                w.BaseStream.Position = start + 4;
                w.Write((uint)(end - start - 8));
                w.BaseStream.Position = end;
            }

            private static void WriteChunk(BinaryWriter w, string id, byte[] data)
            {
                w.Write(Encoding.ASCII.GetBytes(id));
                w.Write(data.Length);
                w.Write(data);
                if ((data.Length & 1) != 0)
                    w.Write((byte)0);
            }

            /// <summary>
            /// The idx1 index is not consulted here. Frames are gathered in the order their chunks
            /// appear in movi, whereas avifil32 locates frames through the index.
            /// </summary>
            public static bool Read(byte[] bytes, AviFileObject file)
            {
                if (bytes.Length < 12 || Id(bytes, 0) != "RIFF" || Id(bytes, 8) != "AVI ")
                    return false;
                var end = (int)System.Math.Min(bytes.Length, 8L + BitConverter.ToUInt32(bytes, 4));
                ReadList(bytes, 12, end, file);
                return true;
            }

            private static void ReadList(byte[] b, int pos, int end, AviFileObject file)
            {
                while (pos + 8 <= end)
                {
                    var id = Id(b, pos);
                    var size = (int)System.Math.Min(BitConverter.ToUInt32(b, pos + 4), (uint)(end - pos - 8));
                    var data = pos + 8;
                    if (id == "LIST" && size >= 4)
                    {
                        var type = Id(b, data);
                        if (type == "strl")
                            file.Streams.Add(new AviStreamObject { File = file, Info = new AVISTREAMINFO { szName = new char[64] } });
                        ReadList(b, data + 4, data + size, file);
                    }
                    else if (id == "strh" && file.Streams.Count > 0 && size >= 48)
                    {
                        var s = file.Streams[file.Streams.Count - 1];
                        var i = s.Info;
                        i.fccType = BitConverter.ToUInt32(b, data);
                        i.fccHandler = BitConverter.ToUInt32(b, data + 4);
                        i.dwFlags = BitConverter.ToUInt32(b, data + 8);
                        i.wPriority = BitConverter.ToUInt16(b, data + 12);
                        i.wLanguage = BitConverter.ToUInt16(b, data + 14);
                        i.dwInitialFrames = BitConverter.ToUInt32(b, data + 16);
                        i.dwScale = BitConverter.ToUInt32(b, data + 20);
                        i.dwRate = BitConverter.ToUInt32(b, data + 24);
                        i.dwStart = BitConverter.ToUInt32(b, data + 28);
                        i.dwQuality = BitConverter.ToInt32(b, data + 40);
                        i.dwSampleSize = BitConverter.ToUInt32(b, data + 44);
                        if (size >= 56)
                        {
                            i.rcFrame.left = (uint)BitConverter.ToInt16(b, data + 48);
                            i.rcFrame.top = (uint)BitConverter.ToInt16(b, data + 50);
                            i.rcFrame.right = (uint)BitConverter.ToInt16(b, data + 52);
                            i.rcFrame.bottom = (uint)BitConverter.ToInt16(b, data + 54);
                        }
                        s.Info = i;
                    }
                    else if (id == "strf" && file.Streams.Count > 0)
                    {
                        var format = new byte[size];
                        Buffer.BlockCopy(b, data, format, 0, size);
                        file.Streams[file.Streams.Count - 1].Format = format;
                    }
                    else if (id == "strn" && file.Streams.Count > 0)
                    {
                        var name = Encoding.Default.GetString(b, data, size).Split('\0')[0];
                        var s = file.Streams[file.Streams.Count - 1];
                        var chars = new char[64];
                        name.CopyTo(0, chars, 0, System.Math.Min(name.Length, chars.Length));
                        s.Info.szName = chars;
                    }
                    else if (id.Length == 4 && char.IsDigit(id[0]) && char.IsDigit(id[1]))
                    {
                        // A movi chunk "NNdb"/"NNdc": NN is the stream number.
                        var k = (id[0] - '0') * 10 + (id[1] - '0');
                        if (k < file.Streams.Count)
                        {
                            var frame = new byte[size];
                            Buffer.BlockCopy(b, data, frame, 0, size);
                            file.Streams[k].Frames.Add(frame);
                        }
                    }
                    pos = data + size + (size & 1);
                }
            }

            private static string Id(byte[] b, int pos)
            {
                return Encoding.ASCII.GetString(b, pos, 4);
            }
        }
    }
}
