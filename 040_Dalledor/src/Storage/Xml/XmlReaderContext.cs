using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using Dalledor.Primitives;

namespace Dalledor.Storage.Xml
{
    /// <summary>
    /// Класс, предназначенный для считывания объектов (значений) различных типов из XML-дерева.
    /// </summary>
    public sealed class XmlReaderContext : IXmlReaderContext, ICloneable
    {
        /// <summary>
        /// Глобальный экземпляр класса, содержащий считыватели для различных типов.
        /// </summary>
        [NotNull] public static XmlReaderContext Default { get; } = CreateDefault();
        
        /// <summary>
        /// Rules for values kept as plain text, keyed by the exact runtime type; a derived type or
        /// a nullable wrapper finds no entry here.
        /// </summary>
        private readonly Dictionary<Type, IXmlPrimitiveReader> _primitiveReaders;
        /// <summary>
        /// Rules for values kept as an element with attributes, keyed by exact type like the text
        /// rules and looked up separately from them.
        /// </summary>
        private readonly Dictionary<Type, IXmlComplexReader> _complexReaders;

        /// <summary>
        /// Создает экземпляр класса, содержащий считыватели для различных типов по-умолчанию.
        /// </summary>
        private static XmlReaderContext CreateDefault()
        {
            // Each text rule here reads back what the matching rule in the writer's default set
            // produces, so the same type must use the same format on both sides.
            var primitiveReaders = new Dictionary<Type, IXmlPrimitiveReader>
            {
                // Boolean

                {
                    typeof(bool), CreateReader(XmlConvert.ToBoolean)
                },

                // Integer

                {
                    typeof(sbyte), CreateReader(XmlConvert.ToSByte)
                },
                {
                    typeof(byte), CreateReader(XmlConvert.ToByte)
                },
                {
                    typeof(short), CreateReader(XmlConvert.ToInt16)
                },
                {
                    typeof(ushort), CreateReader(XmlConvert.ToUInt16)
                },
                {
                    typeof(int), CreateReader(XmlConvert.ToInt32)
                },
                {
                    typeof(uint), CreateReader(XmlConvert.ToUInt32)
                },
                {
                    typeof(long), CreateReader(XmlConvert.ToInt64)
                },
                {
                    typeof(ulong), CreateReader(XmlConvert.ToUInt64)
                },

                // Text

                {
                    typeof(char), CreateReader(XmlConvert.ToChar)
                },
                {
                    typeof(string), CreateReader((string str) => str)
                },

                // Floating-point

                {
                    typeof(float), CreateReader(XmlConvert.ToSingle)
                },
                {
                    typeof(double), CreateReader(XmlConvert.ToDouble)
                },
                {
                    typeof(decimal), CreateReader(XmlConvert.ToDecimal)
                },

                // Misc

                {
                    typeof(Version), CreateReader(Version.Parse)
                },
                {
                    typeof(Guid), CreateReader(XmlConvert.ToGuid)
                },
                {
                    typeof(TimeSpan), CreateReader(XmlConvert.ToTimeSpan)
                },
                {
                    typeof(DateTime),
                    CreateReader((string str) => XmlConvert.ToDateTime(str, XmlDateTimeSerializationMode.RoundtripKind))
                },
                {
                    typeof(DateTimeOffset), CreateReader(XmlConvert.ToDateTimeOffset)
                },
                {
                    typeof(Uri), CreateReader((string str) => new Uri(str))
                },
            };

            // These rules require every attribute to be present; a missing one throws instead of
            // defaulting to zero. Attribute names must match the writer exactly, for example
            // "Width" and not "width".
            var complexReaders = new Dictionary<Type, IXmlComplexReader>
            {
                // Spatial

                {
                    typeof(Point), CreateReader((XElement e) => new Point(
                            XmlConvert.ToInt32(e.RequireAttribute("X").Value),
                            XmlConvert.ToInt32(e.RequireAttribute("Y").Value)
                        )
                    )
                },
                {
                    typeof(PointF), CreateReader((XElement e) => new PointF(
                            XmlConvert.ToSingle(e.RequireAttribute("X").Value),
                            XmlConvert.ToSingle(e.RequireAttribute("Y").Value)
                        )
                    )
                },
                {
                    typeof(PointD), CreateReader((XElement e) => new PointD(
                            XmlConvert.ToDouble(e.RequireAttribute("X").Value),
                            XmlConvert.ToDouble(e.RequireAttribute("Y").Value)
                        )
                    )
                },
                {
                    typeof(Size), CreateReader((XElement e) => new Size(
                            XmlConvert.ToInt32(e.RequireAttribute("Width").Value),
                            XmlConvert.ToInt32(e.RequireAttribute("Height").Value)
                        )
                    )
                },
                {
                    typeof(SizeF), CreateReader((XElement e) => new SizeF(
                            XmlConvert.ToSingle(e.RequireAttribute("Width").Value),
                            XmlConvert.ToSingle(e.RequireAttribute("Height").Value)
                        )
                    )
                },
                {
                    typeof(SizeD), CreateReader((XElement e) => new SizeD(
                            XmlConvert.ToDouble(e.RequireAttribute("Width").Value),
                            XmlConvert.ToDouble(e.RequireAttribute("Height").Value)
                        )
                    )
                },
                {
                    typeof(Rectangle), CreateReader((XElement e) => new Rectangle(
                            XmlConvert.ToInt32(e.RequireAttribute("X").Value),
                            XmlConvert.ToInt32(e.RequireAttribute("Y").Value),
                            XmlConvert.ToInt32(e.RequireAttribute("Width").Value),
                            XmlConvert.ToInt32(e.RequireAttribute("Height").Value)
                        )
                    )
                },
                {
                    typeof(RectangleF), CreateReader((XElement e) => new RectangleF(
                            XmlConvert.ToSingle(e.RequireAttribute("X").Value),
                            XmlConvert.ToSingle(e.RequireAttribute("Y").Value),
                            XmlConvert.ToSingle(e.RequireAttribute("Width").Value),
                            XmlConvert.ToSingle(e.RequireAttribute("Height").Value)
                        )
                    )
                },
                {
                    typeof(RectangleD), CreateReader((XElement e) => new RectangleD(
                            XmlConvert.ToDouble(e.RequireAttribute("X").Value),
                            XmlConvert.ToDouble(e.RequireAttribute("Y").Value),
                            XmlConvert.ToDouble(e.RequireAttribute("Width").Value),
                            XmlConvert.ToDouble(e.RequireAttribute("Height").Value)
                        )
                    )
                }
            };

            // The dictionaries built above are handed over without copying, so nothing else may
            // keep a reference to them.
            return new XmlReaderContext(primitiveReaders, complexReaders);
        }

