using System;
using System.Collections.Generic;
using System.Xml;
using Dalledor.Primitives;

namespace Dalledor.Storage.Xml
{
    /// <summary>
    /// Класс, предназначенный для записи объектов (значений) различных типов в XML-дерево.
    /// </summary>
    public sealed class XmlWriterContext : IXmlWriterContext, ICloneable
    {
        /// <summary>
        /// Глобальный экземпляр класса, содержащий записыватели для различных типов.
        /// </summary>
        [NotNull] public static XmlWriterContext Default { get; } = CreateDefault();
        
        /// <summary>
        /// Text rules keyed by exact type; they must stay paired with the reader's text rules, or
        /// values written here cannot be read back.
        /// </summary>
        private readonly Dictionary<Type, IXmlPrimitiveWriter> _primitiveValueWriters;
        /// <summary>
        /// Rules that write attributes to the element the caller has already opened; the names used
        /// must match what the reader requires.
        /// </summary>
        private readonly Dictionary<Type, IXmlComplexWriter> _complexValueWriters;

        /// <summary>
        /// Создает экземпляр класса, содержащий записыватели для различных типов по-умолчанию.
        /// </summary>
        private static XmlWriterContext CreateDefault()
        {
            // Each format here is the one the reader's default rule parses. DateTime uses
            // RoundtripKind on both sides so that Utc, Local and Unspecified come back unchanged.
            var primitiveValueWriters = new Dictionary<Type, IXmlPrimitiveWriter>
            {
                // Boolean

                {
                    typeof(bool), CreateWriter((bool b) => XmlConvert.ToString(b))
                },

                // Integer

                {
                    typeof(sbyte), CreateWriter((sbyte i) => XmlConvert.ToString(i))
                },
                {
                    typeof(byte), CreateWriter((byte i) => XmlConvert.ToString(i))
                },
                {
                    typeof(short), CreateWriter((short i) => XmlConvert.ToString(i))
                },
                {
                    typeof(ushort), CreateWriter((ushort i) => XmlConvert.ToString(i))
                },
                {
                    typeof(int), CreateWriter((int i) => XmlConvert.ToString(i))
                },
                {
                    typeof(uint), CreateWriter((uint i) => XmlConvert.ToString(i))
                },
                {
                    typeof(long), CreateWriter((long i) => XmlConvert.ToString(i))
                },
                {
                    typeof(ulong), CreateWriter((ulong i) => XmlConvert.ToString(i))
                },

                // Text

                {
                    typeof(char), CreateWriter((char c) => XmlConvert.ToString(c))
                },
                {
                    typeof(string), CreateWriter((string str) => str)
                },

                // Floating-point

                {
                    typeof(float), CreateWriter((float f) => XmlConvert.ToString(f))
                },
                {
                    typeof(double), CreateWriter((double d) => XmlConvert.ToString(d))
                },
                {
                    typeof(decimal), CreateWriter((decimal d) => XmlConvert.ToString(d))
                },

                // Misc

                {
                    typeof(Version), CreateWriter((Version v) => v.ToString())
                },
                {
                    typeof(Guid), CreateWriter((Guid g) => XmlConvert.ToString(g))
                },
                {
                    typeof(TimeSpan), CreateWriter((TimeSpan ts) => XmlConvert.ToString(ts))
                },
                {
                    typeof(DateTime), CreateWriter((DateTime dt) => XmlConvert.ToString(dt, XmlDateTimeSerializationMode.RoundtripKind))
                },
                {
                    typeof(DateTimeOffset), CreateWriter((DateTimeOffset dto) => XmlConvert.ToString(dto))
                },
                {
                    typeof(Uri), CreateWriter((Uri uri) => uri.ToString())
                }
            };

            // Each rule writes every field the reader requires, since the reader throws on any
            // missing attribute. Integer and floating-point types share attribute names, so the
            // element does not record which variant was written.
            var complexValueWriters = new Dictionary<Type, IXmlComplexWriter>
            {
                // Spatial

                {
                    typeof(Point), CreateWriter((XmlWriter w, Point p) =>
                    {
                        w.WriteAttribute("X", p.X);
                        w.WriteAttribute("Y", p.Y);
                    })
                },
                {
                    typeof(PointF), CreateWriter((XmlWriter w, PointF p) =>
                    {
                        w.WriteAttribute("X", p.X);
                        w.WriteAttribute("Y", p.Y);
                    })
                },
                {
                    typeof(PointD), CreateWriter((XmlWriter w, PointD p) =>
                    {
                        w.WriteAttribute("X", p.X);
                        w.WriteAttribute("Y", p.Y);
                    })
                },
                {
                    typeof(Size), CreateWriter((XmlWriter w, Size s) =>
                    {
                        w.WriteAttribute("Width", s.Width);
                        w.WriteAttribute("Height", s.Height);
                    })
                },
                {
                    typeof(SizeF), CreateWriter((XmlWriter w, SizeF s) =>
                    {
                        w.WriteAttribute("Width", s.Width);
                        w.WriteAttribute("Height", s.Height);
                    })
                },
                {
                    typeof(SizeD), CreateWriter((XmlWriter w, SizeD s) =>
                    {
                        w.WriteAttribute("Width", s.Width);
                        w.WriteAttribute("Height", s.Height);
                    })
                },
                {
                    typeof(Rectangle), CreateWriter((XmlWriter w, Rectangle r) =>
                    {
                        w.WriteAttribute("X", r.X);
                        w.WriteAttribute("Y", r.Y);
                        w.WriteAttribute("Width", r.Width);
                        w.WriteAttribute("Height", r.Height);
                    })
                },
                {
                    typeof(RectangleF), CreateWriter((XmlWriter w, RectangleF r) =>
                    {
                        w.WriteAttribute("X", r.X);
                        w.WriteAttribute("Y", r.Y);
                        w.WriteAttribute("Width", r.Width);
                        w.WriteAttribute("Height", r.Height);
                    })
                },
                {
                    typeof(RectangleD), CreateWriter((XmlWriter w, RectangleD r) =>
                    {
                        w.WriteAttribute("X", r.X);
                        w.WriteAttribute("Y", r.Y);
                        w.WriteAttribute("Width", r.Width);
                        w.WriteAttribute("Height", r.Height);
                    })
                }
            };

            // The dictionaries are adopted without copying and are owned by this instance from
            // here on.
            return new XmlWriterContext(primitiveValueWriters, complexValueWriters);
        }

