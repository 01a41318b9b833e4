/*
 * Base for codec-backed compressor info: subclasses supply WPF encoder and decoder factories. The
 * constructor builds one encoder only to capture its codec info, from which the name, description,
 * version and extensions are read.
 */
using System;
using System.IO;
using System.Windows.Media.Imaging;

namespace Dalledor.Imaging.Compressors
{
    [Serializable]
    public abstract class MediaCompressorInfo : CompressorInfo
    {
        [NonSerialized]
        private readonly BitmapCodecInfo _codecInfo;

        internal abstract BitmapEncoder CreateEncoder();

        internal abstract BitmapDecoder CreateDecoder(Stream stream);

        protected MediaCompressorInfo(Guid guid) : base(guid)
        {
            // CreateEncoder is a subclass override called from this base constructor, so it runs
            // before the subclass constructor body and may only rely on field initializers.
            var encoder = CreateEncoder();
            _codecInfo = encoder.CodecInfo;
        }

        /// <summary>
        /// Получает список возможных расширений.
        /// </summary>
        public override string FileExtensions
        {
            // Extensions come from the codec, not from the base class's stored fileExtension
            // string.
            get { return _codecInfo.FileExtensions; }
        }

        /// <summary>
        /// Получает название сжимающего устройства.
        /// </summary>
        public override string Name
        {
            get { return _codecInfo.FriendlyName; }
        }
        
        /// <summary>
        /// Получает краткое описание сжимающего устройства.
        /// </summary>
        public override string Description
        {
            get { return _codecInfo.ToString(); }
        }
        
        /// <summary>
        /// Получает версию сжимающего устройства.
        /// </summary>
        public override System.Version Version
        {
            get { return _codecInfo.Version; }
        }
    }
}
