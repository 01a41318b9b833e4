using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using FFmpeg;
using Dalledor.FFmpeg.Common;

namespace Dalledor.FFmpeg
{
    /// <summary>
    /// Represents an input media device.
    /// </summary>
    public sealed unsafe class InputDevice : DeviceBase
    {
        /// <summary>
        /// The type comes from the caller, not from the native device info.
        /// </summary>
        internal InputDevice(InputDeviceType type, AVDeviceInfo* info)
            : base(info)
        {
            Type = type;
        }

        /// <summary>
        /// Gets a type of the device.
        /// </summary>
        public InputDeviceType Type { get; }
    }

    /// <summary>
    /// Represents an input media devices collection.
    /// </summary>
    public sealed unsafe class InputDevices : IReadOnlyList<InputDevice>
    {
        /// <summary>
        /// Never null. It is the shared empty array when there are no devices.
        /// </summary>
        private readonly InputDevice[] _devices;

        private InputDevices()
        {
            // Used only for the Empty instance.
            _devices = Preallocated<InputDevice>.EmptyArray;
        }

        internal InputDevices(InputDeviceType type, AVDeviceInfoList* list)
        {
            // A null list yields an empty collection, and DefaultDevice stays null.
            if (list == default)
            {
                _devices = Preallocated<InputDevice>.EmptyArray;
            }
            else
            {
                // One wrapper per native entry, all built here. After this the collection keeps no
                // reference to the list.
                _devices = new InputDevice[list->nb_devices];

                for (int i = 0; i < _devices.Length; i++)
                {
                    _devices[i] = new(type, list->devices[i]);
                }

                // default_device is an index. A negative value, such as -1, or one past the end
                // leaves DefaultDevice null instead of throwing.
                if (list->default_device >= 0 && list->default_device < list->nb_devices)
                {
                    DefaultDevice = _devices[list->default_device];
                }
            }

        }

        /// <summary>
        /// Gets a default device in collection.
        /// </summary>
        public InputDevice? DefaultDevice { get; }

        /// <summary>
        /// Gets an input device at the specified index.
        /// </summary>
        /// <param name="index">Zero base index of the device to get.</param>
        /// <returns>Device at the specified index.</returns>
        public InputDevice this[int index]            
            => _devices[index];

        /// <summary>
        /// Gets a count of input devices in collection.
        /// </summary>
        public int Count => _devices.Length;

        /// <summary>
        /// Gets enumerator over all input devices in current collection.
        /// </summary>
        /// <returns></returns>
        public ArrayEnumerator<InputDevice> GetEnumerator()
            => new(_devices);

        /// <summary>
        /// The interface paths box the struct enumerator from GetEnumerator.
        /// </summary>
        IEnumerator<InputDevice> IEnumerable<InputDevice>.GetEnumerator()
            => GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator()
            => GetEnumerator();

        /// <summary>
        /// Represents an empty collection of input media devices.
        /// </summary>
        internal static InputDevices Empty { get; } = new();
    }

    /// <summary>
    /// Represents a repository of types that are used to read or write media devices.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed unsafe partial class OutputDeviceTypesRepository : IEnumerable<OutputDeviceType>
    {
        private readonly StaticWrappersLookup<AVOutputFormat, OutputDeviceType> _lookup;

        /// <summary>
        /// The media type selects which native device iterator the enumerator walks. Only Video and
        /// Audio are accepted, and this is checked when GetEnumerator is called.
        /// </summary>
        internal OutputDeviceTypesRepository(MediaType mediaType)
        {
            MediaType = mediaType;
            _lookup = new(CreateWrapper);
        }

        /// <summary>
        /// Every wrapper gets this repository's media type, not one read from the format.
        /// </summary>
        private OutputDeviceType CreateWrapper(nint format)
            => new((AVOutputFormat*)format, MediaType);

        private MediaType MediaType { get; }

        /// <summary>
        /// Nullable result, unlike GetRequiredOutputDeviceType.
        /// </summary>
        internal OutputDeviceType? GetOutputDeviceType(AVOutputFormat* format)
            => _lookup.GetWrapper(format);

        internal OutputDeviceType GetRequiredOutputDeviceType(AVOutputFormat* format)
            => _lookup.GetRequiredWrapper(format);

        /// <summary>
        /// Gets enumerator over all output device types.
        /// </summary>
        /// <returns>An iterator over all output device types.</returns>
        public Enumerator GetEnumerator()
            => new(this);

        IEnumerator<OutputDeviceType> IEnumerable<OutputDeviceType>.GetEnumerator()
            => GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator()
            => GetEnumerator();

        /// <summary>
        /// Repository enumerator.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public partial struct Enumerator : IEnumerator<OutputDeviceType>
        {
            /// <summary>
            /// The native next-device function. Passing null returns the first device type, passing
            /// a type returns the one after it, and a null result marks the end.
            /// </summary>
            private readonly unsafe delegate* unmanaged[Cdecl]<AVOutputFormat*, AVOutputFormat*> _getNext;
            private AVOutputFormat* _current;

            /// <summary>
            /// Any media type other than Video or Audio throws ArgumentException while the
            /// enumerator is being constructed.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            private static unsafe delegate* unmanaged[Cdecl]<AVOutputFormat*, AVOutputFormat*> GetNext(MediaType mediaType)
                => mediaType switch
                {
                    MediaType.Video => lib.avdevice.av_output_video_device_next,
                    MediaType.Audio => lib.avdevice.av_output_audio_device_next,
                    _ => throw new ArgumentException("Invalid media type.", nameof(mediaType)),
                };

            internal Enumerator(OutputDeviceTypesRepository repository)
            {
                Repository = repository;
                _getNext = GetNext(repository.MediaType);
                // A null position makes the first move ask the native iterator for the first
                // device type.
                _current = default;
                Current = null;
            }

            private OutputDeviceTypesRepository Repository { get; }

            /// <summary>
            /// Gets an iterator current output device type.
            /// </summary>
            public OutputDeviceType Current { get; private set; }

            object IEnumerator.Current => Current;

            /// <summary>
            /// Resets the iterator.
            /// </summary>
            public void Reset()
            {
                // Clearing both fields makes the next move start again from the first device type.
                _current = default;
                Current = null;
            }

            /// <summary>
            /// Disposes the iterator.
            /// </summary>
            [EditorBrowsable(EditorBrowsableState.Never)]
            public void Dispose()
            {
            }
        }
    }

