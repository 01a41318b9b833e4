/*
 * Wraps one native option descriptor for managed code. Name, Help and Unit are read once in the
 * constructor, while Flags, the range, Type and defaults read the native fields on every access.
 * The TryGetDefaultValue overloads choose which field of the native default to read from the
 * option's type: integer-backed types use i64, floating and rational types use dbl, and string,
 * colour and video-rate types use str, parsing it where needed. Each overload returns false with a
 * default value when the type does not match. ObjectOptions reads the native name through Pointer
 * to address the option in its lookups.
 */
using System;
using System.Runtime.CompilerServices;
using FFmpeg;

namespace Dalledor.FFmpeg
{
    public unsafe class Option
    {
        /// <summary>
        /// Dereferenced by most members after construction, so the native descriptor must stay
        /// valid for as long as this wrapper is used.
        /// </summary>
        private readonly AVOption* _option;


        internal Option(AVOption* option)
        {
            _option = option;
            // These three are captured here once, unlike the properties below, which read the
            // native fields each time they are called.
            Name = Utility.AsManagedString(option->name);
            Help = Utility.AsManagedString(option->help);
            Unit = Utility.AsManagedString(option->unit);
        }


        /// <summary>
        /// ObjectOptions takes the native name from here for its by-option get and set calls.
        /// </summary>
        internal AVOption* Pointer => _option;


        public string Name { get; }

        public string Help { get; }

        public string Unit { get; }

        public OptionFlags Flags => (OptionFlags)_option->flags;

        public double MinimumValue => _option->min;

        public double MaximumValue => _option->max;


        /// <summary>
        /// True only when every bit of the flag is set, so a combined value needs all of its bits,
        /// and a zero flag always gives true.
        /// </summary>
        public bool HasFlag(OptionFlags flag) => (Flags & flag) == flag;


        #region TryGetDefaultValue

        public bool TryGetDefaultValue(out PixelFormat value)
        {
            if (_option->type == AVOptionType.AV_OPT_TYPE_PIXEL_FMT)
            {
                // On a type mismatch this overload returns PixelFormat.None rather than the zero
                // default.
                value = (PixelFormat)_option->default_val.i64;
                return true;
            }

            value = PixelFormat.None;
            return false;
        }

        public bool TryGetDefaultValue(out SampleFormat value)
        {
            if (_option->type == AVOptionType.AV_OPT_TYPE_SAMPLE_FMT)
            {
                value = (SampleFormat)_option->default_val.i64;
                return true;
            }

            value = SampleFormat.None;
            return false;
        }

        public bool TryGetDefaultValue(out AudioChannelLayout value)
        {
            if (_option->type == AVOptionType.AV_OPT_TYPE_CHANNEL_LAYOUT)
            {
                value = (AudioChannelLayout)(ulong)_option->default_val.i64;
                return true;
            }

            value = default;
            return false;
        }

        public bool TryGetDefaultValue(out bool value)
        {
            if (_option->type == AVOptionType.AV_OPT_TYPE_BOOL)
            {
                // Any nonzero stored number counts as true.
                value = _option->default_val.i64 != 0;
                return true;
            }

            value = default;
            return false;
        }

        /// <summary>
        /// Every integer-backed type stores its default in the i64 field, so formats and layouts
        /// are returned as raw numbers too. A colour is returned as 0xRRGGBBAA.
        /// </summary>
        public bool TryGetDefaultValue(out long value)
        {
            switch (_option->type)
            {
                case AVOptionType.AV_OPT_TYPE_COLOR:
                    // Colour options keep their default as a string, such as "black", parsed as
                    // FFmpeg does when it sets defaults.
                    var rgba = stackalloc byte[4];
                    // Passing -1 as the length parses up to the terminating null, and any
                    // non-negative result counts as success.
                    var parsed = lib.avutil.av_parse_color(rgba, _option->default_val.str, -1, null) >= 0;
                    // The bytes are packed from the most significant end after widening to long,
                    // so red 0x12, green 0x34, blue 0x56 and alpha 0x78 give 0x12345678, and an
                    // alpha of 0xFF in the top byte still gives a positive value.
                    value = parsed ? (long)rgba[0] << 24 | (long)rgba[1] << 16 | (long)rgba[2] << 8 | rgba[3] : default;
                    return parsed;
                case AVOptionType.AV_OPT_TYPE_FLAGS:
                case AVOptionType.AV_OPT_TYPE_INT:
                case AVOptionType.AV_OPT_TYPE_INT64:
                case AVOptionType.AV_OPT_TYPE_UINT64:
                // Constant entries keep their named value in the same i64 field.
                case AVOptionType.AV_OPT_TYPE_CONST:
                case AVOptionType.AV_OPT_TYPE_PIXEL_FMT:
                case AVOptionType.AV_OPT_TYPE_SAMPLE_FMT:
                case AVOptionType.AV_OPT_TYPE_CHANNEL_LAYOUT:
                case AVOptionType.AV_OPT_TYPE_BOOL:
                    value = _option->default_val.i64;
                    return true;
                default:
                    value = default;
                    return false;
            }
        }

