/*
 * Writes and reads named values in a binary stream. Each value gets a header holding its name, its
 * assembly-qualified type name and the stream position of its body, and a type handler picked from
 * a static registry writes or reads that body. SerializeValue creates a header, registers it with
 * context.Map, marks the writer position and hands the value to the handler; DeserializeValue
 * takes a header from context.Map, seeks the reader to ValuePosition plus context.StartPosition
 * and lets the handler rebuild the value. Handlers for sections, parameters, property bags, arrays
 * and generic collections call SerializeValue and DeserializeValue again for every member, so
 * nested values get headers of their own. The static constructor fills the registry, and
 * GetTypeHandler routes enums, arrays, property-bag classes and closed generic types to the
 * entries for Enum, Array, PropertyBag and open generic definitions.
 */
using System;
using System.IO;
using System.Drawing;
using System.Net;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Dalledor.Diagnostics.Logs;

namespace Dalledor.Systems.Config
{
    /// <summary>
    /// Заголовок потока бинарной сериализации с поддержкой параметров, разделов и списков свойств.
    /// </summary>
    internal class StreamHeader : IDeserializationResult
    {
        #region Private Static Fields

        /// <summary>
        /// Registry keyed by each handler's HandledType. Exact types such as int are keyed as they
        /// are, while the special handlers are keyed by typeof(Enum), typeof(Array),
        /// typeof(PropertyBag) or an open definition such as List&lt;&gt;, and GetTypeHandler maps
        /// a concrete type onto one of those keys. The dictionary is static, so every StreamHeader
        /// shares it, and the register and unregister methods change it for all of them.
        /// </summary>
        private static readonly Dictionary<System.Type, ITypeHandler> TypeHandlers;
        /// <summary>
        /// Maps a handled type's FullName to a String.Format pattern built by TypeToNamePattern.
        /// GetTypeByName uses these patterns to rebuild a loadable name when the stored
        /// assembly-qualified name fails to resolve.
        /// </summary>
        private static readonly Dictionary<string, string> TypeAliases;
        private static readonly ILog Log = LogManager.GetLog(typeof(StreamHeader));

        #endregion

        #region Ctor

        /// <summary>
        /// Runs once before the first use of the class. RegisterTypeHandler assigns through the
        /// dictionary indexer, so a second handler with the same HandledType would replace the
        /// first rather than throw.
        /// </summary>
        static StreamHeader()
        {
            // Both dictionaries must exist before the first RegisterTypeHandler call, because that
            // method writes to each of them.
            TypeHandlers = new Dictionary<System.Type, ITypeHandler>();
            TypeAliases = new Dictionary<string, string>();

            // Config Specific
            RegisterTypeHandler(new SectionHandler());
            RegisterTypeHandler(new ParameterHandler());
            // The PropertyBag entry serves every class that
            // SupportedTypes.CanSerializeToPropertyBag accepts, because GetTypeHandler tests that
            // condition before any other.
            RegisterTypeHandler(new PropertyBagHandler());

            // Special
            RegisterTypeHandler(new ArrayHandler());
            // The generic handlers report open definitions such as List<> as HandledType, so a
            // single entry serves List<int>, List<string> and every other closed form.
            RegisterTypeHandler(new GenericListHandler());
            RegisterTypeHandler(new GenericLinkedListHandler());
            RegisterTypeHandler(new GenericKeyValuePairHandler());
            RegisterTypeHandler(new GenericDictionaryHandler());
            // Keyed by typeof(Enum); any concrete enum reaches it through the IsEnum branch of
            // GetTypeHandler, since no concrete enum type is registered itself.
            RegisterTypeHandler(new EnumHandler());

            // BCL primitive types
            RegisterTypeHandler(new TypeHandler());
            // Each of these handlers is keyed by its exact type and is found by the final
            // TryGetValue in GetTypeHandler.
            RegisterTypeHandler(new StringHandler());
            RegisterTypeHandler(new BooleanHandler());
            RegisterTypeHandler(new ByteHandler());
            RegisterTypeHandler(new SByteHandler());
            RegisterTypeHandler(new Int16Handler());
            RegisterTypeHandler(new Int32Handler());
            RegisterTypeHandler(new Int64Handler());
            RegisterTypeHandler(new UInt16Handler());
            RegisterTypeHandler(new UInt32Handler());
            RegisterTypeHandler(new UInt64Handler());
            RegisterTypeHandler(new CharHandler());
            RegisterTypeHandler(new DecimalHandler());
            RegisterTypeHandler(new SingleHandler());
            RegisterTypeHandler(new DoubleHandler());
            RegisterTypeHandler(new DateTimeHandler());
            RegisterTypeHandler(new DateTimeOffsetHandler());
            RegisterTypeHandler(new TimeSpanHandler());
            RegisterTypeHandler(new GuidHandler());
            RegisterTypeHandler(new VersionHandler());

            // GDI+ Types
            RegisterTypeHandler(new PointHandler());
            // The System.Drawing handlers store the numeric fields of each structure, plus name,
            // size and style for Font.
            RegisterTypeHandler(new PointFHandler());
            RegisterTypeHandler(new SizeHandler());
            RegisterTypeHandler(new SizeFHandler());
            RegisterTypeHandler(new RectangleHandler());
            RegisterTypeHandler(new RectangleFHandler());
            RegisterTypeHandler(new FontHandler());
            RegisterTypeHandler(new ColorHandler());

            // Networking Types
            RegisterTypeHandler(new IPAddressHandler());
            // Both networking handlers store the address as text and rely on IPAddress.TryParse
            // when loading.
            RegisterTypeHandler(new IPEndPointHandler());
        }

        /// <summary>
        /// Инициализирует новый экземпляр заголовка с указанными параметрами.
        /// </summary>
        /// <param name="name">Имя заголовка.</param>
        /// <param name="value">Значение.</param>
        /// <param name="type">Тип значения.</param>
        public StreamHeader(string name, object value, System.Type type)
        {
            // Used when the declared type should be recorded instead of the runtime type, for
            // example a Parameter's declared Type or an array element type from Utility.GetType.
            // ValuePosition stays 0 until Serialize marks it.
            this.Name = name;
            this.Value = value;
            this.Type = type;
        }

