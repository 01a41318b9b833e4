using FFmpeg;

namespace Dalledor.FFmpeg
{
    // The release of the native format context: an input is closed (avformat_close_input), an
    // output's context freed (avformat_free_context); the interrupt callback goes with it.
    public abstract unsafe partial class FormatContext
    {
        protected override void Dispose(bool disposing)
        {
            var context = _context;
            _context = null;

            if (context != null)
            {
                if (Mode == FormatContextMode.Input)
                    lib.avformat.avformat_close_input(&context);
                else
                    lib.avformat.avformat_free_context(context);
            }

            if (disposing)
                Interrupt?.Dispose();
        }
    }
}
