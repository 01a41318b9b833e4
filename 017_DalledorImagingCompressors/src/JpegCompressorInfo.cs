using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media.Imaging;
using Dalledor.Setup.Settings;

namespace Dalledor.Imaging.Compressors
{
    /// <summary>
    /// Класс, описывающий JPEG-компрессор.
    /// </summary>
    [Serializable]
    public sealed class JpegCompressorInfo : MediaCompressorInfo
    {
        /// <summary>
        /// Tag written into stream headers. Changing it makes previously written streams
        /// undetectable.
        /// </summary>
        private static readonly Guid GUID = new Guid("{ 0x54dd4f9d, 0x5da3, 0x4609, { 0xbe, 0xe0, 0xbe, 0xbc, 0xf4, 0x8d, 0x7b, 0x9d } }");
        /// <summary>
        /// Field initializers run before the base constructor, so CreateEncoder, called from
        /// MediaCompressorInfo's constructor, already sees this level.
        /// </summary>
        private int _qualityLevel = DefaultQualityLevel;

        /// <summary>
        /// Конструктор класса JpegCompressorInfo.
        /// </summary>
        internal JpegCompressorInfo()
            : base(GUID)
        { }

        /// <summary>
        /// Получает или задает коэффициент сжатия JPEG-а. Это значение должно находиться в диапазоне [1-100].
        /// </summary>
        public int QualityLevel
        {
            get { return _qualityLevel; }
            set 
            {
                if(value < 1 || 100 < value)
                    throw new ArgumentOutOfRangeException("QualityLevel", value, "Коэффициент сжатия должен быть в пределах от 1 до 100");
                _qualityLevel = value; 
            }
        }

        /// <summary>
        /// Получает значение, по умолчанию, для коэффициента сжатия JPEG-а.
        /// </summary>
        public static int DefaultQualityLevel { get; private set; }
            
        static JpegCompressorInfo()
        {
            // The default comes from a fresh WPF encoder and is read once per AppDomain.
            DefaultQualityLevel = new JpegBitmapEncoder().QualityLevel;
        }

        internal override BitmapEncoder CreateEncoder()
        {
            return new JpegBitmapEncoder {QualityLevel = _qualityLevel};
        }

        internal override BitmapDecoder CreateDecoder(Stream stream)
        {
            // BitmapCacheOption.None decodes on demand from the stream, so the stream must stay
            // open until the pixels are copied.
            return new JpegBitmapDecoder(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.None);
        }

        /// <summary>
        /// Получает список доступных для редактирования настроек
        /// </summary>
        public override IEnumerable<IGeneralSetting> Settings
        {
            get 
            {
                // A new setting bound to this instance is built on every read. Edits flow back
                // through QualityLevel and its range check.
                var setting = new IntegerSetting("QualityLevel", "Степень сжатия", "{0:0;0;0}", 1, 100, DefaultQualityLevel);
                setting.Value = QualityLevel;
                setting.ValueChanged += (sender, args) => QualityLevel = args.NewValue;

                return new IntegerSetting[] { setting };
            }
        }

        /// <summary>
        /// Применяет настройки компрессора.
        /// </summary>
        /// <param name="info">Объект с новыми настройками.</param>
        public override void Apply(CompressorInfo info)
        {
            // Throws InvalidCastException for any other info type.
            QualityLevel = ((JpegCompressorInfo)info).QualityLevel;
        }
    }
}
