using System;
using System.Xml;
using System.Xml.Linq;

namespace Dalledor.Storage.Xml
{
    /// <summary>Converts a value of <see cref="Type"/> to its XML string form.</summary>
    public interface IXmlPrimitiveWriter
    {
        Type Type { get; }

        string ToXmlString(object value);
    }

    /// <summary>Converts a value of <typeparamref name="T"/> to its XML string form.</summary>
    public interface IXmlPrimitiveWriter<in T> : IXmlPrimitiveWriter
    {
        string ToXmlString(T value);
    }

    /// <summary>Writes a value of <see cref="Type"/> as XML content.</summary>
    public interface IXmlComplexWriter
    {
        Type Type { get; }

        void Write(XmlWriter writer, object value);
    }

    /// <summary>Writes a value of <typeparamref name="T"/> as XML content.</summary>
    public interface IXmlComplexWriter<in T> : IXmlComplexWriter
    {
        void Write(XmlWriter writer, T value);
    }

    /// <summary>Parses a value of <see cref="Type"/> from its XML string form.</summary>
    public interface IXmlPrimitiveReader
    {
        Type Type { get; }

        object Read(string xmlString);
    }

    /// <summary>Parses a value of <typeparamref name="T"/> from its XML string form.</summary>
    public interface IXmlPrimitiveReader<out T> : IXmlPrimitiveReader
    {
        new T Read(string xmlString);
    }

    /// <summary>Builds a value of <see cref="Type"/> from an XML element.</summary>
    public interface IXmlComplexReader
    {
        Type Type { get; }

        object Read(XElement element);
    }

    /// <summary>Builds a value of <typeparamref name="T"/> from an XML element.</summary>
    public interface IXmlComplexReader<out T> : IXmlComplexReader
    {
        new T Read(XElement element);
    }

    /// <summary>The value writers an XML storage writer looks up by type.</summary>
    public interface IXmlWriterContext
    {
        [CanBeNull] IXmlPrimitiveWriter GetPrimitiveValueWriter(Type type);

        [CanBeNull] IXmlComplexWriter GetComplexValueWriter(Type type);
    }

    /// <summary>The value readers an XML storage reader looks up by type.</summary>
    public interface IXmlReaderContext
    {
        [CanBeNull] IXmlPrimitiveReader GetPrimitiveReader(Type type);

        [CanBeNull] IXmlComplexReader GetComplexReader(Type type);
    }
}
