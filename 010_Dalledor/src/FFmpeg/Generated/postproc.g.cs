// The part of the postproc binding that the original build generated from the class's attributes
// ([LibraryImports], [VersionFunction], [MinimumVersion], [MaximumVersion]): the constructor that
// reads the version, checks it and binds every entry point of the loaded library.
using System;
using System.ComponentModel;
using Native;

namespace FFmpeg
{
    internal sealed unsafe partial class postproc
    {
        public postproc(Library library)
        {
            _library = library;
            postproc_version = (delegate* unmanaged[Cdecl]<uint>)__generated__LoadRequired("postproc_version");
            Version = new FFmpegVersion(postproc_version());
            VersionChecker.CheckVersion("postproc", Version, new FFmpegVersion(56, 0, 100), new FFmpegVersion(56, 255, 255));
            postproc_configuration = (delegate* unmanaged[Cdecl]<sbyte*>)__generated__LoadRequired("postproc_configuration");
            postproc_license = (delegate* unmanaged[Cdecl]<sbyte*>)__generated__LoadRequired("postproc_license");
            pp_postprocess = (delegate* unmanaged[Cdecl]<byte**, int*, byte**, int*, int, int, sbyte*, int, pp_mode*, pp_context*, int, void>)__generated__LoadRequired("pp_postprocess");
            pp_get_mode_by_name_and_quality = (delegate* unmanaged[Cdecl]<sbyte*, int, pp_mode*>)__generated__LoadRequired("pp_get_mode_by_name_and_quality");
            pp_free_mode = (delegate* unmanaged[Cdecl]<pp_mode*, void>)__generated__LoadRequired("pp_free_mode");
            pp_get_context = (delegate* unmanaged[Cdecl]<int, int, int, pp_context*>)__generated__LoadRequired("pp_get_context");
            pp_free_context = (delegate* unmanaged[Cdecl]<pp_context*, void>)__generated__LoadRequired("pp_free_context");
        }
    }
}