        /// <summary>
        /// Создает новый экземпляр класса <see cref="IXmlPrimitiveReader{T}"/>.
        /// </summary>
        /// <typeparam name="T">
        /// Тип читаемого значения.
        /// </typeparam>
        /// <param name="parse">
        /// Функция для преобразования текста в объект соответствующего типа.
        /// </param>
        public static IXmlPrimitiveReader<T> CreateReader<T>(Func<string, T> parse)
        {
            // The function is not checked for null here; SetValueReader removes the rule for a
            // null function instead of calling this method.
            return new DelegateXmlPrimitiveReader<T>(parse);
        }

        /// <summary>
        /// Создает новый экземпляр класса <see cref="IXmlComplexReader{T}"/>.
        /// </summary>
        /// <typeparam name="T">
        /// Тип читаемых данных.
        /// </typeparam>
        /// <param name="parse">
        /// Функция для преобразования XML-элемента в объект соответствующего типа.
        /// </param>
        public static IXmlComplexReader<T> CreateReader<T>(Func<XElement, T> parse)
        {
            // No null check here either, for the same reason as the text overload.
            return new DelegateXmlComplexReader<T>(parse);
        }
        
        /// <summary>
        /// Создает новый экземпляр класса <see cref="XmlReaderContext"/>, устанавливая для каждого типа указанный считыватель.
        /// </summary>
        /// <param name="primitiveReaders">
        /// Считыватели для примитивных значений.
        /// </param>
        /// <param name="complexReaders">
        /// Считыватели для сложных значений.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// Пустое значение <paramref name="primitiveReaders"/>.
        /// Пустое значение <paramref name="complexReaders"/>.
        /// </exception>
        private XmlReaderContext(Dictionary<Type, IXmlPrimitiveReader> primitiveReaders,
            Dictionary<Type, IXmlComplexReader> complexReaders)
        {
            // Only the default set calls this constructor, but the check still guards against a
            // null dictionary being stored.
            Verify.Argument.IsNotNull(primitiveReaders, nameof(primitiveReaders));
            Verify.Argument.IsNotNull(complexReaders, nameof(complexReaders));

            _primitiveReaders = primitiveReaders;
            _complexReaders = complexReaders;
        }

