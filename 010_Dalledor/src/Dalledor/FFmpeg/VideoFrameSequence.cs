/*
 * Makes a URL, a readable stream or an input factory enumerable as decoded video frames. It keeps
 * only an input factory and options. Each GetEnumerator builds a new VideoFrameEnumerator, which
 * creates its own input context, so every enumeration decodes on its own and the caller must
 * dispose it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Dalledor.FFmpeg
{
    public class VideoFrameSequence : IEnumerable<VideoFrame>
    {
        /// <summary>
        /// Used when no options are given; every such sequence shares this one instance.
        /// </summary>
        private static readonly VideoFrameEnumeratorOptions DefaultOptions = new VideoFrameEnumeratorOptions();

        private readonly IFactory<InputContext> _inputContextFactory;
        private readonly VideoFrameEnumeratorOptions _options;

        public VideoFrameSequence(IFactory<InputContext> inputContextFactory, VideoFrameEnumeratorOptions options = null)
        {
            Verify.Argument.IsNotNull(inputContextFactory, nameof(inputContextFactory));

            _inputContextFactory = inputContextFactory;
            _options = options ?? DefaultOptions;
        }

        public VideoFrameSequence(String url, VideoFrameEnumeratorOptions options = null)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(url, nameof(url));

            // Input options come from the given options, and are null when none are given.
            _inputContextFactory = new UrlInputContextFactory(url, options?.InputContextOptions);
            _options = options ?? DefaultOptions;
        }

        public VideoFrameSequence(System.IO.Stream stream, VideoFrameEnumeratorOptions options = null)
        {
            Verify.Argument.IsNotNull(stream, nameof(stream));
            Verify.Argument.IsTrue(stream.CanRead, nameof(stream), "Readable stream is required.");

            _inputContextFactory = new StreamInputContextFactory(stream, options?.InputContextOptions);
            _options = options ?? DefaultOptions;
        }

        /// <summary>
        /// Returns the concrete type so foreach binds to it directly. The two interface versions
        /// below forward here.
        /// </summary>
        public VideoFrameEnumerator GetEnumerator()
        {
            return new VideoFrameEnumerator(_inputContextFactory, _options);
        }

        IEnumerator<VideoFrame> IEnumerable<VideoFrame>.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
