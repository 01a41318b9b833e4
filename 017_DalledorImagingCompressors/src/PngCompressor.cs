/*
 * Defines a PNG compressor whose settings object builds WPF PNG encoders and decoders and carries
 * one option, interlacing. The option is offered as a single editable enum setting, and its change
 * handler writes each new choice straight back into the settings object. Apply copies the option
 * from another settings object of the same type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media.Imaging;
using Dalledor.Setup.Controls;
using Dalledor.Setup.Settings;

namespace Dalledor.Imaging.Compressors
{
    public sealed class PngCompressor : MediaCompressor
    {
        public PngCompressor()
            : base(new PngCompressorInfo())
        {
        }
    }


    [Serializable]
    public sealed class PngCompressorInfo : MediaCompressorInfo
    {
        private static readonly Guid GUID = new Guid("{ 0x7ea805ec, 0x1f8e, 0x402a, { 0xbf, 0xcd, 0x59, 0x72, 0xe3, 0xae, 0x84, 0x45 } }");

        private PngInterlaceOption _interlace;

        public PngCompressorInfo()
            : base(GUID)
        {
        }

        public PngInterlaceOption Interlace
        {
            get { return _interlace; }
            set { _interlace = value; }
        }

        internal override BitmapEncoder CreateEncoder()
        {
            // The encoder takes the interlace value once, when it is created, so later changes
            // only affect encoders made after them.
            return new PngBitmapEncoder { Interlace = _interlace };
        }

        internal override BitmapDecoder CreateDecoder(Stream stream)
        {
            // PreservePixelFormat keeps the stored pixel format instead of converting it. With
            // cache option None, pixels are read from the stream on demand, so the stream must
            // stay open while frames are used.
            return new PngBitmapDecoder(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.None);
        }

        public override IEnumerable<IGeneralSetting> Settings
        {
            get
            {
                // Each read creates a new setting, seeded with the current Interlace value and
                // with Default as its default.
                var setting = new EnumSetting<PngInterlaceOption>("Interlace", "Интерлейс", PngInterlaceOption.Default)
                {
                    Value = Interlace
                };
                ((ComboBoxOptions)(object)setting.SettingControlOptions).Width = 60;
                setting.ValueChanged += OnInterlaceChanged;
                return new[] { setting };
            }
        }

        public override void Apply(CompressorInfo info)
        {
            // The cast throws InvalidCastException when the info is of another type.
            Interlace = ((PngCompressorInfo)info).Interlace;
        }

        private void OnInterlaceChanged(object sender, ValueChangedEventArgs<PngInterlaceOption> args)
        {
            Interlace = args.NewValue;
        }
    }
}
