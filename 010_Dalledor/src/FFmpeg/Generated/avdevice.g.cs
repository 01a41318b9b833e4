// The part of the avdevice binding that the original build generated from the class's attributes
// ([LibraryImports], [VersionFunction], [MinimumVersion], [MaximumVersion]): the constructor that
// reads the version, checks it and binds every entry point of the loaded library.
using System;
using System.ComponentModel;
using Native;

namespace FFmpeg
{
    internal sealed unsafe partial class avdevice
    {
        private readonly Library _library;

        public readonly FFmpegVersion Version;

        [EditorBrowsable(EditorBrowsableState.Never)]
        private nint __generated__LoadRequired(string methodName)
        {
            nint funcPtr = _library.GetFunctionPointer(methodName);
            if (funcPtr != IntPtr.Zero) return funcPtr;

            if (methodName != "avdevice_version") throw new MissingMethodException($"avdevice v{Version.ToString()}: {methodName} not found.");
            else throw new MissingMethodException($"avdevice: {methodName} not found.");
        }

        public void Dispose()
        {
            _library.Dispose();
        }

        public avdevice(Library library)
        {
            _library = library;
            avdevice_version = (delegate* unmanaged[Cdecl]<uint>)__generated__LoadRequired("avdevice_version");
            Version = new FFmpegVersion(avdevice_version());
            VersionChecker.CheckVersion("avdevice", Version, new FFmpegVersion(59, 0, 101), new FFmpegVersion(59, 255, 255));
            avdevice_configuration = (delegate* unmanaged[Cdecl]<sbyte*>)__generated__LoadRequired("avdevice_configuration");
            avdevice_license = (delegate* unmanaged[Cdecl]<sbyte*>)__generated__LoadRequired("avdevice_license");
            avdevice_register_all = (delegate* unmanaged[Cdecl]<void>)__generated__LoadRequired("avdevice_register_all");
            av_input_audio_device_next = (delegate* unmanaged[Cdecl]<AVInputFormat*, AVInputFormat*>)__generated__LoadRequired("av_input_audio_device_next");
            av_input_video_device_next = (delegate* unmanaged[Cdecl]<AVInputFormat*, AVInputFormat*>)__generated__LoadRequired("av_input_video_device_next");
            av_output_audio_device_next = (delegate* unmanaged[Cdecl]<AVOutputFormat*, AVOutputFormat*>)__generated__LoadRequired("av_output_audio_device_next");
            av_output_video_device_next = (delegate* unmanaged[Cdecl]<AVOutputFormat*, AVOutputFormat*>)__generated__LoadRequired("av_output_video_device_next");
            avdevice_app_to_dev_control_message = (delegate* unmanaged[Cdecl]<AVFormatContext*, AVAppToDevMessageType, void*, nuint, int>)__generated__LoadRequired("avdevice_app_to_dev_control_message");
            avdevice_dev_to_app_control_message = (delegate* unmanaged[Cdecl]<AVFormatContext*, AVDevToAppMessageType, void*, nuint, int>)__generated__LoadRequired("avdevice_dev_to_app_control_message");
            avdevice_capabilities_create = (delegate* unmanaged[Cdecl]<AVDeviceCapabilitiesQuery**, AVFormatContext*, AVDictionary**, int>)__generated__LoadRequired("avdevice_capabilities_create");
            avdevice_capabilities_free = (delegate* unmanaged[Cdecl]<AVDeviceCapabilitiesQuery**, AVFormatContext*, void>)__generated__LoadRequired("avdevice_capabilities_free");
            avdevice_list_devices = (delegate* unmanaged[Cdecl]<AVFormatContext*, AVDeviceInfoList**, int>)__generated__LoadRequired("avdevice_list_devices");
            avdevice_free_list_devices = (delegate* unmanaged[Cdecl]<AVDeviceInfoList**, void>)__generated__LoadRequired("avdevice_free_list_devices");
            avdevice_list_input_sources = (delegate* unmanaged[Cdecl]<AVInputFormat*, sbyte*, AVDictionary*, AVDeviceInfoList**, int>)__generated__LoadRequired("avdevice_list_input_sources");
            avdevice_list_output_sinks = (delegate* unmanaged[Cdecl]<AVOutputFormat*, sbyte*, AVDictionary*, AVDeviceInfoList**, int>)__generated__LoadRequired("avdevice_list_output_sinks");
        }
    }
}
