/*
 * Supplies the default serializers that turn values into bytes inside an ArraySegment. Primitives,
 * strings, Guid, DateTime and the geometry types come from a static table filled once when the
 * class loads and only read afterwards. Enum types are not in that table. On first request,
 * GetDefault compiles a cast from the enum to its underlying integer type and wraps that integer
 * type's table serializer. It then caches the result under a lock, so later calls reuse it. Any
 * other type raises NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using Dalledor.Framework;
using Dalledor.Primitives;

namespace Dalledor.Protocols.Sender
{
  /// <summary>
  /// Provides serialization functionality.
  /// </summary>
  public static class DataSerializer
  {
    /// <summary>
    /// Wraps a delegate that writes into the whole segment; the given size is reported both as
    /// FixedSize and as every Measure result.
    /// </summary>
    private static IDataSerializer<T> CreateSerializer<T>(Action<T, ArraySegment<byte>> serialize, int size)
    {
      return new DataSerializer1<T>(serialize, size);
    }
    /// <summary>
    /// Wraps a delegate that takes the array and a start offset; the segment's Count is never
    /// passed, so the caller must supply at least size bytes.
    /// </summary>
    private static IDataSerializer<T> CreateSerializer<T>(Action<T, byte[], int> serialize, int size)
    {
      return new DataSerializer2<T>(serialize, size);
    }

    /// <summary>
    /// Holds enum serializers built on demand, keyed by enum type; GetDefault reads and writes it
    /// only while locked on this dictionary.
    /// </summary>
    private static readonly Dictionary<Type, object> _enumSerializers = new Dictionary<Type, object>();
    /// <summary>
    /// Sizes are fixed per type, for example 1 for bool, 4 for int and float, 8 for double.
    /// DateTime writes only its 8-byte Ticks value, so DateTime.Kind is not part of the output.
    /// </summary>
    private static readonly Dictionary<Type, object> _serializers = new Dictionary<Type, object>
    {
      [typeof(bool)] = CreateSerializer<bool>(BitConverterEx.GetBytes, 1),

      [typeof(byte)] = CreateSerializer<byte>((v, a, o) => a[o] = v, 1),
      [typeof(sbyte)] = CreateSerializer<sbyte>((v, a, o) => a[o] = unchecked((byte)v), 1),

      [typeof(short)] = CreateSerializer<short>(BitConverterEx.GetBytes, 2),
      [typeof(ushort)] = CreateSerializer<ushort>(BitConverterEx.GetBytes, 2),

      [typeof(int)] = CreateSerializer<int>(BitConverterEx.GetBytes, 4),
      [typeof(uint)] = CreateSerializer<uint>(BitConverterEx.GetBytes, 4),

      [typeof(long)] = CreateSerializer<long>(BitConverterEx.GetBytes, 8),
      [typeof(ulong)] = CreateSerializer<ulong>(BitConverterEx.GetBytes, 8),

      [typeof(float)] = CreateSerializer<float>(BitConverterEx.GetBytes, 4),
      [typeof(double)] = CreateSerializer<double>(BitConverterEx.GetBytes, 8),

      [typeof(char)] = CreateSerializer<char>(BitConverterEx.GetBytes, 2),
      [typeof(string)] = StringDataSerializer.Default,

      [typeof(Guid)] = new GuidSerializer(),
      [typeof(DateTime)] = CreateSerializer<DateTime>((v, a, o) => BitConverterEx.GetBytes(v.Ticks, a, o), 8),

      [typeof(Point)] = new PointSerializer(),
      [typeof(PointF)] = new PointFSerializer(),
      [typeof(PointD)] = new PointDSerializer(),

      [typeof(Size)] = new SizeSerializer(),
      [typeof(SizeF)] = new SizeFSerializer(),
      [typeof(SizeD)] = new SizeDSerializer(),

      [typeof(Rectangle)] = new RectangleSerializer(),
      [typeof(RectangleF)] = new RectangleFSerializer(),
      [typeof(RectangleD)] = new RectangleDSerializer()
    };

    /// <summary>
    /// Gets the default serializer for the specified type.
    /// </summary>
    /// <typeparam name="T">The type which data serializer to get.</typeparam>
    /// <returns>The default serializer for the specified type.</returns>
    public static IDataSerializer<T> GetDefault<T>()
    {
      var type = typeof(T);

      if (type.IsEnum)
      {
        lock (_enumSerializers)
        {
          object serializer;

          if (_enumSerializers.TryGetValue(type, out serializer) && serializer is IDataSerializer<T>)
          {
            return (IDataSerializer<T>)serializer;
          }

          // Example: an enum based on byte gets a compiled (byte)value converter and the byte
          // serializer, so its FixedSize is 1.
          var underlyingType = type.GetEnumUnderlyingType();

          var param = Expression.Parameter(type);
          var convert = Expression.Convert(param, underlyingType);

          var funcType = typeof(Converter<,>).MakeGenericType(type, underlyingType);
          var func = Expression.Lambda(funcType, convert, param).Compile();

          // Reflection is needed because both the enum type and its underlying type are known only
          // at run time. Every integral underlying type has an entry in _serializers, so this
          // indexer lookup finds one.
          serializer = typeof(ConverterSerializer<,>).MakeGenericType(type, underlyingType).GetConstructor(
              new[] { typeof(IDataSerializer<>).MakeGenericType(underlyingType), funcType })
            .Invoke(new object[] { _serializers[underlyingType], func });

          _enumSerializers.Add(type, serializer);

          return (IDataSerializer<T>)serializer;
        }
      }

      object result;

      // Only an exact type match is found here; a derived type or a Nullable<T> falls through to
      // the exception.
      if (_serializers.TryGetValue(type, out result) && result is IDataSerializer<T>)
      {
        return (IDataSerializer<T>)result;
      }

      throw new NotSupportedException();
    }

    #region Nested type: ConverterSerializer

    /// <summary>
    /// Adapts a serializer of V to values of T by converting each value before measuring or writing
    /// it. FixedSize is copied from the inner serializer, so enum serializers keep the underlying
    /// type's fixed size.
    /// </summary>
    private sealed class ConverterSerializer<T, V> : IDataSerializer<T>
    {
      private readonly IDataSerializer<V> _serializer;
      private readonly Converter<T, V> _converter;

      public ConverterSerializer(IDataSerializer<V> serializer, Converter<T, V> converter)
      {
        Verify.Argument.IsNotNull(serializer, nameof(serializer));
        Verify.Argument.IsNotNull(converter, nameof(converter));

        _serializer = serializer;
        _converter = converter;
        FixedSize = serializer.FixedSize;
      }

      public int? FixedSize { get; }
      public int Measure(T data)
      {
        return _serializer.Measure(_converter(data));
      }
      public void Serialize(T data, ArraySegment<byte> buffer)
      {
        _serializer.Serialize(_converter(data), buffer);
      }
    }

    #endregion

    #region Nested type: DataSerializer1

    private sealed class DataSerializer1<T> : IDataSerializer<T>
    {
      private readonly Action<T, ArraySegment<byte>> _serialize;
      private readonly int _size;

      public DataSerializer1(Action<T, ArraySegment<byte>> serialize, int size)
      {
        _serialize = serialize;
        _size = size;
      }

      public int? FixedSize => _size;
      public int Measure(T data) => _size;
      public void Serialize(T data, ArraySegment<byte> buffer)
      {
        _serialize(data, buffer);
      }
    }

    #endregion

    #region Nested type: DataSerializer2

    private sealed class DataSerializer2<T> : IDataSerializer<T>
    {
      private readonly Action<T, byte[], int> _serialize;
      private readonly int _size;

      public DataSerializer2(Action<T, byte[], int> serialize, int size)
      {
        _serialize = serialize;
        _size = size;
      }

      public int? FixedSize => _size;
      public int Measure(T data) => _size;
      public void Serialize(T data, ArraySegment<byte> buffer)
      {
        // Writing starts at buffer.Offset; buffer.Count is not checked here.
        _serialize(data, buffer.Array, buffer.Offset);
      }
    }

    #endregion
  }
}
