/*
 * An IP camera source for a camera whose frames are each preceded by a fixed binary header. For
 * each frame, SkipFrame reads that header from the stream into a field, validates its marker bytes
 * and decides whether the frame is skipped. UpdateTimestamp takes the frame time from the header
 * stored by the latest SkipFrame call. The constructor fixes the stream type and request path, and
 * GetSettings exposes only a subset of settings for editing and saving.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using Dalledor.Setup.Settings;
using Dalledor.Video.Framework;

namespace Dalledor.Video
{
    #region Usings

    #endregion

    /// <summary>
    /// Provides video source for Micro Digital MDCxxx series IP cameras. 
    /// http://www.microdigital.co.kr/products/video_server/ for detailed information.
    /// </summary>
    [Obsolete]
    public sealed class MicroDigitalSource : IPCameraSource
    {
        /// <summary>
        /// Sequential layout with Pack = 1 maps the fields byte for byte with no padding: 4 marker
        /// bytes, 2, 14, 8, 4, 2, 2, then 8 date bytes, 8 state bytes, 4, 6 and 2, so
        /// Marshal.SizeOf gives 60 and each frame consumes exactly 60 header bytes. Multi-byte
        /// fields are taken in the host's byte order, and reordering or resizing a field shifts
        /// every field after it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private readonly struct JESHeader
        {
            public readonly byte Marker1;
            public readonly byte Marker2;
            public readonly byte Marker3;
            public readonly byte Marker4;

            public readonly ushort HeaderLength;
            private readonly ushort Reserved0;
            private readonly ushort Reserved1;
            private readonly ushort Reserved2;
            private readonly ushort Reserved3;
            private readonly ushort Reserved4;
            private readonly ushort Reserved5;
            private readonly ushort Reserved6;
            public readonly byte GroupSequence;
            public readonly byte WatermarkInfo;
            public readonly ushort HeaderVer;
            public readonly uint GmtTime;
            public readonly ushort ModuleId;
            public readonly ushort CameraId;

            private readonly byte Year1;
            private readonly byte Year2;
            private readonly byte Month;
            private readonly byte Day;
            private readonly byte Hour;
            private readonly byte Minute;
            private readonly byte Second;
            private readonly byte Tick;
            public readonly byte DiState;
            public readonly byte CameraState;
            public readonly byte DoState;
            public readonly byte Motion;
            private readonly byte Reserved7;
            public readonly byte CameraEnabled;
            private readonly byte Reserved8;
            private readonly byte Reserved9;

            public readonly uint ImageSize;

            private readonly byte MACAddress0;
            private readonly byte MACAddress1;
            private readonly byte MACAddress2;
            private readonly byte MACAddress3;
            private readonly byte MACAddress4;
            private readonly byte MACAddress5;

            public readonly ushort OptionFlag;

            /// <summary>
            /// Year is high byte times 256 plus low byte, so 7 and 228 give 2020; Tick times 10 is
            /// the millisecond argument, so Tick 50 gives 500 ms. A Tick above 99 or an invalid
            /// date makes the DateTime constructor throw.
            /// </summary>
            public DateTime Timestamp =>
                new DateTime(256 * Year1 + Year2, Month, Day, Hour, Minute, Second, 10 * Tick);

            /// <summary>
            /// Builds a new six-byte address on each read.
            /// </summary>
            public PhysicalAddress MACAddress => new PhysicalAddress(new[]
            {
                MACAddress0, MACAddress1, MACAddress2, MACAddress3, MACAddress4, MACAddress5
            });
        }

        /// <summary>
        /// Stream type and request path are fixed here; neither is among the settings GetSettings
        /// yields, so setup pages built from those settings do not show them.
        /// </summary>
        public MicroDigitalSource()
        {
            _streamType.SetValue(Dalledor.Video.StreamType.MJPG);
            ImageScript.SetValue("cgi-bin/fwstream.cgi?FwCgiVer=0x0001&AppKey=0x0123&FwModId=0&PortId=0&PauseTime=5");
        }

        /// <summary>
        /// Only these six settings, in this order; MicroDigitalSourceConfiguration saves and loads
        /// exactly this sequence.
        /// </summary>
        public override IEnumerable<ISetting> GetSettings()
        {
            yield return _cameraAddress;
            yield return Timeout;
            yield return IsCameraTimestamp;
            yield return TimestampCorrection;
            yield return _cameraLogin;
            yield return _cameraPassword;
        }

        /// <summary>
        /// Overwritten by each SkipFrame call and read later by UpdateTimestamp.
        /// </summary>
        private JESHeader _header;

        /// <summary>
        /// Leaves the stream just after the 60-byte header and returns true to skip when
        /// CheckMarkers reports false. Bad markers throw FileFormatException, and a stream that
        /// ends mid-header throws EndOfStreamException.
        /// </summary>
        protected override bool SkipFrame(Stream stream)
        {
            ByteArrayToStructure(stream, ref _header);
            return !CheckMarkers(_header);
        }

        protected override void UpdateTimestamp(Stream stream, ref DateTime timeStamp)
        {
            // TimestampCorrection is added in milliseconds, so a header time of 12:00:00.500 with
            // a correction of -200 gives 12:00:00.300.
            timeStamp = _header.Timestamp.AddMilliseconds(TimestampCorrection.Value);
        }

        #region Private methods

        /// <summary>
        /// Three outcomes: it throws unless the third and fourth marker bytes are 0xff and 0xfe; it
        /// returns false for a first byte of 0x91, 0x92, 0x93 or 0x99 without checking the second;
        /// otherwise it requires 0xff then 0xd8 and returns true. Any other first or second byte
        /// throws.
        /// </summary>
        private bool CheckMarkers(JESHeader header)
        {
            if (header.Marker3 != 0xff || header.Marker4 != 0xfe)
            {
                throw new FileFormatException("The image does not contain the JES Header.");
            }

            switch (header.Marker1)
            {
                case 0x91:
                case 0x92:
                case 0x93:
                case 0x99:
                    return false;
                default:
                    if (header.Marker1 != 0xff)
                    {
                        throw new FileFormatException($"Non supported StartMedia ({header.Marker1:x}) JES Header.");
                    }
                    break;
            }

            if (header.Marker2 != 0xd8)
            {
                throw new FileFormatException("Incorrect StartMedia JES Header.");
            }

            return true;
        }

        private byte[] StructureToByteArray(object obj)
        {
            int len = Marshal.SizeOf(obj);

            var arr = new byte[len];

            IntPtr ptr = Marshal.AllocHGlobal(len);

            Marshal.StructureToPtr(obj, ptr, true);

            Marshal.Copy(ptr, arr, 0, len);

            Marshal.FreeHGlobal(ptr);

            return arr;
        }

        private void ByteArrayToStructure(byte[] bytes, ref object obj)
        {
            int len = Marshal.SizeOf(obj);

            IntPtr ptr = Marshal.AllocHGlobal(len);

            Marshal.Copy(bytes, 0, ptr, len);

            obj = Marshal.PtrToStructure(ptr, obj.GetType());

            Marshal.FreeHGlobal(ptr);
        }

        /// <summary>
        /// Reads exactly Marshal.SizeOf bytes, looping because Stream.Read may return fewer bytes
        /// than requested; a zero-byte read before that point throws EndOfStreamException. The
        /// bytes then go through unmanaged memory and are marshaled into a new T.
        /// </summary>
        private static void ByteArrayToStructure<T>(Stream stream, ref T obj)
            where T : struct
        {
            int len = Marshal.SizeOf(obj);

            var arr = new byte[len];

            int read = 0;
            while (read < len)
            {
                int n = stream.Read(arr, read, len - read);
                if (n == 0)
                {
                    throw new EndOfStreamException();
                }
                read += n;
            }

            IntPtr ptr = Marshal.AllocHGlobal(len);

            Marshal.Copy(arr, 0, ptr, len);

            // For a struct, obj.GetType() returns T itself, so the cast matches.
            obj = (T) Marshal.PtrToStructure(ptr, obj.GetType());

            Marshal.FreeHGlobal(ptr);
        }

        #endregion
    }
}
