/*
 * Writes object data as XML through a wrapped XmlWriter. Child objects become nested elements,
 * attributes go on the currently open element, and each parameter becomes its own element that
 * carries its value in an attribute named Value unless another name is given. Each write picks a
 * route by type: null becomes the text Null, ISupportSerialization objects save themselves into a
 * new element, Context's primitive writers give attribute text, complex writers fill an element,
 * enums use ToString, and any other type throws NotSupportedException. XmlWriter accepts
 * attributes only before an element's content, so attribute calls must come before any child or
 * parameter on the same element.
 */
using System.Xml;

namespace Dalledor.Storage.Xml;

/// <summary>
/// Represents an output storage that writes to an existing XML element using an <see cref="XmlWriter"/>.
/// </summary>
public sealed class XmlWriterStorage : IObjectStorageWriter
{
    /// <summary>
    /// Initializes a new instance of the <see cref="XmlWriterStorage"/> class.
    /// </summary>
    /// <param name="context">
    /// The <see cref="IXmlWriterContext"/> object that governs the storage's behavior.
    /// </param>
    /// <param name="writer">
    /// The <see cref="XmlWriter"/> object that performs actual writing.
    /// </param>
    public XmlWriterStorage(IXmlWriterContext context, XmlWriter writer)
    {
        Verify.Argument.IsNotNull(context);
        Verify.Argument.IsNotNull(writer);

        Context = context;
        XmlWriter = writer;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="XmlWriterStorage"/> class.
    /// </summary>
    /// <param name="writer">
    /// The <see cref="XmlWriter"/> object that performs actual writing.
    /// </param>
    public XmlWriterStorage(XmlWriter writer)
    {
        Verify.Argument.IsNotNull(writer);

        // Without an explicit context, type lookups go through XmlWriterContext.Default.
        Context = XmlWriterContext.Default;
        XmlWriter = writer;
    }

    /// <summary>
    /// Gets the <see cref="IXmlWriterContext"/> object that governs the storage's behavior.
    /// </summary>
    public IXmlWriterContext Context { get; }

    /// <summary>
    /// Gets the <see cref="XmlWriter"/> object that performs actual writing.
    /// </summary>
    public XmlWriter XmlWriter { get; }

    /// <summary>
    /// Every null path for both attributes and parameters ends here and writes the literal text
    /// Null as the attribute value.
    /// </summary>
    private void WriteNullAttributeValue(string name)
    {
        XmlWriter.WriteStartAttribute(name);
        XmlWriter.WriteValue("Null");
        XmlWriter.WriteEndAttribute();
    }

    /// <summary>
    /// This is reached only by the enum fallback, after a null check, which is why data! is used.
    /// Enum ToString gives the member name, or the number for a value with no named member.
    /// </summary>
    private void WriteStringAttributeValue<T>(string name, T data)
    {
        XmlWriter.WriteStartAttribute(name);
        XmlWriter.WriteValue(data!.ToString());
        XmlWriter.WriteEndAttribute();
    }

    private void WriteAttributeValue(string name, IXmlPrimitiveWriter writer, object? value)
    {
        XmlWriter.WriteStartAttribute(name);
        XmlWriter.WriteValue(writer.ToXmlString(value));
        XmlWriter.WriteEndAttribute();
    }

    /// <summary>
    /// A writer that implements IXmlPrimitiveWriter&lt;T&gt; takes the value as T; otherwise it
    /// goes through the untyped object overload.
    /// </summary>
    private void WriteAttributeValue<T>(string name, IXmlPrimitiveWriter writer, T value)
    {
        XmlWriter.WriteStartAttribute(name);
        if (writer is IXmlPrimitiveWriter<T> typedWriter)
        {
            XmlWriter.WriteValue(typedWriter.ToXmlString(value));
        }
        else
        {
            XmlWriter.WriteValue(writer.ToXmlString(value));
        }
        XmlWriter.WriteEndAttribute();
    }

    /// <inheritdoc/>
    public IObjectStorageWriter BeginChildObject(string name)
    {
        // Returns this same instance. Nesting is kept only by the XmlWriter's stack of open
        // elements, so each Begin must be matched by an End in reverse order.
        Verify.Argument.IsNeitherNullNorWhitespace(name);

        XmlWriter.WriteStartElement(name);
        return this;
    }

    /// <inheritdoc/>
    public void EndChildObject(IObjectStorageWriter writer)
    {
        // Only checks that the writer passed in is this instance, then closes whichever element is
        // currently open.
        Verify.Argument.IsTrue(writer == this, nameof(writer), "Invalid writer.");

        XmlWriter.WriteEndElement();
    }

    /// <inheritdoc/>
    public void WriteAttribute<T>(string name, T? data) where T : struct
    {
        Verify.Argument.IsNeitherNullNorWhitespace(name);

        if (data != null)
        {
            // The unwrapped value is dispatched by type like any other non-null value.
            WriteAttribute(name, data.Value);
            return;
        }

        WriteNullAttributeValue(name);
    }

    private static Exception GetUnsupportedAttributeException(Type type)
    {
        return new NotSupportedException($"Type '{type.Name}' is not supported as an attribute by {nameof(XmlWriterStorage)}.");
    }

    /// <inheritdoc/>
    public void WriteAttribute<T>(string name, T? value)
    {
        Verify.Argument.IsNeitherNullNorWhitespace(name);

        if (value == null)
        {
            WriteNullAttributeValue(name);
            return;
        }

        // Lookup uses the declared type T, not the value's runtime type. For example, with T as
        // object and an int value, the writer for object is looked up; the WriteAttribute(string,
        // object) overload uses the runtime type instead.
        Type type = typeof(T);
        // A primitive writer is checked before the enum fallback, so a writer registered for an
        // enum type wins over ToString.
        if (Context.GetPrimitiveValueWriter(type) is { } primitiveWriter)
        {
            WriteAttributeValue(name, primitiveWriter, value);
            return;
        }
        if (type.IsEnum)
        {
            WriteStringAttributeValue(name, value);
            return;
        }
        // Attributes have no complex-writer or ISupportSerialization route, so such types throw
        // here even though WriteParameter accepts them.
        throw GetUnsupportedAttributeException(type);
    }

    /// <inheritdoc/>
    public void WriteAttribute(string name, object? data)
    {
        Verify.Argument.IsNeitherNullNorWhitespace(name);

        if (data == null)
        {
            WriteNullAttributeValue(name);
            return;
        }

        // Runtime type, so a boxed int finds the writer registered for int.
        Type type = data.GetType();
        if (Context.GetPrimitiveValueWriter(type) is { } primitiveWriter)
        {
            WriteAttributeValue(name, primitiveWriter, data);
            return;
        }
        if (type.IsEnum)
        {
            WriteStringAttributeValue(name, data);
            return;
        }
        throw GetUnsupportedAttributeException(type);
    }

    /// <inheritdoc/>
    public void WriteParameter<T>(string name, T? data) where T : struct
    {
        Verify.Argument.IsNeitherNullNorWhitespace(name);

        if (data != null)
        {
            // A non-null nullable parameter takes the attribute name Value, the same as the other
            // name-only overloads.
            WriteParameter(name, "Value", data.Value);
            return;
        }
        // A null value gives an empty element, for example <Size Value="Null"/> for name Size.
        XmlWriter.WriteStartElement(name);
        WriteNullAttributeValue("Value");
        XmlWriter.WriteEndElement();
    }

    /// <inheritdoc/>
    public void WriteParameter<T>(string name, T? data)
    {
        Verify.Argument.IsNeitherNullNorWhitespace(name);
        WriteParameter(name, "Value", data);
    }

    /// <inheritdoc/>
    public void WriteParameter(string name, object? data)
    {
        Verify.Argument.IsNeitherNullNorWhitespace(name);
        WriteParameter(name, "Value", data);
    }

    /// <inheritdoc/>
    public void WriteParameter<T>(string name, string attribute, T? data) where T : struct
    {
        Verify.Argument.IsNeitherNullNorWhitespace(name);
        Verify.Argument.IsNeitherNullNorWhitespace(attribute);

        if (data == null)
        {
            XmlWriter.WriteStartElement(name);
            WriteNullAttributeValue(attribute);
            XmlWriter.WriteEndElement();
        }
        else
        {
            WriteParameter(name, attribute, data.Value);
        }
    }

    private static Exception GetUnsupportedParameterException(Type type)
    {
        return new NotSupportedException($"Type '{type.Name}' is not supported as a parameter by {nameof(XmlWriterStorage)}.");
    }

    /// <inheritdoc/>
    public void WriteParameter<T>(string name, string attribute, T? data)
    {
        Verify.Argument.IsNeitherNullNorWhitespace(name);
        Verify.Argument.IsNeitherNullNorWhitespace(attribute);

        if (data == null)
        {
            XmlWriter.WriteStartElement(name);
            WriteNullAttributeValue(attribute);
            XmlWriter.WriteEndElement();
            return;
        }
        // Checked before any Context lookup. The object writes its own attributes and children
        // into the new element through this storage, and the attribute argument is not used.
        if (data is ISupportSerialization supportSerialization)
        {
            XmlWriter.WriteStartElement(name);
            supportSerialization.Save(this);
            XmlWriter.WriteEndElement();
            return;
        }

        // Declared type T decides the lookups below, as in the generic WriteAttribute.
        Type type = typeof(T);

        if (Context.GetPrimitiveValueWriter(type) is { } primitiveWriter)
        {
            XmlWriter.WriteStartElement(name);
            WriteAttributeValue(attribute, primitiveWriter, data);
            XmlWriter.WriteEndElement();
            return;
        }
        // A complex writer fills the element's content itself, so the attribute argument is
        // ignored on this route as well.
        if (Context.GetComplexValueWriter(type) is { } complexWriter)
        {
            XmlWriter.WriteStartElement(name);
            // A writer typed for T takes the value without going through object.
            if (complexWriter is IXmlComplexWriter<T> typedWriter)
            {
                typedWriter.Write(XmlWriter, data);
            }
            else
            {
                complexWriter.Write(XmlWriter, data);
            }
            XmlWriter.WriteEndElement();
            return;
        }
        // Enums reach here only when Context has neither a primitive nor a complex writer for that
        // enum type.
        if (type.IsEnum)
        {
            XmlWriter.WriteStartElement(name);
            WriteStringAttributeValue(attribute, data);
            XmlWriter.WriteEndElement();
            return;
        }
        throw GetUnsupportedParameterException(type);
    }

    /// <inheritdoc/>
    public void WriteParameter(string name, string attribute, object? data)
    {
        Verify.Argument.IsNeitherNullNorWhitespace(name);
        Verify.Argument.IsNeitherNullNorWhitespace(attribute);

        if (data == null)
        {
            XmlWriter.WriteStartElement(name);
            WriteNullAttributeValue(attribute);
            XmlWriter.WriteEndElement();
            return;
        }
        if (data is ISupportSerialization supportSerialization)
        {
            XmlWriter.WriteStartElement(name);
            supportSerialization.Save(this);
            XmlWriter.WriteEndElement();
            return;
        }

        // Runtime type, so an ISupportSerialization-free value declared as object still finds the
        // writer for its actual type.
        Type type = data.GetType();

        if (Context.GetPrimitiveValueWriter(type) is { } primitiveWriter)
        {
            XmlWriter.WriteStartElement(name);
            WriteAttributeValue(attribute, primitiveWriter, data);
            XmlWriter.WriteEndElement();
            return;
        }
        if (Context.GetComplexValueWriter(type) is { } complexWriter)
        {
            XmlWriter.WriteStartElement(name);
            // Only the untyped Write is used here, because no static type is available to match a
            // typed complex writer.
            complexWriter.Write(XmlWriter, data);
            XmlWriter.WriteEndElement();
            return;
        }
        if (type.IsEnum)
        {
            XmlWriter.WriteStartElement(name);
            WriteStringAttributeValue(attribute, data);
            XmlWriter.WriteEndElement();
            return;
        }
        throw GetUnsupportedParameterException(type);
    }
}