    /// <summary>
    /// Represents a repository of types that are used to read or write media devices.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed unsafe partial class InputDeviceTypesRepository : IEnumerable<InputDeviceType>
    {
        private readonly StaticWrappersLookup<AVInputFormat, InputDeviceType> _lookup;

        /// <summary>
        /// The media type selects which native device iterator the enumerator walks. Only Video and
        /// Audio are accepted, and this is checked when GetEnumerator is called.
        /// </summary>
        internal InputDeviceTypesRepository(MediaType mediaType)
        {
            MediaType = mediaType;
            _lookup = new(GetWrapper);
        }

        /// <summary>
        /// Every wrapper gets this repository's media type, not one read from the format.
        /// </summary>
        private InputDeviceType GetWrapper(nint format)
            => new((AVInputFormat*)format, MediaType);

        private MediaType MediaType { get; }

        /// <summary>
        /// Nullable result, unlike GetRequiredInputDeviceType.
        /// </summary>
        internal InputDeviceType? GetInputDeviceType(AVInputFormat* format)
            => _lookup.GetWrapper(format);

        internal InputDeviceType GetRequiredInputDeviceType(AVInputFormat* format)
            => _lookup.GetRequiredWrapper(format);

        /// <summary>
        /// Gets enumerator over all input device types.
        /// </summary>
        /// <returns>An iterator over all input device types.</returns>
        public Enumerator GetEnumerator()
            => new(this);

        IEnumerator<InputDeviceType> IEnumerable<InputDeviceType>.GetEnumerator()
            => GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator()
            => GetEnumerator();

        /// <summary>
        /// Repository enumerator.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public partial struct Enumerator : IEnumerator<InputDeviceType>
        {
            /// <summary>
            /// The native next-device function. Passing null returns the first device type, passing
            /// a type returns the one after it, and a null result marks the end.
            /// </summary>
            private readonly unsafe delegate* unmanaged[Cdecl]<AVInputFormat*, AVInputFormat*> _getNext;
            private AVInputFormat* _current;

            /// <summary>
            /// Any media type other than Video or Audio throws ArgumentException while the
            /// enumerator is being constructed.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            private static unsafe delegate* unmanaged[Cdecl]<AVInputFormat*, AVInputFormat*> GetNext(MediaType mediaType)
                => mediaType switch
                {
                    MediaType.Video => lib.avdevice.av_input_video_device_next,
                    MediaType.Audio => lib.avdevice.av_input_audio_device_next,
                    _ => throw new ArgumentException("Invalid media type.", nameof(mediaType)),
                };

            internal Enumerator(InputDeviceTypesRepository repository)
            {
                Repository = repository;
                _getNext = GetNext(repository.MediaType);
                // A null position makes the first move ask the native iterator for the first
                // device type.
                _current = default;
                Current = null;
            }

            private InputDeviceTypesRepository Repository { get; }

            /// <summary>
            /// Gets an iterator current input device type.
            /// </summary>
            public InputDeviceType Current { get; private set; }

            object IEnumerator.Current => Current;

            /// <summary>
            /// Resets the iterator.
            /// </summary>
            public void Reset()
            {
                // Clearing both fields makes the next move start again from the first device type.
                _current = default;
                Current = null;
            }

            /// <summary>
            /// Disposes the iterator.
            /// </summary>
            [EditorBrowsable(EditorBrowsableState.Never)]
            public void Dispose()
            {
            }
        }
    }

    /// <summary>
    /// Represents a media output device type.
    /// </summary>
    public unsafe class OutputDeviceType : OutputFormat
    {
        internal OutputDeviceType(AVOutputFormat* format, MediaType mediaType)
            : base(format)
        {
            // Records the media type of the repository that created it, which is the list this
            // type was enumerated from.
            MediaType = mediaType;
        }

        /// <summary>
        /// Gets a <see cref="Dalledor.FFmpeg.MediaType"/> of the device type which is used in creation.
        /// </summary>
        public MediaType MediaType { get; }
    }

    /// <summary>
    /// Represents a media input device type.
    /// </summary>
    public unsafe class InputDeviceType : InputFormat
    {
        internal InputDeviceType(AVInputFormat* format, MediaType mediaType)
            : base(format)
        {
            // Records the media type of the repository that created it, which is the list this
            // type was enumerated from.
            MediaType = mediaType;
        }

        /// <summary>
        /// Gets a <see cref="Dalledor.FFmpeg.MediaType"/> of the device type which is used in creation.
        /// </summary>
        public MediaType MediaType { get; }
    }
}
