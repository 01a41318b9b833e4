using Native;

namespace FFmpeg {
    /// <summary>
    /// The library initializer of the original build: loads each FFmpeg library by file name
    /// (through <see cref="LibraryFinder"/>, which looks in the application's folders and the
    /// system's library folders) with the major version its binding class is written for.
    /// postproc is optional; every other library is required.
    /// </summary>
    internal static unsafe partial class lib {
        static lib() {
            var finder = LibraryFinder.GetDefault("FFMPEG");

            avutil = new avutil(Load(finder, "avutil", avutil.MajorVersion));
            swscale = new swscale(Load(finder, "swscale", swscale.MajorVersion));
            swresample = new swresample(Load(finder, "swresample", swresample.MajorVersion));
            avcodec = new avcodec(Load(finder, "avcodec", avcodec.MajorVersion));
            avformat = new avformat(Load(finder, "avformat", avformat.MajorVersion));
            avfilter = new avfilter(Load(finder, "avfilter", avfilter.MajorVersion));
            avdevice = new avdevice(Load(finder, "avdevice", avdevice.MajorVersion));

            string postprocFileName = finder.GetOptionalFileName("postproc", postproc.MajorVersion);
            if (postprocFileName != null)
                postproc = new postproc(Library.Load(postprocFileName));

            avdevice.avdevice_register_all();
        }

        private static Library Load(ILibraryFinder finder, string name, int major)
            => Library.Load(finder.GetRequiredFileName(name, major));
    }
}