        /// <summary>
        /// Создает новый экземпляр класса <see cref="IXmlPrimitiveWriter{T}"/>.
        /// </summary>
        /// <typeparam name="T">
        /// Тип объектов, для которых будет использоваться записыватель.
        /// </typeparam>
        /// <param name="valueToString">
        /// Функция для получения XML-представления объекта.
        /// </param>
        public static IXmlPrimitiveWriter<T> CreateWriter<T>(Func<T, string> valueToString)
        {
            // The function is not checked here; the SetValueWriter overloads that take a function
            // check for null before using it.
            return new DelegateXmlPrimitiveWriter<T>(valueToString);
        }

        /// <summary>
        /// Создает новый экземпляр класса <see cref="IXmlComplexWriter{T}"/>.
        /// </summary>
        /// <typeparam name="T">
        /// Тип объектов, для которых будет использоваться записыватель.
        /// </typeparam>
        /// <param name="writeValue">
        /// Действие для записи XML-представления объекта.
        /// </param>
        public static IXmlComplexWriter<T> CreateWriter<T>(Action<XmlWriter, T> writeValue)
        {
            // Called with a null action only by direct callers; SetValueWriter checks for null
            // first.
            return new DelegateXmlComplexWriter<T>(writeValue);
        }
        
        /// <summary>
        /// Создает новый экземпляр класса <see cref="XmlWriterContext"/>, устанавливая для каждого типа указанный записыватель.
        /// </summary>
        /// <param name="primitiveValueWriters">
        /// Записыватели для примитивных значений.
        /// </param>
        /// <param name="complexValueWriters">
        /// Записыватели для сложных значений.
        /// </param>
        private XmlWriterContext(Dictionary<Type, IXmlPrimitiveWriter> primitiveValueWriters,
            Dictionary<Type, IXmlComplexWriter> complexValueWriters)
        {
            // Only the default set calls this constructor, but the check still rejects a null
            // dictionary.
            Verify.Argument.IsNotNull(primitiveValueWriters, nameof(primitiveValueWriters));
            Verify.Argument.IsNotNull(complexValueWriters, nameof(complexValueWriters));

            _primitiveValueWriters = primitiveValueWriters;
            _complexValueWriters = complexValueWriters;
        }

        /// <summary>
        /// Создает новый инициализированный по-умолчанию экземпляр класса <see cref="XmlWriterContext"/>.
        /// </summary>
        public XmlWriterContext()
        {
            _primitiveValueWriters = new Dictionary<Type, IXmlPrimitiveWriter>();
            _complexValueWriters = new Dictionary<Type, IXmlComplexWriter>();
        }

