using FFmpeg;

namespace Dalledor.FFmpeg
{
    // The release of the native format context: an input is closed (avformat_close_input), an
    // output's file closed (avio_closep) and its context freed (avformat_free_context); the
    // interrupt callback goes with it.
    public abstract unsafe partial class FormatContext
    {
        protected override void Dispose(bool disposing)
        {
            var context = _context;
            _context = null;

            if (context != null)
            {
                if (Mode == FormatContextMode.Input)
                {
                    lib.avformat.avformat_close_input(&context);
                }
                else
                {
                    // An output opened on a URL owns the IO context avio_open2 made for it.
                    if ((context->flags & (int)FormatContextFlags.CustomIO) == 0 && (context->oformat->flags & 0x0001 /* AVFMT_NOFILE */) == 0)
                        lib.avformat.avio_closep(&context->pb);
                    lib.avformat.avformat_free_context(context);
                }
            }

            if (disposing)
                Interrupt?.Dispose();
        }
    }
}
