using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text;
using FFmpeg;

namespace Dalledor.FFmpeg
{
    public sealed unsafe partial class ObjectOptions : IEnumerable<Option>
    {
        private readonly IPointerProvider _root;
        private readonly IPointerProvider _pointerProvider;


        /// <summary>
        ///   Sets an object option represents video rate by an option name.
        /// </summary>
        public void SetVideoRateValue(string name, Rational value, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            // The name is checked before the pointer is read, so a bad name reports an argument
            // error even when the owner has been released.
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));
            var pointer = SafeGetPointer();


            // Native code expects a null-terminated byte string. The converted copy lives only
            // until the end of this method, after the native call has returned.
            using var interop = new NativeString(Encoding.ASCII, name);
            SetVideoRateValueCore(pointer, (sbyte*)interop, value, flags);
        }

        /// <summary>
        ///   Sets an object option represents video rate.
        /// </summary>
        public void SetVideoRateValue(Option option, Rational value, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNotNull(option, nameof(option));
            // When an Option is passed, its native name is used directly, so no ASCII conversion
            // or temporary buffer is needed.
            var optionName = GetNativeOptionName(option);


            var pointer = SafeGetPointer();

            SetVideoRateValueCore(pointer, optionName, value, flags);
        }

        /// <summary>
        ///   Gets an object option represents video rate by an option name.
        /// </summary>
        public Rational GetVideoRateValue(string name, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));
            var pointer = SafeGetPointer();


            using var interop = new NativeString(Encoding.ASCII, name);
            return GetVideoRateValueCore(pointer, (sbyte*)interop, flags);
        }

        /// <summary>
        ///   Gets an object option represents video rate.
        /// </summary>
        public Rational GetVideoRateValue(Option option, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNotNull(option, nameof(option));
            var optionName = GetNativeOptionName(option);
            var pointer = SafeGetPointer();


            var result = GetVideoRateValueCore(pointer, optionName, flags);


            return result;
        }

        /// <summary>
        ///   Tries to get an object option represents video rate by an option name.
        /// </summary>
        public bool TryGetVideoRateValue(string name, out Rational value, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));
            // A Try method reports a released owner as false instead of throwing, and the out
            // value is left at its default.
            var pointer = UnsafeGetPointer();
            if (pointer == null)
            {
                value = default;
                return false;
            }


            // The name is converted only after the owner is known to be alive, so nothing is
            // allocated on the early false return.
            using var interop = new NativeString(Encoding.ASCII, name);


            var result = TryGetVideoRateValueCore(pointer, (sbyte*)interop, out value, flags);


            return result;
        }

        /// <summary>
        ///   Tries to get an object option represents video rate.
        /// </summary>
        public bool TryGetVideoRateValue(Option option, out Rational value, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNotNull(option, nameof(option));
            var pointer = UnsafeGetPointer();
            if (pointer == null)
            {
                value = default;
                return false;
            }


            // Here the name is read after the pointer check, so a released owner returns false
            // before the descriptor is touched.
            var optionName = GetNativeOptionName(option);
            var result = TryGetVideoRateValueCore(pointer, optionName, out value, flags);


            return result;
        }



        /// <summary>
        ///   Sets an object option represents sample format by an option name.
        /// </summary>
        public void SetSampleFormatValue(string name, SampleFormat value, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));
            var pointer = SafeGetPointer();


            using var interop = new NativeString(Encoding.ASCII, name);
            SetSampleFormatValueCore(pointer, (sbyte*)interop, value, flags);
        }

        /// <summary>
        ///   Sets an object option represents sample format.
        /// </summary>
        public void SetSampleFormatValue(Option option, SampleFormat value, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNotNull(option, nameof(option));
            var optionName = GetNativeOptionName(option);
            var pointer = SafeGetPointer();


            SetSampleFormatValueCore(pointer, optionName, value, flags);
        }

        /// <summary>
        ///   Gets an object option represents sample format by an option name.
        /// </summary>
        public SampleFormat GetSampleFormatValue(string name, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));
            var pointer = SafeGetPointer();


            using var interop = new NativeString(Encoding.ASCII, name);
            return GetSampleFormatValueCore(pointer, (sbyte*)interop, flags);
        }

        /// <summary>
        ///   Gets an object option represents sample format.
        /// </summary>
        public SampleFormat GetSampleFormatValue(Option option, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNotNull(option, nameof(option));
            var optionName = GetNativeOptionName(option);
            var pointer = SafeGetPointer();


            var result = GetSampleFormatValueCore(pointer, optionName, flags);


            return result;
        }

        /// <summary>
        ///   Tries to get an object option represents sample format by an option name.
        /// </summary>
        public bool TryGetSampleFormatValue(string name, out SampleFormat value, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));
            var pointer = UnsafeGetPointer();
            if (pointer == null)
            {
                value = default;
                return false;
            }


            using var interop = new NativeString(Encoding.ASCII, name);


            var result = TryGetSampleFormatValueCore(pointer, (sbyte*)interop, out value, flags);


            return result;
        }

        /// <summary>
        ///   Tries to get an object option represents sample format.
        /// </summary>
        public bool TryGetSampleFormatValue(Option option, out SampleFormat value, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNotNull(option, nameof(option));
            var pointer = UnsafeGetPointer();
            if (pointer == null)
            {
                value = default;
                return false;
            }


            var optionName = GetNativeOptionName(option);
            var result = TryGetSampleFormatValueCore(pointer, optionName, out value, flags);


            return result;
        }



        /// <summary>
        ///   Sets an object option represents floating-point number by an option name.
        /// </summary>
        public void SetDoubleValue(string name, double value, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));
            var pointer = SafeGetPointer();


            using var interop = new NativeString(Encoding.ASCII, name);
            SetDoubleValueCore(pointer, (sbyte*)interop, value, flags);
        }

        /// <summary>
        ///   Sets an object option represents floating-point number.
        /// </summary>
        public void SetDoubleValue(Option option, double value, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNotNull(option, nameof(option));
            var optionName = GetNativeOptionName(option);
            var pointer = SafeGetPointer();


            SetDoubleValueCore(pointer, optionName, value, flags);
        }

        /// <summary>
        ///   Gets an object option represents floating-point number by an option name.
        /// </summary>
        public double GetDoubleValue(string name, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));
            var pointer = SafeGetPointer();


            using var interop = new NativeString(Encoding.ASCII, name);
            return GetDoubleValueCore(pointer, (sbyte*)interop, flags);
        }

        /// <summary>
        ///   Gets an object option represents floating-point number.
        /// </summary>
        public double GetDoubleValue(Option option, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNotNull(option, nameof(option));
            var optionName = GetNativeOptionName(option);
            var pointer = SafeGetPointer();


            var result = GetDoubleValueCore(pointer, optionName, flags);


            return result;
        }

        /// <summary>
        ///   Tries to get an object option represents floating-point number by an option name.
        /// </summary>
        public bool TryGetDoubleValue(string name, out double value, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));
            var pointer = UnsafeGetPointer();
            if (pointer == null)
            {
                // On failure the value is zero, matching the other numeric Try methods.
                value = 0;
                return false;
            }


            using var interop = new NativeString(Encoding.ASCII, name);


            // The call goes to an overload taking a raw pointer and a name, not to the matching
            // Core method used by the other types.
            var result = TryGetDoubleValue(pointer, (sbyte*)interop, out value, flags);


            return result;
        }

        /// <summary>
        ///   Tries to get an object option represents floating-point number.
        /// </summary>
        public bool TryGetDoubleValue(Option option, out double value, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNotNull(option, nameof(option));
            var pointer = UnsafeGetPointer();
            if (pointer == null)
            {
                value = 0;
                return false;
            }


            var optionName = GetNativeOptionName(option);
            var result = TryGetDoubleValue(pointer, optionName, out value, flags);


            return result;
        }



        /// <summary>
        /// The public method returns the struct itself, so a foreach over ObjectOptions does not
        /// box it. The interface overloads below box it.
        /// </summary>
        public Enumerator GetEnumerator() => new Enumerator(this);

        IEnumerator<Option> IEnumerable<Option>.GetEnumerator() => GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();


        [EditorBrowsable(EditorBrowsableState.Never)]
        public partial struct Enumerator : IEnumerator<Option>
        {
            private readonly ObjectOptions _sequence;
            private AVOption* _current;
            private bool _notDone;


            internal Enumerator(ObjectOptions sequence)
            {
                _sequence = sequence;
                _current = null;
                // When the owner is already released, enumeration is marked as done from the start
                // and yields nothing.
                _notDone = !(null == sequence.UnsafeGetPointer());
            }

            public Option Current
            {
                // Each native descriptor maps to one shared Option wrapper kept by the library
                // lookup, not to a new object on every step.
                get => Library.OptionsLookup.GetRequiredWrapper(_current);
            }

            object IEnumerator.Current
            {
                get => Current;
            }

            /// <summary>
            /// Reset sets the enumerator as not done even if the owner was released after
            /// construction, so liveness is checked again only where MoveNext does it.
            /// </summary>
            public void Reset()
            {
                _current = null;
                _notDone = true;
            }

            /// <summary>
            /// The enumerator owns no native memory; the descriptors belong to the native class.
            /// </summary>
            public void Dispose()
            {
                // Nothing to do
            }
        }



        /// <summary>
        ///   Sets an object option represents an image size by an option name.
        /// </summary>
        public void SetImageSizeValue(string name, int width, int height, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));
            var pointer = SafeGetPointer();


            using var interop = new NativeString(Encoding.ASCII, name);
            SetImageSizeValueCore(pointer, (sbyte*)interop, width, height, flags);
        }

        /// <summary>
        ///   Sets an object option represents an image size.
        /// </summary>
        public void SetImageSizeValue(Option option, int width, int height, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNotNull(option, nameof(option));
            var optionName = GetNativeOptionName(option);
            var pointer = SafeGetPointer();


            SetImageSizeValueCore(pointer, optionName, width, height, flags);
        }

        /// <summary>
        ///   Gets an object option represents an image size by an option name.
        /// </summary>
        public void GetImageSizeValue(string name, out int width, out int height, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));
            var pointer = SafeGetPointer();


            using var interop = new NativeString(Encoding.ASCII, name);
            GetImageSizeValueCore(pointer, (sbyte*)interop, out width, out height, flags);
        }

        /// <summary>
        ///   Gets an object option represents an image size.
        /// </summary>
        public void GetImageSizeValue(Option option, out int width, out int height, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNotNull(option, nameof(option));
            var optionName = GetNativeOptionName(option);
            var pointer = SafeGetPointer();


            GetImageSizeValueCore(pointer, optionName, out width, out height, flags);
        }

        /// <summary>
        ///   Tries to get an object option represents an image size by an option name.
        /// </summary>
        public bool TryGetImageSizeValue(string name, out int width, out int height, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));
            var pointer = UnsafeGetPointer();
            if (pointer == null)
            {
                // Both sizes are zero when the owner is released, so callers never see
                // uninitialised values.
                width = 0;
                height = 0;
                return false;
            }


            using var interop = new NativeString(Encoding.ASCII, name);


            var result = TryGetImageSizeValueCore(pointer, (sbyte*)interop, out width, out height, flags);


            return result;
        }

        /// <summary>
        ///   Tries to get an object option represents an image size.
        /// </summary>
        public bool TryGetImageSizeValue(Option option, out int width, out int height, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNotNull(option, nameof(option));
            var pointer = UnsafeGetPointer();
            if (pointer == null)
            {
                height = 0;
                width = 0;
                return false;
            }


            var optionName = GetNativeOptionName(option);
            var result = TryGetImageSizeValueCore(pointer, optionName, out width, out height, flags);


            return result;
        }



        /// <summary>
        ///   Sets an object option represents an <see langword="int64" /> by an option name.
        /// </summary>
        public void SetIntegerValue(string name, long value, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));
            var pointer = SafeGetPointer();


            using var interop = new NativeString(Encoding.ASCII, name);
            SetIntegerValueCore(pointer, (sbyte*)interop, value, flags);
        }

        /// <summary>
        ///   Sets an object option represents an <see langword="int64" />.
        /// </summary>
        public void SetIntegerValue(Option option, long value, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNotNull(option, nameof(option));
            var optionName = GetNativeOptionName(option);
            var pointer = SafeGetPointer();


            SetIntegerValueCore(pointer, optionName, value, flags);
        }

        /// <summary>
        ///   Gets an object option represents an <see langword="int64" /> by an option name.
        /// </summary>
        public long GetIntegerValue(string name, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));
            var pointer = SafeGetPointer();


            using var interop = new NativeString(Encoding.ASCII, name);
            return GetIntegerValueCore(pointer, (sbyte*)interop, flags);
        }

        /// <summary>
        ///   Gets an object option represents an <see langword="int64" />.
        /// </summary>
        public long GetIntegerValue(Option option, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNotNull(option, nameof(option));
            var optionName = GetNativeOptionName(option);
            var pointer = SafeGetPointer();


            var result = GetIntegerValueCore(pointer, optionName, flags);


            return result;
        }

        /// <summary>
        ///   Tries to get an object option represents an <see langword="int64" /> by an option name.
        /// </summary>
        public bool TryGetIntegerValue(string name, out long value, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));
            var pointer = UnsafeGetPointer();
            if (pointer == null)
            {
                value = 0;
                return false;
            }


            using var interop = new NativeString(Encoding.ASCII, name);


            var result = TryGetIntegerValueCore(pointer, (sbyte*)interop, out value, flags);


            return result;
        }

        /// <summary>
        ///   Tries to get an object option represents an <see langword="int64" />.
        /// </summary>
        public bool TryGetIntegerValue(Option option, out long value, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNotNull(option, nameof(option));
            var pointer = UnsafeGetPointer();
            if (pointer == null)
            {
                value = 0;
                return false;
            }


            var optionName = GetNativeOptionName(option);
            var result = TryGetIntegerValueCore(pointer, optionName, out value, flags);


            return result;
        }



        /// <summary>
        ///   Sets an object option represents a pixel format by an option name.
        /// </summary>
        public void SetPixelFormatValue(string name, PixelFormat value, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));
            var pointer = SafeGetPointer();


            using var interop = new NativeString(Encoding.ASCII, name);
            SetPixelFormatValueCore(pointer, (sbyte*)interop, value, flags);
        }

        /// <summary>
        ///   Sets an object option represents a pixel format.
        /// </summary>
        public void SetPixelFormatValue(Option option, PixelFormat value, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNotNull(option, nameof(option));
            var optionName = GetNativeOptionName(option);
            var pointer = SafeGetPointer();


            SetPixelFormatValueCore(pointer, optionName, value, flags);
        }

        /// <summary>
        ///   Gets an object option represents a pixel format by an option name.
        /// </summary>
        public PixelFormat GetPixelFormatValue(string name, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));
            var pointer = SafeGetPointer();


            using var interop = new NativeString(Encoding.ASCII, name);
            return GetPixelFormatValueCore(pointer, (sbyte*)interop, flags);
        }

        /// <summary>
        ///   Gets an object option represents a pixel format.
        /// </summary>
        public PixelFormat GetPixelFormatValue(Option option, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNotNull(option, nameof(option));
            var optionName = GetNativeOptionName(option);
            var pointer = SafeGetPointer();


            var result = GetPixelFormatValueCore(pointer, optionName, flags);


            return result;
        }

        /// <summary>
        ///   Tries to get an object option represents a pixel format by an option name.
        /// </summary>
        public bool TryGetPixelFormatValue(string name, out PixelFormat value, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));
            var pointer = UnsafeGetPointer();
            if (pointer == null)
            {
                value = default;
                return false;
            }


            using var interop = new NativeString(Encoding.ASCII, name);


            var result = TryGetPixelFormatValue(pointer, (sbyte*)interop, out value, flags);


            return result;
        }

        /// <summary>
        ///   Tries to get an object option represents a pixel format.
        /// </summary>
        public bool TryGetPixelFormatValue(Option option, out PixelFormat value, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNotNull(option, nameof(option));
            var pointer = UnsafeGetPointer();
            if (pointer == null)
            {
                value = default;
                return false;
            }


            var optionName = GetNativeOptionName(option);
            var result = TryGetPixelFormatValue(pointer, optionName, out value, flags);


            return result;
        }



        /// <summary>
        ///   Sets an object option represents a string by an option name.
        /// </summary>
        public void SetStringValue(string name, string value, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));
            var pointer = SafeGetPointer();


            using var interop = new NativeString(Encoding.ASCII, name);
            SetStringValueCore(pointer, (sbyte*)interop, value, flags);
        }

        /// <summary>
        ///   Sets an object option represents a string.
        /// </summary>
        public void SetStringValue(Option option, string value, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNotNull(option, nameof(option));
            var optionName = GetNativeOptionName(option);
            var pointer = SafeGetPointer();


            SetStringValueCore(pointer, optionName, value, flags);
        }

        /// <summary>
        ///   Gets an object option represents a string by an option name.
        /// </summary>
        public string GetStringValue(string name, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));
            var pointer = SafeGetPointer();


            using var interop = new NativeString(Encoding.ASCII, name);
            return GetStringValueCore(pointer, (sbyte*)interop, flags);
        }

        /// <summary>
        ///   Gets an object option represents a string.
        /// </summary>
        public string GetStringValue(Option option, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNotNull(option, nameof(option));
            var optionName = GetNativeOptionName(option);
            var pointer = SafeGetPointer();


            var result = GetStringValueCore(pointer, optionName, flags);


            return result;
        }

        /// <summary>
        ///   Tries to get an object option represents a string by an option name.
        /// </summary>
        public bool TryGetStringValue(string name, out string value, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));
            var pointer = UnsafeGetPointer();
            if (pointer == null)
            {
                // A released owner yields a null string, not an empty one.
                value = null;
                return false;
            }


            using var interop = new NativeString(Encoding.ASCII, name);


            var result = TryGetStringValueCore(pointer, (sbyte*)interop, out value, flags);


            return result;
        }

        /// <summary>
        ///   Tries to get an object option represents a string.
        /// </summary>
        public bool TryGetStringValue(Option option, out string value, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNotNull(option, nameof(option));
            var pointer = UnsafeGetPointer();
            if (pointer == null)
            {
                value = null;
                return false;
            }


            var optionName = GetNativeOptionName(option);
            var result = TryGetStringValueCore(pointer, optionName, out value, flags);


            return result;
        }



        /// <summary>
        ///   Sets an object option represents rational number by an option name.
        /// </summary>
        public void SetRationalValue(string name, Rational value, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));
            var pointer = SafeGetPointer();


            using var interop = new NativeString(Encoding.ASCII, name);
            SetRationalValueCore(pointer, (sbyte*)interop, value, flags);
        }

        /// <summary>
        ///   Sets an object option represents rational number.
        /// </summary>
        public void SetRationalValue(Option option, Rational value, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNotNull(option, nameof(option));
            var optionName = GetNativeOptionName(option);
            var pointer = SafeGetPointer();


            SetRationalValueCore(pointer, optionName, value, flags);
        }

        /// <summary>
        ///   Gets an object option represents rational number by an option name.
        /// </summary>
        public Rational GetRationalValue(string name, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));
            var pointer = SafeGetPointer();


            using var interop = new NativeString(Encoding.ASCII, name);
            return GetRationalValueCore(pointer, (sbyte*)interop, flags);
        }

        /// <summary>
        ///   Gets an object option represents rational number.
        /// </summary>
        public Rational GetRationalValue(Option option, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNotNull(option, nameof(option));
            var optionName = GetNativeOptionName(option);
            var pointer = SafeGetPointer();


            var result = GetRationalValueCore(pointer, optionName, flags);


            return result;
        }

        /// <summary>
        ///   Tries to get an object option represents rational number by an option name.
        /// </summary>
        public bool TryGetRationalValue(string name, out Rational value, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));
            var pointer = UnsafeGetPointer();
            if (pointer == null)
            {
                value = default;
                return false;
            }


            using var interop = new NativeString(Encoding.ASCII, name);


            var result = TryGetRationalValueCore(pointer, (sbyte*)interop, out value, flags);


            return result;
        }

        /// <summary>
        ///   Tries to get an object option represents rational number.
        /// </summary>
        public bool TryGetRationalValue(Option option, out Rational value, OptionSearchFlags flags = OptionSearchFlags.None)
        {
            Verify.Argument.IsNotNull(option, nameof(option));
            var pointer = UnsafeGetPointer();
            if (pointer == null)
            {
                value = default;
                return false;
            }


            var optionName = GetNativeOptionName(option);
            var result = TryGetRationalValueCore(pointer, optionName, out value, flags);


            return result;
        }



        /// <summary>
        /// A container with no separate root is its own root, and UnsafeGetPointer then reads a
        /// single pointer.
        /// </summary>
        internal ObjectOptions(IPointerProvider pointerProvider) : this(pointerProvider, pointerProvider)
        { }

        /// <summary>
        /// The root decides whether the child pointer may be read at all. The child provider
        /// supplies the object whose options are accessed.
        /// </summary>
        internal ObjectOptions(IPointerProvider root, IPointerProvider pointerProvider)
        {
            _root = root;
            _pointerProvider = pointerProvider;
        }


        /// <summary>
        /// A non-null pointer is returned only while the owning root is alive. When this collection
        /// belongs to the root itself, its own pointer is the answer. For a child, the root is
        /// checked first, because a child pointer read after the root was released would point into
        /// freed memory.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void* UnsafeGetPointer() =>
            _root == _pointerProvider
            ? _pointerProvider.Pointer
            : _root.Pointer == null
              ? null
              : _pointerProvider.Pointer;

        /// <summary>
        /// Throwing here turns a released owner into a managed exception instead of passing a null
        /// object to native code. Set and Get overloads rely on this, while Try overloads call
        /// UnsafeGetPointer and return false instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void* SafeGetPointer()
        {
            var pointer = UnsafeGetPointer();
            if (pointer == null)
            {
                throw new InvalidOperationException("Options owner was released.");
            }
            return pointer;
        }

        /// <summary>
        /// The name pointer comes from the native descriptor, so no managed string is built and
        /// nothing needs disposing. It stays valid only as long as the descriptor it was read from.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static sbyte* GetNativeOptionName(Option option) => option.Pointer->name;


        /// <summary>
        /// A released owner prints as "(empty)" instead of throwing. Otherwise options are listed
        /// as name=value pairs separated by ';', and options still at their default are skipped.
        /// </summary>
        public override string ToString()
        {
            var c = UnsafeGetPointer();
            return c == null ? "(empty)" : Serialize(OptionFlags.None, OptionSerializationFlags.SkipDefaults, '=', ';');
        }
    }
}