        /// <summary>
        /// Создает новый инициализированный по-умолчанию экземпляр класса <see cref="XmlReaderContext"/>.
        /// </summary>
        public XmlReaderContext()
        {
            _primitiveReaders = new Dictionary<Type, IXmlPrimitiveReader>();
            _complexReaders = new Dictionary<Type, IXmlComplexReader>();
        }

        /// <summary>
        /// Конструктор копирования.
        /// </summary>
        /// <param name="cloneFrom">
        /// Исходный объект для копирования данных
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// Пустое значение <paramref name="cloneFrom"/>.
        /// </exception>
        private XmlReaderContext(XmlReaderContext cloneFrom)
        {
            // Copies are shallow: the new set gets its own dictionaries, so adding or removing
            // rules does not touch the source, but the rule objects themselves are shared.
            Verify.Argument.IsNotNull(cloneFrom, nameof(cloneFrom));

            _primitiveReaders = new Dictionary<Type, IXmlPrimitiveReader>(cloneFrom._primitiveReaders);
            _complexReaders = new Dictionary<Type, IXmlComplexReader>(cloneFrom._complexReaders);
        }

        /// <summary>
        /// Добавляет или устанавливает считыватель для указанного примитивного типа.
        /// </summary>
        /// <typeparam name="T">
        /// Тип, считыватель и признак сериализации которого требуется установить.
        /// </typeparam>
        /// <param name="reader">
        /// Устанавливаемый считыватель. Если считыватель не указан (пустое значение), считыватель для <typeparamref name="T"/> будет удален.
        /// </param>
        public void SetValueReader<T>([CanBeNull] IXmlPrimitiveReader<T> reader)
        {
            // Passing null removes the rule; removing a type that has no rule does nothing.
            if (reader is null)
            {
                _primitiveReaders.Remove(typeof(T));
            }
            else
            {
                // The indexer adds a rule or replaces an existing one, so setting a rule for the
                // same type twice keeps the last one.
                _primitiveReaders[typeof(T)] = reader;
            }
        }

        /// <summary>
        /// Добавляет или устанавливает считыватель для указанного сложного типа.
        /// </summary>
        /// <typeparam name="T">
        /// Тип, считыватель и признак сериализации которого требуется установить.
        /// </typeparam>
        /// <param name="reader">
        /// Устанавливаемый считыватель. Если считыватель не указан (пустое значение), считыватель для <typeparamref name="T"/> будет удален.
        /// </param>
        public void SetValueReader<T>([CanBeNull] IXmlComplexReader<T> reader)
        {
            // Same rule as the text overload: null removes the rule, and removing a missing type
            // is allowed.
            if (reader is null)
            {
                _complexReaders.Remove(typeof(T));
            }
            else
            {
                _complexReaders[typeof(T)] = reader;
            }
        }

        /// <inheritdoc cref="SetValueReader{T}(IXmlComplexReader{T})"/>
        public void SetValueReader<T>([CanBeNull] Func<XElement, T> reader) => SetValueReader<T>(reader is null ? null : CreateReader(reader));

        /// <inheritdoc cref="SetValueReader{T}(IXmlPrimitiveReader{T})"/>
        public void SetValueReader<T>([CanBeNull] Func<string, T> reader) => SetValueReader<T>(reader is null ? null : CreateReader(reader));

        /// <inheritdoc/>
        public IXmlPrimitiveReader GetPrimitiveReader(Type type)
        {
            // Returns null for an unknown type rather than throwing, so callers must check the
            // result.
            return _primitiveReaders.TryGetValue(type, out var reader)
                ? reader
                : null;
        }
        
        /// <inheritdoc/>
        public IXmlComplexReader GetComplexReader(Type type)
        {
            // Returns null for an unknown type; a type found among the text rules is not looked
            // for here.
            return _complexReaders.TryGetValue(type, out var reader)
                ? reader
                : null;
        }

        /// <inheritdoc/>
        public XmlReaderContext Clone()
        {
            // Default is shared by everyone; clone it before adding or replacing rules so other
            // users of Default are not affected.
            return new XmlReaderContext(this);
        }
        
        /// <inheritdoc cref="Clone"/>
        object ICloneable.Clone()
        {
            return Clone();
        }
    }
}
