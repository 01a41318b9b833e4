/*
 * Exposes libavdevice entry points as unmanaged Cdecl function pointers, with attributes declaring
 * a version check through avdevice_version from 59.0.101 up to any 59.x.y. Devices are registered,
 * walked with the *_next iterators, and then queried for devices or sources. The list results must
 * be freed with avdevice_free_list_devices.
 */
using System;
using Native;

namespace FFmpeg
{
    [VersionFunction("avdevice_version", typeof(FFmpegVersion), typeof(VersionChecker))]
    [LibraryImports]
    [MinimumVersion(59, 0, 101)]
    [MaximumVersion(59, 255, 255)]
    internal sealed partial class avdevice : IDisposable
    {
        public const int MajorVersion = 59;

        public readonly unsafe delegate* unmanaged[Cdecl]<uint> avdevice_version;
        public readonly unsafe delegate* unmanaged[Cdecl]<sbyte*> avdevice_configuration;
        public readonly unsafe delegate* unmanaged[Cdecl]<sbyte*> avdevice_license;
        /// <summary>
        /// Registers the input and output devices so they appear among libavformat's formats; call
        /// it before the iterators or any device lookup.
        /// </summary>
        public readonly unsafe delegate* unmanaged[Cdecl]<void> avdevice_register_all;
        /// <summary>
        /// Passing null returns the first device format; each later call takes the previous result,
        /// and null marks the end.
        /// </summary>
        public readonly unsafe delegate* unmanaged[Cdecl]<AVInputFormat*, AVInputFormat*> av_input_audio_device_next;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVInputFormat*, AVInputFormat*> av_input_video_device_next;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVOutputFormat*, AVOutputFormat*> av_output_audio_device_next;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVOutputFormat*, AVOutputFormat*> av_output_video_device_next;
        /// <summary>
        /// A message payload is an untyped buffer plus its size_t length, so the buffer's type and
        /// size must match the message type.
        /// </summary>
        public readonly unsafe delegate* unmanaged[Cdecl]<AVFormatContext*, AVAppToDevMessageType, void*, nuint, int> avdevice_app_to_dev_control_message;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVFormatContext*, AVDevToAppMessageType, void*, nuint, int> avdevice_dev_to_app_control_message;

        [Obsolete]
        public readonly unsafe delegate* unmanaged[Cdecl]<AVDeviceCapabilitiesQuery**, AVFormatContext*, AVDictionary**, int> avdevice_capabilities_create;
        [Obsolete]
        public readonly unsafe delegate* unmanaged[Cdecl]<AVDeviceCapabilitiesQuery**, AVFormatContext*, void> avdevice_capabilities_free;
        /// <summary>
        /// Fills a newly allocated list through the second argument. Release it with
        /// avdevice_free_list_devices, which also nulls the caller's pointer.
        /// </summary>
        public readonly unsafe delegate* unmanaged[Cdecl]<AVFormatContext*, AVDeviceInfoList**, int> avdevice_list_devices;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVDeviceInfoList**, void> avdevice_free_list_devices;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVInputFormat*, sbyte*, AVDictionary*, AVDeviceInfoList**, int> avdevice_list_input_sources;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVOutputFormat*, sbyte*, AVDictionary*, AVDeviceInfoList**, int> avdevice_list_output_sinks;
    }
}
