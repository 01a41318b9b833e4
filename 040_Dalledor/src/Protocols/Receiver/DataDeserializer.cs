/*
 * Turns raw byte segments into typed values for a fixed set of built-in types and for any enum. A
 * static table maps each supported type to a deserializer object, and GetDefault fetches the entry
 * for T. For an enum, GetDefault builds a deserializer on first request by wrapping the entry for
 * the enum's underlying integer type in a conversion, then caches it. The two private
 * delegate-based classes behind the Create factories check that the segment length matches their
 * declared size exactly before parsing. ConverterDeserializer chains an inner deserializer with a
 * conversion.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Dalledor.Protocols.Receiver
{
    public static class DataDeserializer
    {
        /// <summary>
        /// Enum deserializers are built lazily, one per enum type. They are only read and written
        /// inside the lock in GetDefault.
        /// </summary>
        private static readonly Dictionary<Type, object> _enumDeserializers = new Dictionary<Type, object>();

        /// <summary>
        /// Values are stored as object and cast back to IDataDeserializer&lt;T&gt; in GetDefault.
        /// Numeric entries use BitConverter, so they read in the platform's byte order. The width
        /// given to Create must match the bytes that BitConverter reads. DateTime is read as an
        /// 8-byte Int64 tick count. The table contains all eight integral types, so the lookup in
        /// GetDefault finds an entry for any enum's underlying type.
        /// </summary>
        private static readonly Dictionary<Type, object> _deserializers = new Dictionary<Type, object>
        {
            // Primitive types.
            { typeof(bool),   DataDeserializer.Create<bool>(BitConverter.ToBoolean, 1) },
            { typeof(byte),   DataDeserializer.Create<byte>(data => data.Array[data.Offset], 1) },
            { typeof(sbyte),  DataDeserializer.Create<sbyte>(data => (sbyte)data.Array[data.Offset], 1) },
            { typeof(short),  DataDeserializer.Create<short>(BitConverter.ToInt16, 2) },
            { typeof(ushort), DataDeserializer.Create<ushort>(BitConverter.ToUInt16, 2) },
            { typeof(int),    DataDeserializer.Create<int>(BitConverter.ToInt32, 4) },
            { typeof(uint),   DataDeserializer.Create<uint>(BitConverter.ToUInt32, 4) },
            { typeof(long),   DataDeserializer.Create<long>(BitConverter.ToInt64, 8) },
            { typeof(ulong),  DataDeserializer.Create<ulong>(BitConverter.ToUInt64, 8) },
            { typeof(float),  DataDeserializer.Create<float>(BitConverter.ToSingle, 4) },
            { typeof(double), DataDeserializer.Create<double>(BitConverter.ToDouble, 8) },
            { typeof(char),   DataDeserializer.Create<char>(BitConverter.ToChar, 2) },

            { typeof(string),    StringDataDeserializer.Default },
            { typeof(Guid),      new GuidDeserializer() },
            { typeof(DateTime),  DataDeserializer.Create<DateTime>((a, o) => new DateTime(BitConverter.ToInt64(a, o)), 8) },

            { typeof(Primitives.Point),           new PointDeserializer() },
            { typeof(Primitives.PointF),          new PointFDeserializer() },
            { typeof(Primitives.PointD),          new PointDDeserializer() },
            { typeof(Primitives.Size),            new SizeDeserializer() },
            { typeof(Primitives.SizeF),           new SizeFDeserializer() },
            { typeof(Primitives.SizeD),           new SizeDDeserializer() },
            { typeof(Primitives.Rectangle),       new RectangleDeserializer() },
            { typeof(Primitives.RectangleF),      new RectangleFDeserializer() },
            { typeof(Primitives.RectangleD),      new RectangleDDeserializer() },
        };

        /// <summary>
        /// Wraps a parser that receives the whole segment, for example one that indexes data.Array
        /// at data.Offset directly.
        /// </summary>
        public static IDataDeserializer<T> Create<T>(Converter<ArraySegment<byte>, T> parseFunc, Int32 size)
        {
            return new DelegateDataDeserializer1<T>(parseFunc, size);
        }

        /// <summary>
        /// Wraps a parser shaped like the BitConverter methods (array, start index), so those
        /// methods can be passed as method groups.
        /// </summary>
        public static IDataDeserializer<T> Create<T>(Func<Byte[], Int32, T> parseFunc, Int32 size)
        {
            return new DelegateDataDeserializer2<T>(parseFunc, size);
        }

        /// <summary>
        /// Returns the table entry for non-enum types. For enums it returns a cached or newly built
        /// converting deserializer. Any other type throws NotSupportedException.
        /// </summary>
        public static IDataDeserializer<T> GetDefault<T>()
        {
            Type type = typeof(T);

            if (type.IsEnum)
            {
                // The check for a cached entry and the Add after it run under one lock, so two
                // threads cannot both build and add the same enum type.
                lock (_enumDeserializers)
                {
                    Object instance;
                    if (_enumDeserializers.TryGetValue(type, out instance))
                    {
                        if (instance is IDataDeserializer<T> deserializer)
                        {
                            return deserializer;
                        }
                    }

                    // Compiles a lambda that casts the underlying value to the enum. For an enum
                    // declared with ushort as its base type, this yields a Converter<ushort,
                    // TheEnum> over a 2-byte ushort read.
                    Type underlyingType = type.GetEnumUnderlyingType();
                    ParameterExpression parameter = Expression.Parameter(underlyingType);
                    UnaryExpression convert = Expression.Convert(parameter, type);
                    Type delegateType = typeof(Converter<,>).MakeGenericType(underlyingType, type);
                    Delegate converter = Expression.Lambda(delegateType, convert, parameter).Compile();

                    // Uses reflection to construct ConverterDeserializer<enum, underlying> with
                    // the underlying type's table entry, because the closed generic types are only
                    // known at run time.
                    IDataDeserializer<T> result = (IDataDeserializer<T>)typeof(ConverterDeserializer<,>).MakeGenericType(type, underlyingType)
                        .GetConstructor(new[] { typeof(IDataDeserializer<>).MakeGenericType(underlyingType), delegateType })
                        .Invoke(new Object[] { _deserializers[underlyingType], converter });
                    _enumDeserializers.Add(type, result);

                    return result;
                }
            }
            else
            {
                if (_deserializers.TryGetValue(type, out Object instance))
                {
                    if (instance is IDataDeserializer<T> deserializer)
                    {
                        return deserializer;
                    }
                }
            }

            // Reached when a non-enum type has no table entry, or its entry is not an
            // IDataDeserializer<T>.
            throw new NotSupportedException(String.Format("Type {0} is not supported.", type.Name));
        }

        #region DelegateDataDeserializer1<T>

        /// <summary>
        /// Fixed-size deserializer whose parser takes the segment itself. FixedSize reports the
        /// size passed in.
        /// </summary>
        private sealed class DelegateDataDeserializer1<T> : IDataDeserializer<T>
        {
            private readonly Converter<ArraySegment<Byte>, T> _parseFunc;
            private readonly Int32 _size;

            public DelegateDataDeserializer1(Converter<ArraySegment<Byte>, T> parseFunc, Int32 size)
            {
                Verify.Argument.IsNotNull(parseFunc, nameof(parseFunc));

                _parseFunc = parseFunc;
                FixedSize = _size = size;
            }

            public Int32? FixedSize { get; }

            public T Deserialize(ArraySegment<Byte> data)
            {
                // The segment must be exactly the declared size, neither shorter nor longer. A
                // receiver is expected to slice data to FixedSize before calling.
                Verify.Argument.IsTrue(data.Count == this._size, nameof(data), "Invalid data size.");

                return _parseFunc(data);
            }
        }

        #endregion

        #region DelegateDataDeserializer2<T>

        /// <summary>
        /// Same as the segment-based variant, except that the parser gets the backing array and the
        /// start offset.
        /// </summary>
        private sealed class DelegateDataDeserializer2<T> : IDataDeserializer<T>
        {
            private readonly Func<Byte[], Int32, T> _parseFunc;
            private readonly Int32 _size;

            public DelegateDataDeserializer2(Func<Byte[], Int32, T> parseFunc, Int32 size)
            {
                Verify.Argument.IsNotNull(parseFunc, nameof(parseFunc));

                _parseFunc = parseFunc;
                FixedSize = _size = size;
            }

            public Int32? FixedSize { get; }

            public T Deserialize(ArraySegment<Byte> data)
            {
                Verify.Argument.IsTrue(data.Count == this._size, nameof(data), "Invalid data size.");

                return _parseFunc(data.Array, data.Offset);
            }
        }

        #endregion

        #region ConverterDeserializer<T, V>

        /// <summary>
        /// Deserializes a V with the inner deserializer, then converts it to T.
        /// </summary>
        private sealed class ConverterDeserializer<T, V> : IDataDeserializer<T>
        {
            private readonly IDataDeserializer<V> _deserializer;
            private readonly Converter<V, T> _converter;

            public ConverterDeserializer(IDataDeserializer<V> deserializer, Converter<V, T> converter)
            {
                Verify.Argument.IsNotNull(deserializer, nameof(deserializer));
                Verify.Argument.IsNotNull(converter, nameof(converter));

                _deserializer = deserializer;
                _converter = converter;
                // FixedSize is taken from the inner deserializer, so a wrapped enum keeps the byte
                // width of its underlying type.
                FixedSize = deserializer.FixedSize;
            }

            public Int32? FixedSize { get; }

            public T Deserialize(ArraySegment<Byte> buffer)
            {
                return _converter(_deserializer.Deserialize(buffer));
            }
        }

        #endregion
    }
}