        /// <summary>
        /// Конструктор копирования.
        /// </summary>
        /// <param name="cloneFrom">
        /// Исходный объект для копирования данных
        /// </param>
        private XmlWriterContext(XmlWriterContext cloneFrom)
        {
            // Copies are shallow: the copy's dictionaries change independently of the source, but
            // the rule objects are shared between them.
            Verify.Argument.IsNotNull(cloneFrom, nameof(cloneFrom));

            _primitiveValueWriters = new Dictionary<Type, IXmlPrimitiveWriter>(cloneFrom._primitiveValueWriters);
            _complexValueWriters = new Dictionary<Type, IXmlComplexWriter>(cloneFrom._complexValueWriters);
        }

        /// <summary>
        /// Добавляет или устанавливает записыватель для указанного типа.
        /// </summary>
        /// <typeparam name="T">
        /// Тип, записыватель и признак сериализации которого требуется установить.
        /// </typeparam>
        /// <param name="valueWriter">
        /// Устанавливаемый записыватель. Если записыватель не указан (пустое значение), записыватель для <typeparamref name="T"/> будет удален.
        /// </param>
        public void SetValueWriter<T>([CanBeNull] IXmlPrimitiveWriter<T> valueWriter)
        {
            // Null removes the rule; removing an unknown type does nothing.
            if (valueWriter is null)
            {
                _primitiveValueWriters.Remove(typeof(T));
            }
            else
            {
                // An existing rule for the same type is replaced, not doubled.
                _primitiveValueWriters[typeof(T)] = valueWriter;
            }
        }

        /// <summary>
        /// Добавляет или устанавливает записыватель для указанного типа, заменяя существущий.
        /// </summary>
        /// <typeparam name="T">
        /// Тип, записыватель и признак сериализации которого требуется установить.
        /// </typeparam>
        /// <param name="valueToString">
        /// Функция для получения XmlNode объекта.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// Пустое значение <paramref name="valueToString"/>
        /// </exception>
        public void SetValueWriter<T>([NotNull] Func<T, string> valueToString)
        {
            // Unlike the rule-object overload, a null function throws instead of removing the
            // rule.
            Verify.Argument.IsNotNull(valueToString, nameof(valueToString));

            SetValueWriter(new DelegateXmlPrimitiveWriter<T>(valueToString));
        }

        /// <summary>
        /// Добавляет или устанавливает записыватель для указанного типа.
        /// </summary>
        /// <typeparam name="T">
        /// Тип, записыватель и признак сериализации которого требуется установить.
        /// </typeparam>
        /// <param name="valueWriter">
        /// Устанавливаемый записыватель. Если записыватель не указан (пустое значение), записыватель для <typeparamref name="T"/> будет удален.
        /// </param>
        public void SetValueWriter<T>([CanBeNull] IXmlComplexWriter<T> valueWriter)
        {
            // Null removes the rule; removing an unknown type does nothing.
            if (valueWriter is null)
            {
                _complexValueWriters.Remove(typeof(T));
            }
            else
            {
                // The type is registered only among complex rules; any text rule for the same type
                // stays in place, and the two lookups are separate.
                _complexValueWriters[typeof(T)] = valueWriter;
            }
        }

        /// <summary>
        /// Добавляет или устанавливает записыватель для указанного типа, заменяя существущий.
        /// </summary>
        /// <typeparam name="T">
        /// Тип, записыватель и признак сериализации которого требуется установить.
        /// </typeparam>
        /// <param name="writeValue">
        /// Действие для записи XmlNode объекта.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// Пустое значение <paramref name="writeValue"/>
        /// </exception>
        public void SetValueWriter<T>([NotNull] Action<XmlWriter, T> writeValue)
        {
            // Unlike the rule-object overload, a null action throws instead of removing the rule.
            Verify.Argument.IsNotNull(writeValue, nameof(writeValue));

            SetValueWriter(new DelegateXmlComplexWriter<T>(writeValue));
        }

        /// <inheritdoc/>
        public IXmlPrimitiveWriter GetPrimitiveValueWriter(Type type)
        {
            // Returns null for an unregistered type; callers decide how to handle that.
            return _primitiveValueWriters.TryGetValue(type, out var valueWriter)
                ? valueWriter
                : null;
        }

        /// <inheritdoc/>
        public IXmlComplexWriter GetComplexValueWriter(Type type)
        {
            // Returns null for an unregistered type; a text rule for the same type is not returned
            // here.
            return _complexValueWriters.TryGetValue(type, out var valueWriter)
                ? valueWriter
                : null;
        }

        /// <inheritdoc/>
        public XmlWriterContext Clone()
        {
            // Clone Default before changing it so other users keep the shared rules.
            return new XmlWriterContext(this);
        }
        
        /// <inheritdoc cref="Clone"/>
        object ICloneable.Clone()
        {
            return Clone();
        }
    }
}