        /// <summary>
        /// Инициализирует новый экземпляр заголовка с указанными параметрами.
        /// </summary>
        /// <param name="name">Имя заголовка.</param>
        /// <param name="value">Значение.</param>
        public StreamHeader(string name, object value)
        {
            this.Name = name;
            this.Value = value;

            // A PropertyBag is recorded under its ContainedType, so the header names the wrapped
            // class. On load, GetTypeHandler selects the PropertyBag handler for that class only
            // if SupportedTypes.CanSerializeToPropertyBag accepts it.
            PropertyBag bag = value as PropertyBag;
            if (bag != null)
            {
                this.Type = bag.ContainedType;
            }
            else
            {
                // A null value is recorded as object. Serialize writes no body for it, and on load
                // GetTypeHandler(typeof(object)) finds no exact entry unless
                // CanSerializeToPropertyBag accepts object.
                this.Type = (value != null) ? value.GetType() : typeof(object);
            }
        }

        /// <summary>
        /// Инициализирует новый экземпляр заголовка с указанными параметрами.
        /// </summary>
        /// <param name="name">Имя заголовка.</param>
        /// <param name="type">Тип значения.</param>
        /// <param name="position">Позиция начала значения в потоке.</param>
        public StreamHeader(string name, System.Type type, long position)
        {
            // Used by LoadHeader. Here position is the stored offset, which Deserialize adds to
            // context.StartPosition before seeking.
            this.Name = name;
            this.Type = type;
            this.ValuePosition = position;
        }

        /// <summary>
        /// Инициализирует новый экземпляр заголовка с указанными параметрами.
        /// </summary>
        /// <param name="name">Имя заголовка.</param>
        /// <param name="type">Тип значения.</param>
        public StreamHeader(string name, System.Type type)
            : this(name, type, 0)
        { }
        #endregion

