using System.Collections.Generic;

namespace Dalledor.FFmpeg
{
    /// <summary>
    /// Input (demuxer) format that used by an input media stream.
    /// </summary>
    public unsafe class InputFormat
    {
        private readonly global::FFmpeg.AVInputFormat* _format;

        /// <summary>
        /// All strings and lists are read once here; only Flags reads native memory on each call.
        /// </summary>
        internal InputFormat(global::FFmpeg.AVInputFormat* format)
        {
            _format = format;

            Name = Library.StringsLookup.GetRequiredWrapper(format->name);
            LongName = Library.StringsLookup.GetWrapper(format->long_name);
            // Comma-separated native lists become string lists.
            Extensions = Utility.ReadCSV(format->extensions);
            MimeTypes = Utility.ReadCSV(format->mime_type);
            Class = Library.ClassesLookup.GetWrapper(format->priv_class);
            // A format with no codec tags gets the shared empty collection.
            SupportedCodecs = format->codec_tag != null ? new CodecTagsCollections(format->codec_tag) : CodecTagsCollections.Empty;
        }

        internal global::FFmpeg.AVInputFormat* Pointer => _format;

        /// <summary>
        /// Name of the format in a string form.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Descriptive name of the format in a string form.
        /// </summary>
        public string? LongName { get; }

        /// <summary>
        /// Extensions (including a dot) that are commonly associated with the format.
        /// </summary>
        public IReadOnlyList<string> Extensions { get; }

        /// <summary>
        /// MIME types that are commonly associated with the format.
        /// </summary>
        public IReadOnlyList<string> MimeTypes { get; }

        /// <summary>
        /// Format control flags.
        /// </summary>
        public InputFormatFlags Flags => (InputFormatFlags)_format->flags;

        /// <summary>
        /// Collection of known codecs that are commonly associated with this input format.
        /// </summary>
        public CodecTagsCollections SupportedCodecs { get; }

        /// <summary>
        /// Class (set of properties) of the format.
        /// </summary>
        public Class? Class { get; }

        /// <summary>
        /// Checks whether a format supports a certain feature.
        /// </summary>
        /// <param name="flag">A feature that the format might support.</param>
        /// <returns><see langword="true"/> if the format supports the target <paramref name="flag"/>.</returns>
        public bool HasFlag(InputFormatFlags flag) => (Flags & flag) == flag;

        /// <exclude/>
        public override string ToString() => LongName ?? Name;
    }
}