        public bool TryGetDefaultValue(out ulong value)
        {
            switch (_option->type)
            {
                case AVOptionType.AV_OPT_TYPE_COLOR:
                    // The colour is parsed as for the signed value, 0xRRGGBBAA.
                    var parsed = TryGetDefaultValue(out long color);
                    // The packed colour fits in 32 bits and is never negative, so this cast leaves
                    // it unchanged, and a parse failure gives 0.
                    value = (ulong)color;
                    return parsed;
                case AVOptionType.AV_OPT_TYPE_FLAGS:
                case AVOptionType.AV_OPT_TYPE_INT:
                case AVOptionType.AV_OPT_TYPE_INT64:
                case AVOptionType.AV_OPT_TYPE_UINT64:
                case AVOptionType.AV_OPT_TYPE_CONST:
                case AVOptionType.AV_OPT_TYPE_PIXEL_FMT:
                case AVOptionType.AV_OPT_TYPE_SAMPLE_FMT:
                case AVOptionType.AV_OPT_TYPE_CHANNEL_LAYOUT:
                case AVOptionType.AV_OPT_TYPE_BOOL:
                    // Negative stored values wrap around, so -1 becomes ulong.MaxValue.
                    value = (ulong)_option->default_val.i64;
                    return true;
                default:
                    value = default;
                    return false;
            }
        }

        public bool TryGetDefaultValue(out string value)
        {
            if (_option->type == AVOptionType.AV_OPT_TYPE_STRING)
            {
                value = Utility.AsManagedString(_option->default_val.str);
                return true;
            }

            value = null;
            return false;
        }

        public bool TryGetDefaultValue(out float value)
        {
            switch (_option->type)
            {
                case AVOptionType.AV_OPT_TYPE_DOUBLE:
                case AVOptionType.AV_OPT_TYPE_FLOAT:
                    // Narrowing to float can lose precision, and a magnitude beyond the float
                    // range becomes infinity.
                    value = (float)_option->default_val.dbl;
                    return true;
                default:
                    value = default;
                    return false;
            }
        }

        public bool TryGetDefaultValue(out double value)
        {
            switch (_option->type)
            {
                case AVOptionType.AV_OPT_TYPE_DOUBLE:
                case AVOptionType.AV_OPT_TYPE_FLOAT:
                    value = _option->default_val.dbl;
                    return true;
                default:
                    value = default;
                    return false;
            }
        }

        public bool TryGetDefaultValue(out Rational value)
        {
            switch (_option->type)
            {
                case AVOptionType.AV_OPT_TYPE_VIDEO_RATE:
                    // Video rate options keep their default as a string, such as "25" or "ntsc".
                    AVRational rate;
                    // An unparsable string gives false with a default Rational.
                    var parsed = lib.avutil.av_parse_video_rate(&rate, _option->default_val.str) >= 0;
                    value = parsed ? new Rational(rate) : default;
                    return parsed;
                case AVOptionType.AV_OPT_TYPE_RATIONAL:
                    // Rational options keep their default as a double, made a fraction as FFmpeg
                    // does when it sets defaults.
                    value = new Rational(lib.avutil.av_d2q(_option->default_val.dbl, int.MaxValue));
                    return true;
                default:
                    value = default;
                    return false;
            }
        }

        #endregion


        /// <summary>
        /// A direct cast, so OptionType values must match the native type numbering.
        /// </summary>
        public OptionType Type => (OptionType)_option->type;


        public override string ToString() => Name;
    }
}