        #region Properties
        public string Name { get; }
        public System.Type Type { get; }
        /// <summary>
        /// Set by the constructors that take a value, and replaced by Deserialize with the loaded
        /// value, or null when loading fails.
        /// </summary>
        public object Value { get; private set; }
        /// <summary>
        /// Set by Serialize to the writer position before the body is written, and read back from
        /// the stream by LoadHeader.
        /// </summary>
        public long ValuePosition { get; private set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Сохраняет заголовок в поток записи.
        /// </summary>
        /// <param name="bw">Поток записи для сохранения заголовка.</param>
        public void SaveHeader(BinaryWriter bw)
        {
            // The header layout is a length-prefixed name, a length-prefixed assembly-qualified
            // type name and an 8-byte position, read back in the same order by LoadHeader.
            // ValuePosition is only set during Serialize, so a header saved before its value has
            // been serialized stores 0.
            bw.Write(this.Name);
            bw.Write(this.Type.AssemblyQualifiedName);
            bw.Write(this.ValuePosition);
        }

        /// <summary>
        /// Загружает заголовок из потока чтения.
        /// </summary>
        /// <param name="br">Поток чтения для загрузки заголовка.</param>
        /// <returns>Загруженный заголовок.</returns>
        public static StreamHeader LoadHeader(BinaryReader br)
        {
            string name = br.ReadString();
            // With throwOnError true, a name that cannot be resolved throws instead of returning
            // null. The alias fallback in GetTypeByName is not applied to header types.
            System.Type type = System.Type.GetType(br.ReadString(), true, false);
            long position = br.ReadInt64();

            return new StreamHeader(name, type, position);
        }
        #endregion

        #region Serialization & Deserialization

        /// <summary>
        /// Сериализует значение заголовка в поток, используя указанный контекст.
        /// </summary>
        /// <param name="context">Контекст бинарной сериализации.</param>
        public void Serialize(BinarySerializationContext context)
        {
            // Mark position
            this.ValuePosition = context.Writer.BaseStream.Position;
            // A null Value writes no bytes, so the marked position equals the place where the next
            // value's body begins.
            if (this.Value != null)
            {
                // The handler is chosen by the header's Type, not by Value.GetType(). A value
                // recorded under a declared type therefore goes through that type's handler, and
                // the cast in BinaryBaseTypeHandler.Save throws if the value does not fit it.
                ITypeHandler th = GetTypeHandler(this.Type);
                // A missing handler throws after logging, as does a failing Save below.
                if (th == null)
                {
                    Log.ErrorFormat(
                        "Десериализация типа '{0}' не поддерживается, параметр не может быть загружен.", this.Type);
                    throw new NotSupportedException();
                }

                // A failing Save is logged and rethrown, so the caller does not go on past a
                // partly written value.
                try
                {
                    th.Save(context, this.Value);
                }
                catch (Exception ex)
                {
                    Log.Error($"Сериализация типа '{this.Type}' не поддерживается, параметр не может быть сохранен.",
                        ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Десериализует значение заголовка из потока, используя указанный контекст.
        /// </summary>
        /// <param name="context">Контекст бинарной сериализации.</param>
        /// <returns>Десериализованный заголовок.</returns>
        public IDeserializationResult Deserialize(BinarySerializationContext context)
        {
            // Each header carries its own offset, so the reader is moved explicitly before every
            // load instead of relying on where the previous read stopped.
            context.Reader.BaseStream.Position = this.ValuePosition + context.StartPosition;

            // Cleared first so that a missing handler or a failing Load leaves Value null, rather
            // than a value left from an earlier load.
            this.Value = null;
            ITypeHandler th = GetTypeHandler(this.Type);
            if (th != null)
            {
                try
                {
                    // Unlike Serialize, a load failure is logged and swallowed. The reader is left
                    // wherever the handler stopped, and the caller still receives this header with
                    // a null Value.
                    this.Value = th.Load(context);
                }
                catch (Exception ex)
                {
                    Log.Error($"Десериализация типа '{this.Type}' не поддерживается, параметр не может быть загружен.",
                        ex);
                }
            }

            // Returns the header itself, so callers read both the recorded Type and the loaded
            // Value from one object, as ParameterHandler does with val.Type and val.Value.
            return this;
        }

        /// <summary>
        /// Сериализует указанное значение с заголовком, используя указанный контекст.
        /// </summary>
        /// <param name="context">Контекст бинарной сериализации.</param>
        /// <param name="name">Имя заголовка.</param>
        /// <param name="value">Значение.</param>
        public static void SerializeValue(BinarySerializationContext context, string name, object value)
        {
            // The header is registered with the map before its body is written. Serialize then
            // fills ValuePosition on the same header object.
            StreamHeader header = new StreamHeader(name, value);
            context.Map.RegistreHeader(header);
            header.Serialize(context);
        }

        /// <summary>
        /// Сериализует указанное значение с заголовком, используя указанный контекст.
        /// </summary>
        /// <param name="context">Контекст бинарной сериализации.</param>
        /// <param name="name">Имя заголовка.</param>
        /// <param name="value">Значение.</param>
        /// <param name="type">Тип значения.</param>
        public static void SerializeValue(BinarySerializationContext context, string name, object value,
            System.Type type)
        {
            // Same as the overload above, except that the given type is recorded, even when the
            // value is null or belongs to a derived type.
            StreamHeader header = new StreamHeader(name, value, type);
            context.Map.RegistreHeader(header);
            header.Serialize(context);
        }

        /// <summary>
        /// Десериализует значение из потока, используя указанный контекст.
        /// </summary>
        /// <param name="context">Контекст бинарной сериализации.</param>
        /// <returns>Десериализованный результат.</returns>
        public static IDeserializationResult DeserializeValue(BinarySerializationContext context)
        {
            // The map supplies the header, including its stored position, and Deserialize on that
            // header performs the seek and the load.
            StreamHeader header = context.Map.GetHeader();

            return header.Deserialize(context);
        }

        /// <summary>
        /// Предоставляет информацию о поддержке заголовком указанного типа.
        /// </summary>
        /// <param name="type">Предоставляемый тип.</param>
        /// <returns>
        ///     True, если заголовок поддерживает указанный тип. В противном случае - false.
        /// </returns>
        public static bool SupportsSerialization(System.Type type)
        {
            // An exact entry such as int or string answers first. For List<int>, which is neither
            // an enum nor an array, the result comes from the IsGenericType test, where the
            // definition List<> is registered. The order differs from GetTypeHandler, which tests
            // CanSerializeToPropertyBag before IsEnum and IsArray.
            if (TypeHandlers.ContainsKey(type)) return true;

            // Special handlers
            if (type.IsEnum) return TypeHandlers.ContainsKey(typeof(Enum));
            if (type.IsArray) return TypeHandlers.ContainsKey(typeof(Array));
            if (SupportedTypes.CanSerializeToPropertyBag(type)) return TypeHandlers.ContainsKey(typeof(PropertyBag));
            // Only the generic definition is checked here; element, key and value types are looked
            // up when each member is serialized.
            if (type.IsGenericType)
                return TypeHandlers.ContainsKey(type.GetGenericTypeDefinition());

            return false;
        }

        #region Type Handling

        /// <summary>
        /// Возвращает обработчик указанного типа.
        /// </summary>
        /// <param name="t">Тип, для которого необходимо получить обработчик.</param>
        /// <returns>Обработчик указанного типа.</returns>
        protected static ITypeHandler GetTypeHandler(System.Type t)
        {
            // Method is used for all sorts of special types
            ITypeHandler th;
            // Dispatch order: property-bag classes first, then enums, arrays and generic types,
            // and finally the exact type. For example, DayOfWeek goes to the Enum entry, int[] to
            // the Array entry, Dictionary<string, int> to the Dictionary<,> entry and Guid to its
            // own entry. When TryGetValue misses, th is null and callers treat that as
            // unsupported.
            if (SupportedTypes.CanSerializeToPropertyBag(t)) TypeHandlers.TryGetValue(typeof(PropertyBag), out th);
            else if (t.IsEnum) TypeHandlers.TryGetValue(typeof(Enum), out th);
            else if (t.IsArray) TypeHandlers.TryGetValue(typeof(Array), out th);
            else if (t.IsGenericType) TypeHandlers.TryGetValue(t.GetGenericTypeDefinition(), out th);
            else TypeHandlers.TryGetValue(t, out th);
            return th;
        }

        /// <summary>
        /// Возвращает тип по его полному имени.
        /// </summary>
        /// <param name="fullName">Полное имя типа.</param>
        /// <returns>Тип с указанным полным именем.</returns>
        protected static System.Type GetTypeByName(string fullName)
        {
            // The first attempt uses throwOnError false and an empty catch, so both a null result
            // and any exception that still escapes fall through to the alias fallback.
            System.Type type = null;

            try // First attempt
            {
                type = System.Type.GetType(fullName, false, false);
            }
            catch { }

            // Fallback for type names whose assembly part does not resolve. The text before the
            // first '[' or ',' is looked up in TypeAliases, and the registered handler's assembly
            // suffix is applied to the name without its own assembly part.
            if (type == null) // Attempt failed, use use pattern
            {
                // Example: for "System.Collections.Generic.List`1[[System.Int32, A]], B" the base
                // name is "System.Collections.Generic.List`1", the stripped name is
                // "System.Collections.Generic.List`1[[System.Int32, A]]" and the pattern for
                // List<> appends the assembly part of the registered List<> type. For
                // "System.Int32, B" the result is "System.Int32" followed by the assembly part of
                // int.
                string baseName = GetBaseTypeName(fullName);
                string pattern;
                if (TypeAliases.TryGetValue(baseName, out pattern))
                {
                    string realName = string.Format(pattern, StripAssemblyName(fullName));
                    // The inner generic arguments keep their own assembly names, so if one of
                    // those does not resolve, this second attempt throws because throwOnError is
                    // true.
                    type = System.Type.GetType(realName, true, false);
                }
                else
                {
                    // Names whose base type has no registered handler, for example a custom
                    // element class, end here with a TypeLoadException.
                    throw new TypeLoadException(string.Format("Unable to load type '{0}'.", fullName));
                }
            }

            return type;
        }

        /// <summary>
        /// Возвращает шаблон полного имени указанного типа  для <see cref="M:String.Format()">String.Format</see>.
        /// </summary>
        /// <param name="t">Тип, для которого необходимо получить полное имя в <see cref="M:String.Format()">String.Format</see> формате.</param>
        /// <returns>Шаблон полного имени.</returns>
        protected static string TypeToNamePattern(System.Type t)
        {
            // Example: if AssemblyQualifiedName is "System.Guid, A", the first comma is at index
            // 11 and the pattern becomes "{0}, A". The handled types registered here are
            // non-generic types or open definitions, whose names carry no bracketed arguments, so
            // the first comma ends the type name.
            string name = t.AssemblyQualifiedName;
            int sep = name.IndexOf(',');
            name = "{0}" + name.Substring(sep);

            return name;
        }

        /// <summary>
        /// Возвращает имя базового типа в указанном полном имени типа.
        /// </summary>
        /// <param name="fullName">Полное имя типа, суммарное имя типа.</param>
        /// <returns>Имя базового типа в полном имени типа.</returns>
        protected static string GetBaseTypeName(string fullName)
        {
            string name = fullName;
            // The bracket is checked before the comma because generic argument lists contain
            // commas. For "System.Int32[], A" the cut at '[' yields "System.Int32", so array names
            // resolve through the int pattern.
            int sep = name.IndexOf('[');
            if (sep != -1) return name.Substring(0, sep);
            sep = name.IndexOf(',');
            if (sep != -1) return name.Substring(0, sep);
            return fullName;
        }

        private static string StripAssemblyName(string fullName)
        {
            // LastIndexOf returns -1 when there is no bracket, so the search starts at 0.
            // Otherwise it starts after the last closing bracket, which keeps commas inside
            // generic arguments. A name with no comma is returned unchanged.
            int start = fullName.LastIndexOf(']');
            int sep = fullName.IndexOf(',', start + 1);
            return sep != -1 ? fullName.Substring(0, sep) : fullName;
        }

        /// <summary>
        /// Регистрирует указанный обработчик типа.
        /// </summary>
        /// <param name="handler">Обработчик типа.</param>
        protected static void RegisterTypeHandler(ITypeHandler handler)
        {
            // The alias is keyed by FullName; for open generic types this is a name such as
            // "System.Collections.Generic.Dictionary`2", which GetBaseTypeName produces from a
            // closed name.
            TypeAliases[handler.HandledType.FullName] = TypeToNamePattern(handler.HandledType);
            TypeHandlers[handler.HandledType] = handler;
        }

        /// <summary>
        /// Удаляет обработчик указанного типа.
        /// </summary>
        /// <param name="t">Тип, обработчик которого необходимо удалить.</param>
        protected void UregisterTypeHandler(System.Type t)
        {
            // Only the handler entry is removed; the TypeAliases entry stays, so GetTypeByName can
            // still resolve the name. Because the dictionary is static, the removal affects every
            // StreamHeader.
            TypeHandlers.Remove(t);
        }

        /// <summary>
        /// Удаляет указанный обработчик.
        /// </summary>
        /// <param name="handler">Обработчик типа, который необходимо удалить.</param>
        protected void UnregisterTypeHandler(ITypeHandler handler)
        {
            // Removes by the handler's HandledType, so any handler registered under that key is
            // removed, not only this instance.
            TypeHandlers.Remove(handler.HandledType);
        }
        #endregion

        #endregion

        #region Supporting Types & ITypeHandler Implementations
        /// <summary>
        /// Save writes a body at the writer's current position and Load reads one from the reader
        /// position set by Deserialize. HandledType is the registry key and also determines the
        /// TypeAliases entry.
        /// </summary>
        public interface ITypeHandler
        {
            void Save(BinarySerializationContext context, object value);
            object Load(BinarySerializationContext context);
            System.Type HandledType { get; }
        }

        /// <summary>
        /// Adapts the untyped ITypeHandler calls to typed SaveValue and LoadValue methods.
        /// HandledType defaults to THandledType and is virtual so that it can be overridden.
        /// </summary>
        protected abstract class BinaryBaseTypeHandler<THandledType> : ITypeHandler
        {
            public void Save(BinarySerializationContext context, object value)
            {
                // The cast unboxes value types and checks reference types. A boxed enum casts to
                // Enum and any array casts to Array, which is what lets EnumHandler and
                // ArrayHandler accept every concrete enum and array type.
                SaveValue(context, (THandledType) value);
            }

            public object Load(BinarySerializationContext context)
            {
                return LoadValue(context);
            }

            public virtual System.Type HandledType => typeof(THandledType);

            protected abstract void SaveValue(BinarySerializationContext context, THandledType value);
            protected abstract THandledType LoadValue(BinarySerializationContext context);
        }

        /// <summary>
        /// A section's layout is its name, its parameter count, and then one nested header and body
        /// per parameter, each written by ParameterHandler.
        /// </summary>
        private sealed class SectionHandler : BinaryBaseTypeHandler<Section>
        {
            protected override void SaveValue(BinarySerializationContext context, Section value)
            {
                BinaryWriter bw = context.Writer;
                // Section name
                bw.Write(value.Name);
                // Section parameter count
                bw.Write(value.ParameterCount);
                foreach (Parameter param in value)
                {
                    // For each parameter in section serialize as header with it name and value
                    // Parameter serializes itself as value and it's type
                    StreamHeader.SerializeValue(context, param.Name, param);
                }
            }

            /// <summary>
            /// The section is rebuilt against context.Configuration, and the stored count decides
            /// how many nested values are read.
            /// </summary>
            protected override Section LoadValue(BinarySerializationContext context)
            {
                BinaryReader br = context.Reader;
                string sectionName = br.ReadString();
                Section sec = new Section(context.Configuration, sectionName);
                int paramCount = br.ReadInt32();
                for (int i = 0; i < paramCount; i++)
                {
                    // Load parameter
                    Parameter param = (Parameter) StreamHeader.DeserializeValue(context).Value;
                    sec.AddParameter(param);
                }
                return sec;
            }
        }

        /// <summary>
        /// A parameter's layout is its name followed by one nested value header named
        /// "ParameterValue".
        /// </summary>
        private sealed class ParameterHandler : BinaryBaseTypeHandler<Parameter>
        {
            protected override void SaveValue(BinarySerializationContext context, Parameter value)
            {
                context.Writer.Write(value.Name);
                // The Parameter's declared Type is passed, so the nested header records that type
                // rather than the runtime type of the value.
                StreamHeader.SerializeValue(context, "ParameterValue", value.Value, value.Type);
                // Saving clears the parameter's Modified flag once its value has been written.
                value.Modified = false;
            }

            protected override Parameter LoadValue(BinarySerializationContext context)
            {
                string name = context.Reader.ReadString();
                // The header's Type becomes the rebuilt parameter's type, so the declared type
                // survives the round trip.
                IDeserializationResult val = StreamHeader.DeserializeValue(context);

                return new Parameter(context.Configuration, name, val.Type, val.Value, false);
            }
        }

        /// <summary>
        /// An array's layout is the element type's assembly-qualified name, the rank as an int, one
        /// long per dimension, and then one nested "Element" value per item in index order.
        /// </summary>
        private sealed class ArrayHandler : BinaryBaseTypeHandler<Array>
        {
            protected override void SaveValue(BinarySerializationContext context, Array value)
            {
                BinaryWriter bw = context.Writer;
                System.Type elementType = value.GetType().GetElementType();
                bw.Write(elementType.AssemblyQualifiedName);
                // LoadValue reads these values back as the dimension lengths passed to
                // Array.CreateInstance.
                long[] indices = Utility.GetDimensions(value);
                bw.Write(indices.Length);
                for (int i = 0; i < indices.Length; i++)
                {
                    bw.Write(indices[i]);
                    // Initial index for iteration
                    indices[i] = value.GetLowerBound(i);
                }

                // An empty array skips the loop, because the do-while would otherwise call
                // GetValue once with no element at that index.
                if (value.LongLength != 0)
                {
                    do
                    {
                        object item = value.GetValue(indices);
                        // The type recorded for each element comes from Utility.GetType applied to
                        // the declared element type and the item. The loop ends when
                        // Utility.IncrementIndex returns false.
                        StreamHeader.SerializeValue(context, "Element", item, Utility.GetType(elementType, item));
                    } while (Utility.IncrementIndex(value, indices));
                }
            }

            protected override Array LoadValue(BinarySerializationContext context)
            {
                BinaryReader br = context.Reader;
                // Resolved through GetTypeByName, so an element type whose assembly name fails can
                // still load through its alias.
                System.Type elementType = StreamHeader.GetTypeByName(br.ReadString());
                long[] lengths = new long[br.ReadInt32()];
                for (int i = 0; i < lengths.Length; i++)
                {
                    // Read length of each dimension
                    lengths[i] = br.ReadInt64();
                }
                // CreateInstance with lengths gives every dimension a lower bound of zero, which
                // matches the index reset below.
                Array array = Array.CreateInstance(elementType, lengths);
                if (array.LongLength != 0)
                {
                    // Clear indices
                    Array.Clear(lengths, 0, lengths.Length);
                    do
                    {
                        // The loop has the same shape as the one in SaveValue, so elements are
                        // read in the order they were written.
                        IDeserializationResult item = StreamHeader.DeserializeValue(context);
                        array.SetValue(item.Value, lengths);
                    } while (Utility.IncrementIndex(array, lengths));
                }
                return array;
            }
        }

        /// <summary>
        /// A List&lt;T&gt; body is the element type's assembly-qualified name, the count, and then
        /// each item as a nested "Element" value.
        /// </summary>
        private sealed class GenericListHandler : ITypeHandler
        {
            public void Save(BinarySerializationContext context, object value)
            {
                BinaryWriter bw = context.Writer;
                // The element type comes from the first generic argument. This handler is reached
                // through the List<> key, so the value is a closed List<T>.
                System.Type t = value.GetType().GetGenericArguments()[0];
                bw.Write(t.AssemblyQualifiedName);
                ICollection list = value as ICollection;
                bw.Write(list.Count);
                IEnumerable e = value as IEnumerable;
                foreach (object item in e)
                {
                    // Each item is recorded under its runtime type, and a null item is recorded as
                    // object with no body.
                    StreamHeader.SerializeValue(context, "Element", item);
                }
            }

            public object Load(BinarySerializationContext context)
            {
                BinaryReader br = context.Reader;
                System.Type elementType = StreamHeader.GetTypeByName(br.ReadString());
                // A List<T> of the stored element type is built by reflection, and IList.Add then
                // checks each loaded item against T.
                System.Type listType = typeof(List<>).MakeGenericType(elementType);
                ConstructorInfo ci = listType.GetConstructor(System.Type.EmptyTypes);
                IList list = (IList) ci.Invoke(null);
                int count = br.ReadInt32();
                // A stored count of zero yields an empty list.
                while (count != 0)
                {
                    IDeserializationResult item = StreamHeader.DeserializeValue(context);
                    list.Add(item.Value);
                    count--;
                }
                return list;
            }

            public System.Type HandledType => typeof(List<>);
        }

        /// <summary>
        /// Uses the same layout as GenericListHandler; LinkedList&lt;T&gt; also implements the
        /// non-generic ICollection used for the count.
        /// </summary>
        private sealed class GenericLinkedListHandler : ITypeHandler
        {
            public void Save(BinarySerializationContext context, object value)
            {
                BinaryWriter bw = context.Writer;
                System.Type t = value.GetType().GetGenericArguments()[0];
                bw.Write(t.AssemblyQualifiedName);
                ICollection list = value as ICollection;
                bw.Write(list.Count);
                IEnumerable e = value as IEnumerable;
                foreach (object item in e)
                {
                    StreamHeader.SerializeValue(context, "Element", item);
                }
            }

            public object Load(BinarySerializationContext context)
            {
                BinaryReader br = context.Reader;
                System.Type elementType = StreamHeader.GetTypeByName(br.ReadString());
                System.Type listType = typeof(LinkedList<>).MakeGenericType(elementType);
                ConstructorInfo ci = listType.GetConstructor(System.Type.EmptyTypes);
                object list = ci.Invoke(null);
                int count = br.ReadInt32();
                // The overload is selected by the parameter type, so the AddLast that takes a T is
                // chosen rather than the one that takes a node, and appending keeps the saved
                // order.
                MethodInfo add = listType.GetMethod("AddLast", new[] {elementType});
                object[] param = new object[1];
                while (count != 0)
                {
                    IDeserializationResult item = StreamHeader.DeserializeValue(context);
                    param[0] = item.Value;
                    add.Invoke(list, param);
                    count--;
                }
                return list;
            }

            public System.Type HandledType => typeof(LinkedList<>);
        }

        /// <summary>
        /// A dictionary body is the key and value types' assembly-qualified names, the count, and
        /// then each entry as a nested value. Enumerating a Dictionary yields KeyValuePair items,
        /// so each entry goes through GenericKeyValuePairHandler.
        /// </summary>
        private sealed class GenericDictionaryHandler : ITypeHandler
        {
            public void Save(BinarySerializationContext context, object value)
            {
                BinaryWriter bw = context.Writer;
                System.Type[] dictionaryTypes = value.GetType().GetGenericArguments();
                System.Type keyType = dictionaryTypes[0];
                System.Type valueType = dictionaryTypes[1];
                bw.Write(keyType.AssemblyQualifiedName);
                bw.Write(valueType.AssemblyQualifiedName);
                ICollection list = value as ICollection;
                bw.Write(list.Count);
                IEnumerable e = value as IEnumerable;
                foreach (object item in e)
                {
                    StreamHeader.SerializeValue(context, "Element", item);
                }
            }

            public object Load(BinarySerializationContext context)
            {
                BinaryReader br = context.Reader;
                System.Type keyType = StreamHeader.GetTypeByName(br.ReadString());
                System.Type valueType = StreamHeader.GetTypeByName(br.ReadString());
                System.Type dictType = typeof(Dictionary<,>).MakeGenericType(keyType, valueType);
                ConstructorInfo ci = dictType.GetConstructor(System.Type.EmptyTypes);
                IDictionary dict = (IDictionary) ci.Invoke(null);
                int count = br.ReadInt32();
                // The Key and Value properties of the closed pair type unpack each loaded pair.
                System.Type kvpType = typeof(KeyValuePair<,>).MakeGenericType(keyType, valueType);
                PropertyInfo keyProp = kvpType.GetProperty("Key");
                PropertyInfo valueProp = kvpType.GetProperty("Value");
                while (count != 0)
                {
                    object value = StreamHeader.DeserializeValue(context).Value;
                    // Reflection is slow, but it's flexible
                    dict.Add(keyProp.GetValue(value, null), valueProp.GetValue(value, null));
                    count--;
                }
                return dict;
            }

            public System.Type HandledType => typeof(Dictionary<,>);
        }

        /// <summary>
        /// A pair body is the key and value types' assembly-qualified names, followed by Key and
        /// Value as two nested headers.
        /// </summary>
        private sealed class GenericKeyValuePairHandler : ITypeHandler
        {
            public void Save(BinarySerializationContext context, object value)
            {
                BinaryWriter bw = context.Writer;
                System.Type kvpType = value.GetType();
                System.Type[] keyValueTypes = kvpType.GetGenericArguments();
                System.Type keyType = keyValueTypes[0];
                System.Type valueType = keyValueTypes[1];
                // Types of key and value
                bw.Write(keyType.AssemblyQualifiedName);
                bw.Write(valueType.AssemblyQualifiedName);
                PropertyInfo keyProp = kvpType.GetProperty("Key");
                PropertyInfo valueProp = kvpType.GetProperty("Value");
                // Save key and value as two separate headers
                StreamHeader.SerializeValue(context, "Key", keyProp.GetValue(value, null));
                StreamHeader.SerializeValue(context, "Value", valueProp.GetValue(value, null));
            }

            public object Load(BinarySerializationContext context)
            {
                BinaryReader br = context.Reader;
                // These names go straight to Type.GetType with throwOnError true, without the
                // alias fallback of GetTypeByName.
                System.Type keyType = System.Type.GetType(br.ReadString(), true, false);
                System.Type valueType = System.Type.GetType(br.ReadString(), true, false);
                System.Type kvpType = typeof(KeyValuePair<,>).MakeGenericType(keyType, valueType);
                object key = StreamHeader.DeserializeValue(context).Value;
                object value = StreamHeader.DeserializeValue(context).Value;
                // The pair is built through its (TKey, TValue) constructor because KeyValuePair
                // has no setters.
                ConstructorInfo ci = kvpType.GetConstructor(new[] {keyType, valueType});

                return ci.Invoke(new object[] {key, value});
            }

            public System.Type HandledType => typeof(KeyValuePair<,>);
        }

        /// <summary>
        /// Stored as its string form and parsed back by the Version(string) constructor, which
        /// keeps the same number of components.
        /// </summary>
        private sealed class VersionHandler : BinaryBaseTypeHandler<Version>
        {
            protected override void SaveValue(BinarySerializationContext context, Version value)
            {
                // Version saved as version string
                context.Writer.Write(value.ToString());
            }

            protected override Version LoadValue(BinarySerializationContext context)
            {
                return new Version(context.Reader.ReadString());
            }
        }

        /// <summary>
        /// A font body is its name, its Size as a float and its Style as text.
        /// </summary>
        private sealed class FontHandler : BinaryBaseTypeHandler<Font>
        {
            protected override void SaveValue(BinarySerializationContext context, Font value)
            {
                // FontFamily, Em Size, Style
                BinaryWriter bw = context.Writer;
                bw.Write(value.Name);
                bw.Write(value.Size);
                // FontStyle is a flags enum, so a combination is written as text such as "Bold,
                // Italic", which Enum.Parse accepts back.
                bw.Write(value.Style.ToString());
            }

            protected override Font LoadValue(BinarySerializationContext context)
            {
                BinaryReader br = context.Reader;
                string fontFamily = br.ReadString();
                float emSize = br.ReadSingle();
                FontStyle style = (FontStyle) Enum.Parse(typeof(FontStyle), br.ReadString());

                return new Font(fontFamily, emSize, style);
            }
        }

        /// <summary>
        /// The concrete enum type is written with the value, because the registry key Enum does not
        /// say which enum is meant.
        /// </summary>
        private sealed class EnumHandler : BinaryBaseTypeHandler<Enum>
        {
            protected override void SaveValue(BinarySerializationContext context, Enum value)
            {
                BinaryWriter bw = context.Writer;
                bw.Write(value.GetType().AssemblyQualifiedName);
                // ToString gives the member name, a comma-separated list for flags, or the number
                // for an undefined value, and Enum.Parse accepts each of these forms.
                bw.Write(value.ToString());
            }

            protected override Enum LoadValue(BinarySerializationContext context)
            {
                BinaryReader br = context.Reader;
                // No alias fallback is used here; an unresolvable enum type throws, and
                // Deserialize logs it.
                System.Type enumType = System.Type.GetType(br.ReadString(), true, false);
                string enumValue = br.ReadString();

                return (Enum) Enum.Parse(enumType, enumValue);
            }
        }

        /// <summary>
        /// A property bag's layout is the contained class's assembly-qualified name, the parameter
        /// count, and then one nested header per parameter, each written by ParameterHandler.
        /// </summary>
        private sealed class PropertyBagHandler : BinaryBaseTypeHandler<PropertyBag>
        {
            protected override void SaveValue(BinarySerializationContext context, PropertyBag value)
            {
                BinaryWriter bw = context.Writer;
                bw.Write(value.ContainedType.AssemblyQualifiedName);
                bw.Write(value.ParameterCount);
                foreach (Parameter param in value)
                {
                    StreamHeader.SerializeValue(context, param.Name, param);
                }
            }

            protected override PropertyBag LoadValue(BinarySerializationContext context)
            {
                BinaryReader br = context.Reader;
                System.Type classType = System.Type.GetType(br.ReadString(), true, false);
                // The bag is rebuilt for the stored class against context.Configuration before its
                // parameters are added.
                PropertyBag bag = new PropertyBag(context.Configuration, classType);
                int paramCount = br.ReadInt32();
                for (int i = 0; i < paramCount; i++)
                {
                    Parameter param = (Parameter) StreamHeader.DeserializeValue(context).Value;
                    bag.AddParameter(param);
                }
                return bag;
            }
        }

        /// <summary>
        /// A Type is stored as its assembly-qualified name and resolved with throwOnError true.
        /// </summary>
        private sealed class TypeHandler : BinaryBaseTypeHandler<System.Type>
        {
            protected override void SaveValue(BinarySerializationContext context, System.Type value)
            {
                context.Writer.Write(value.AssemblyQualifiedName);
            }

            protected override System.Type LoadValue(BinarySerializationContext context)
            {
                return System.Type.GetType(context.Reader.ReadString(), true, false);
            }
        }

        /// <summary>
        /// The tick count is exact, so a TimeSpan round-trips without loss.
        /// </summary>
        private sealed class TimeSpanHandler : BinaryBaseTypeHandler<TimeSpan>
        {
            protected override void SaveValue(BinarySerializationContext context, TimeSpan value)
            {
                // TimeSpan saved as large integer with number of ticks
                context.Writer.Write(value.Ticks);
            }

            protected override TimeSpan LoadValue(BinarySerializationContext context)
            {
                return new TimeSpan(context.Reader.ReadInt64());
            }
        }

        /// <summary>
        /// BinaryWriter writes a length-prefixed string. A null string never reaches this handler,
        /// because Serialize skips null values.
        /// </summary>
        private sealed class StringHandler : BinaryBaseTypeHandler<string>
        {
            protected override void SaveValue(BinarySerializationContext context, string value)
            {
                context.Writer.Write(value);
            }

            protected override string LoadValue(BinarySerializationContext context)
            {
                return context.Reader.ReadString();
            }
        }

        /// <summary>
        /// The Write and Read pairs below use BinaryWriter's fixed-size little-endian encodings:
        /// one byte for bool, byte and sbyte, two for short and ushort, four for int and uint, and
        /// eight for long and ulong.
        /// </summary>
        private sealed class BooleanHandler : BinaryBaseTypeHandler<bool>
        {
            protected override void SaveValue(BinarySerializationContext context, bool value)
            {
                context.Writer.Write(value);
            }

            protected override bool LoadValue(BinarySerializationContext context)
            {
                return context.Reader.ReadBoolean();
            }
        }

        private sealed class ByteHandler : BinaryBaseTypeHandler<byte>
        {
            protected override void SaveValue(BinarySerializationContext context, byte value)
            {
                context.Writer.Write(value);
            }

            protected override byte LoadValue(BinarySerializationContext context)
            {
                return context.Reader.ReadByte();
            }
        }

        private sealed class SByteHandler : BinaryBaseTypeHandler<sbyte>
        {
            protected override void SaveValue(BinarySerializationContext context, sbyte value)
            {
                context.Writer.Write(value);
            }

            protected override sbyte LoadValue(BinarySerializationContext context)
            {
                return context.Reader.ReadSByte();
            }
        }

        private sealed class Int16Handler : BinaryBaseTypeHandler<short>
        {
            protected override void SaveValue(BinarySerializationContext context, short value)
            {
                context.Writer.Write(value);
            }

            protected override short LoadValue(BinarySerializationContext context)
            {
                return context.Reader.ReadInt16();
            }
        }

        private sealed class Int32Handler : BinaryBaseTypeHandler<int>
        {
            protected override void SaveValue(BinarySerializationContext context, int value)
            {
                context.Writer.Write(value);
            }

            protected override int LoadValue(BinarySerializationContext context)
            {
                return context.Reader.ReadInt32();
            }
        }

        private sealed class Int64Handler : BinaryBaseTypeHandler<long>
        {
            protected override void SaveValue(BinarySerializationContext context, long value)
            {
                context.Writer.Write(value);
            }

            protected override long LoadValue(BinarySerializationContext context)
            {
                return context.Reader.ReadInt64();
            }
        }

        private sealed class UInt16Handler : BinaryBaseTypeHandler<ushort>
        {
            protected override void SaveValue(BinarySerializationContext context, ushort value)
            {
                context.Writer.Write(value);
            }

            protected override ushort LoadValue(BinarySerializationContext context)
            {
                return context.Reader.ReadUInt16();
            }
        }

        private sealed class UInt32Handler : BinaryBaseTypeHandler<uint>
        {
            protected override void SaveValue(BinarySerializationContext context, uint value)
            {
                context.Writer.Write(value);
            }

            protected override uint LoadValue(BinarySerializationContext context)
            {
                return context.Reader.ReadUInt32();
            }
        }

        private sealed class UInt64Handler : BinaryBaseTypeHandler<ulong>
        {
            protected override void SaveValue(BinarySerializationContext context, ulong value)
            {
                context.Writer.Write(value);
            }

            protected override ulong LoadValue(BinarySerializationContext context)
            {
                return context.Reader.ReadUInt64();
            }
        }

        /// <summary>
        /// A char is encoded with the writer's encoding and decoded with the reader's, so both must
        /// use the same encoding. BinaryWriter.Write(char) throws on a lone surrogate.
        /// </summary>
        private sealed class CharHandler : BinaryBaseTypeHandler<char>
        {
            protected override void SaveValue(BinarySerializationContext context, char value)
            {
                context.Writer.Write(value);
            }

            protected override char LoadValue(BinarySerializationContext context)
            {
                return context.Reader.ReadChar();
            }
        }

        /// <summary>
        /// A decimal is written as its 16-byte form and read back exactly.
        /// </summary>
        private sealed class DecimalHandler : BinaryBaseTypeHandler<decimal>
        {
            protected override void SaveValue(BinarySerializationContext context, decimal value)
            {
                context.Writer.Write(value);
            }

            protected override decimal LoadValue(BinarySerializationContext context)
            {
                return context.Reader.ReadDecimal();
            }
        }

        /// <summary>
        /// Float and double are stored as IEEE 754 bits, so NaN and infinities round-trip.
        /// </summary>
        private sealed class SingleHandler : BinaryBaseTypeHandler<float>
        {
            protected override void SaveValue(BinarySerializationContext context, float value)
            {
                context.Writer.Write(value);
            }

            protected override float LoadValue(BinarySerializationContext context)
            {
                return context.Reader.ReadSingle();
            }
        }

        private sealed class DoubleHandler : BinaryBaseTypeHandler<double>
        {
            protected override void SaveValue(BinarySerializationContext context, double value)
            {
                context.Writer.Write(value);
            }

            protected override double LoadValue(BinarySerializationContext context)
            {
                return context.Reader.ReadDouble();
            }
        }

        /// <summary>
        /// ToBinary keeps the Kind. A Local value is stored so that FromBinary converts it to local
        /// time in the zone where it is read.
        /// </summary>
        private sealed class DateTimeHandler : BinaryBaseTypeHandler<DateTime>
        {
            protected override void SaveValue(BinarySerializationContext context, DateTime value)
            {
                // Date & Time saved as large integers, saved ticks
                context.Writer.Write(value.ToBinary());
            }

            protected override DateTime LoadValue(BinarySerializationContext context)
            {
                return DateTime.FromBinary(context.Reader.ReadInt64());
            }
        }

        private sealed class DateTimeOffsetHandler : BinaryBaseTypeHandler<DateTimeOffset>
        {
            /// <summary>
            /// Only the UTC instant is stored. The restored DateTime has Kind Utc, so the loaded
            /// DateTimeOffset has the same instant with an offset of zero.
            /// </summary>
            protected override void SaveValue(BinarySerializationContext context, DateTimeOffset value)
            {
                // Date & Time Offset saved as large integers, saved time ticks
                context.Writer.Write(value.UtcDateTime.ToBinary());
            }

            protected override DateTimeOffset LoadValue(BinarySerializationContext context)
            {
                return new DateTimeOffset(DateTime.FromBinary(context.Reader.ReadInt64()));
            }
        }

        private sealed class GuidHandler : BinaryBaseTypeHandler<Guid>
        {
            protected override void SaveValue(BinarySerializationContext context, Guid value)
            {
                // Guid saved as 16 byte array
                context.Writer.Write(value.ToByteArray());
            }

            /// <summary>
            /// ReadBytes returns fewer than 16 bytes at the end of the stream, and the Guid
            /// constructor then throws. Deserialize logs that failure.
            /// </summary>
            protected override Guid LoadValue(BinarySerializationContext context)
            {
                return new Guid(context.Reader.ReadBytes(16));
            }
        }

        /// <summary>
        /// The geometry handlers below store each field in declaration order and read them back in
        /// the same order.
        /// </summary>
        private sealed class PointHandler : BinaryBaseTypeHandler<Point>
        {
            protected override void SaveValue(BinarySerializationContext context, Point value)
            {
                // Point saved as two integers
                BinaryWriter bw = context.Writer;
                bw.Write(value.X);
                bw.Write(value.Y);
            }

            protected override Point LoadValue(BinarySerializationContext context)
            {
                BinaryReader br = context.Reader;
                int x = br.ReadInt32();
                int y = br.ReadInt32();

                return new Point(x, y);
            }
        }

        private sealed class PointFHandler : BinaryBaseTypeHandler<PointF>
        {
            protected override void SaveValue(BinarySerializationContext context, PointF value)
            {
                // PointF saved as two floats
                BinaryWriter bw = context.Writer;
                bw.Write(value.X);
                bw.Write(value.Y);
            }

            protected override PointF LoadValue(BinarySerializationContext context)
            {
                BinaryReader br = context.Reader;
                float x = br.ReadSingle();
                float y = br.ReadSingle();

                return new PointF(x, y);
            }
        }

        private sealed class SizeHandler : BinaryBaseTypeHandler<Size>
        {
            protected override void SaveValue(BinarySerializationContext context, Size value)
            {
                // Size saved as two integers
                BinaryWriter bw = context.Writer;
                bw.Write(value.Width);
                bw.Write(value.Height);
            }

            protected override Size LoadValue(BinarySerializationContext context)
            {
                BinaryReader br = context.Reader;
                int width = br.ReadInt32();
                int height = br.ReadInt32();

                return new Size(width, height);
            }
        }

        private sealed class SizeFHandler : BinaryBaseTypeHandler<SizeF>
        {
            protected override void SaveValue(BinarySerializationContext context, SizeF value)
            {
                // SizeF saved as two floats
                BinaryWriter bw = context.Writer;
                bw.Write(value.Width);
                bw.Write(value.Height);
            }

            protected override SizeF LoadValue(BinarySerializationContext context)
            {
                BinaryReader br = context.Reader;
                float width = br.ReadSingle();
                float height = br.ReadSingle();

                return new SizeF(width, height);
            }
        }

        private sealed class RectangleHandler : BinaryBaseTypeHandler<Rectangle>
        {
            protected override void SaveValue(BinarySerializationContext context, Rectangle value)
            {
                // Rectangle saved as four integers
                BinaryWriter bw = context.Writer;
                // Left and Top equal X and Y for a Rectangle, so the constructor restores the same
                // location.
                bw.Write(value.Left);
                bw.Write(value.Top);
                bw.Write(value.Width);
                bw.Write(value.Height);
            }

            protected override Rectangle LoadValue(BinarySerializationContext context)
            {
                BinaryReader br = context.Reader;
                int left = br.ReadInt32();
                int top = br.ReadInt32();
                int width = br.ReadInt32();
                int height = br.ReadInt32();

                return new Rectangle(left, top, width, height);
            }
        }

        private sealed class RectangleFHandler : BinaryBaseTypeHandler<RectangleF>
        {
            protected override void SaveValue(BinarySerializationContext context, RectangleF value)
            {
                // Rectangle saved as four floats
                BinaryWriter bw = context.Writer;
                bw.Write(value.Left);
                bw.Write(value.Top);
                bw.Write(value.Width);
                bw.Write(value.Height);
            }

            protected override RectangleF LoadValue(BinarySerializationContext context)
            {
                BinaryReader br = context.Reader;
                float left = br.ReadSingle();
                float top = br.ReadSingle();
                float width = br.ReadSingle();
                float height = br.ReadSingle();

                return new RectangleF(left, top, width, height);
            }
        }

        /// <summary>
        /// ToArgb packs alpha, red, green and blue into one int. FromArgb restores the channels but
        /// not a known-color name, and Color equality also compares that name state.
        /// </summary>
        private sealed class ColorHandler : BinaryBaseTypeHandler<Color>
        {
            protected override void SaveValue(BinarySerializationContext context, Color value)
            {
                // Color saved saved as Argb integer
                context.Writer.Write(value.ToArgb());
            }

            protected override Color LoadValue(BinarySerializationContext context)
            {
                return Color.FromArgb(context.Reader.ReadInt32());
            }
        }

        /// <summary>
        /// An address is stored as its text form. IPv6 text includes any scope id, which TryParse
        /// reads back.
        /// </summary>
        private sealed class IPAddressHandler : BinaryBaseTypeHandler<IPAddress>
        {
            protected override void SaveValue(BinarySerializationContext context, IPAddress value)
            {
                // IP Address saved as string
                context.Writer.Write(value.ToString());
            }

            protected override IPAddress LoadValue(BinarySerializationContext context)
            {
                IPAddress ip;
                if (IPAddress.TryParse(context.Reader.ReadString(), out ip))
                {
                    return ip;
                }
                // Unparsable text throws InvalidDataException, which Deserialize logs, leaving
                // Value null.
                throw new InvalidDataException();
            }
        }

        /// <summary>
        /// An endpoint is stored as the address text followed by the port as an int.
        /// </summary>
        private sealed class IPEndPointHandler : BinaryBaseTypeHandler<IPEndPoint>
        {
            protected override void SaveValue(BinarySerializationContext context, IPEndPoint value)
            {
                //Ip Address saved as string, Port - integer
                BinaryWriter bw = context.Writer;
                bw.Write(value.Address.ToString());
                bw.Write(value.Port);
            }

            protected override IPEndPoint LoadValue(BinarySerializationContext context)
            {
                BinaryReader br = context.Reader;
                IPAddress ip;
                // The address must parse before the port is read. A failure throws here, which
                // leaves the port bytes unread.
                if (!IPAddress.TryParse(br.ReadString(), out ip)) throw new InvalidDataException();
                int port = br.ReadInt32();

                return new IPEndPoint(ip, port);
            }
        }
        #endregion
    }
}
