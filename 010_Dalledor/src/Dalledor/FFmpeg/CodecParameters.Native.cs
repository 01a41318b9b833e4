using FFmpeg;

namespace Dalledor.FFmpeg
{
    // Copies of the codec parameters (avcodec_parameters_copy, avcodec_parameters_to_context)
    // and the release of the block they own (avcodec_parameters_free).
    public unsafe partial class CodecParameters
    {
        /// <summary>
        /// Copies these parameters over <paramref name="parameters"/>, extra data included.
        /// </summary>
        public void CopyTo(CodecParameters parameters)
        {
            Verify.Argument.IsNotNull(parameters, nameof(parameters));

            Library.ThrowOnError(lib.avcodec.avcodec_parameters_copy(parameters.SafeGetWritablePointer(), SafeGetReadOnlyPointer()));
        }

        /// <summary>
        /// Sets up an unopened codec context with these parameters.
        /// </summary>
        public void CopyTo(CodecContext context)
        {
            Verify.Argument.IsNotNull(context, nameof(context));

            Library.ThrowOnError(lib.avcodec.avcodec_parameters_to_context(context.RequiredPointer(), SafeGetReadOnlyPointer()));
        }

        protected override void Dispose(bool disposing)
        {
            var parameters = _parameters;
            _parameters = null;

            if (_ownsPointer && parameters != null)
                lib.avcodec.avcodec_parameters_free(&parameters);
        }
    }
}
