using System.Xml;

namespace Dalledor.Storage.Xml;

/// <summary>
/// Provides extension methods for the <see cref="XmlWriter"/> class.
/// </summary>
public static class XmlWriterEx
{
    /// <summary>
    /// Writes the XML representation of an attribute.
    /// </summary>
    /// <param name="writer">
    /// The <see cref="XmlWriter"/> instance.
    /// </param>
    /// <param name="attribute">
    /// The name of the attribute to write.
    /// </param>
    /// <param name="value">
    /// The value of the attribute to write.
    /// </param>
    public static void WriteAttribute(this XmlWriter writer, string attribute, bool value)
    {
        // Attribute calls must come after a start element and before any child content, or
        // XmlWriter throws InvalidOperationException.
        writer.WriteStartAttribute(attribute);
        // The bool is written as the xs:boolean text "true" or "false", independent of the current
        // culture.
        writer.WriteValue(value);
        writer.WriteEndAttribute();
    }

    /// <summary>
    /// Writes the XML representation of an attribute.
    /// </summary>
    /// <param name="writer">
    /// The <see cref="XmlWriter"/> instance.
    /// </param>
    /// <param name="attribute">
    /// The name of the attribute to write.
    /// </param>
    /// <param name="value">
    /// The value of the attribute to write.
    /// </param>
    public static void WriteAttribute(this XmlWriter writer, string attribute, DateTime value)
    {
        // Same start/value/end sequence as the other overloads; the attribute is left open if
        // WriteValue throws.
        writer.WriteStartAttribute(attribute);
        // DateTime is converted through XmlConvert, so the text keeps its time zone kind and does
        // not depend on the current culture.
        writer.WriteValue(value);
        writer.WriteEndAttribute();
    }

    /// <summary>
    /// Writes the XML representation of an attribute.
    /// </summary>
    /// <param name="writer">
    /// The <see cref="XmlWriter"/> instance.
    /// </param>
    /// <param name="attribute">
    /// The name of the attribute to write.
    /// </param>
    /// <param name="value">
    /// The value of the attribute to write.
    /// </param>
    public static void WriteAttribute(this XmlWriter writer, string attribute, decimal value)
    {
        // An attribute of this name must not already exist on the open element, or the output is
        // not well-formed XML.
        writer.WriteStartAttribute(attribute);
        // Decimal is written with the invariant format, for example 1234.5 and never 1 234,5.
        writer.WriteValue(value);
        writer.WriteEndAttribute();
    }

    /// <summary>
    /// Writes the XML representation of an attribute.
    /// </summary>
    /// <param name="writer">
    /// The <see cref="XmlWriter"/> instance.
    /// </param>
    /// <param name="attribute">
    /// The name of the attribute to write.
    /// </param>
    /// <param name="value">
    /// The value of the attribute to write.
    /// </param>
    public static void WriteAttribute(this XmlWriter writer, string attribute, double value)
    {
        // Doubles use the XML schema spelling for special values: INF, -INF and NaN.
        writer.WriteStartAttribute(attribute);
        // The text is culture-invariant, so a reader parsing with XmlConvert gets the same value
        // back.
        writer.WriteValue(value);
        writer.WriteEndAttribute();
    }

    /// <summary>
    /// Writes the XML representation of an attribute.
    /// </summary>
    /// <param name="writer">
    /// The <see cref="XmlWriter"/> instance.
    /// </param>
    /// <param name="attribute">
    /// The name of the attribute to write.
    /// </param>
    /// <param name="value">
    /// The value of the attribute to write.
    /// </param>
    public static void WriteAttribute(this XmlWriter writer, string attribute, float value)
    {
        // Floats follow the same special-value spelling as doubles: INF, -INF and NaN.
        writer.WriteStartAttribute(attribute);
        writer.WriteValue(value);
        writer.WriteEndAttribute();
    }

    /// <summary>
    /// Writes the XML representation of an attribute.
    /// </summary>
    /// <param name="writer">
    /// The <see cref="XmlWriter"/> instance.
    /// </param>
    /// <param name="attribute">
    /// The name of the attribute to write.
    /// </param>
    /// <param name="value">
    /// The value of the attribute to write.
    /// </param>
    public static void WriteAttribute(this XmlWriter writer, string attribute, int value)
    {
        // Ints are written as plain decimal digits, with a leading minus sign when negative.
        writer.WriteStartAttribute(attribute);
        writer.WriteValue(value);
        writer.WriteEndAttribute();
    }

    /// <summary>
    /// Writes the XML representation of an attribute.
    /// </summary>
    /// <param name="writer">
    /// The <see cref="XmlWriter"/> instance.
    /// </param>
    /// <param name="attribute">
    /// The name of the attribute to write.
    /// </param>
    /// <param name="value">
    /// The value of the attribute to write.
    /// </param>
    public static void WriteAttribute(this XmlWriter writer, string attribute, long value)
    {
        // Longs are written as decimal digits, so values beyond the int range keep full precision.
        writer.WriteStartAttribute(attribute);
        writer.WriteValue(value);
        writer.WriteEndAttribute();
    }

    /// <summary>
    /// Writes the XML representation of an attribute.
    /// </summary>
    /// <param name="writer">
    /// The <see cref="XmlWriter"/> instance.
    /// </param>
    /// <param name="attribute">
    /// The name of the attribute to write.
    /// </param>
    /// <param name="value">
    /// The value of the attribute to write.
    /// </param>
    public static void WriteAttribute(this XmlWriter writer, string attribute, object value)
    {
        // The runtime type of value picks the conversion; a null value makes XmlWriter.WriteValue
        // throw.
        writer.WriteStartAttribute(attribute);
        writer.WriteValue(value);
        writer.WriteEndAttribute();
    }

    /// <summary>
    /// Writes the XML representation of an attribute.
    /// </summary>
    /// <param name="writer">
    /// The <see cref="XmlWriter"/> instance.
    /// </param>
    /// <param name="attribute">
    /// The name of the attribute to write.
    /// </param>
    /// <param name="value">
    /// The value of the attribute to write.
    /// </param>
    public static void WriteAttribute(this XmlWriter writer, string attribute, string value)
    {
        // The text is escaped by XmlWriter, so quotes and ampersands in value are safe to pass as
        // they are.
        writer.WriteStartAttribute(attribute);
        writer.WriteValue(value);
        writer.WriteEndAttribute();
    }

    /// <summary>
    /// Writes the XML representation of an element.
    /// </summary>
    /// <param name="writer">
    /// The <see cref="XmlWriter"/> instance.
    /// </param>
    /// <param name="element">
    /// The name of the element to write.
    /// </param>
    /// <param name="attribute">
    /// The name of the attribute to write.
    /// </param>
    /// <param name="value">
    /// The value of the attribute to write.
    /// </param>
    public static void WriteElement(this XmlWriter writer, string element, string attribute, bool value)
    {
        // Produces <element attribute="value"/>. Start and end are paired here, so the writer's
        // depth is unchanged on return.
        writer.WriteStartElement(element);
        writer.WriteStartAttribute(attribute);
        writer.WriteValue(value);
        writer.WriteEndAttribute();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the XML representation of an element.
    /// </summary>
    /// <param name="writer">
    /// The <see cref="XmlWriter"/> instance.
    /// </param>
    /// <param name="element">
    /// The name of the element to write.
    /// </param>
    /// <param name="attribute">
    /// The name of the attribute to write.
    /// </param>
    /// <param name="value">
    /// The value of the attribute to write.
    /// </param>
    public static void WriteElement(this XmlWriter writer, string element, string attribute, DateTime value)
    {
        // Produces <element attribute="..."/> with the DateTime converted through XmlConvert.
        writer.WriteStartElement(element);
        writer.WriteStartAttribute(attribute);
        writer.WriteValue(value);
        writer.WriteEndAttribute();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the XML representation of an element.
    /// </summary>
    /// <param name="writer">
    /// The <see cref="XmlWriter"/> instance.
    /// </param>
    /// <param name="element">
    /// The name of the element to write.
    /// </param>
    /// <param name="attribute">
    /// The name of the attribute to write.
    /// </param>
    /// <param name="value">
    /// The value of the attribute to write.
    /// </param>
    public static void WriteElement(this XmlWriter writer, string element, string attribute, decimal value)
    {
        // Produces <element attribute="..."/> with the decimal written in invariant format.
        writer.WriteStartElement(element);
        writer.WriteStartAttribute(attribute);
        writer.WriteValue(value);
        writer.WriteEndAttribute();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the XML representation of an element.
    /// </summary>
    /// <param name="writer">
    /// The <see cref="XmlWriter"/> instance.
    /// </param>
    /// <param name="element">
    /// The name of the element to write.
    /// </param>
    /// <param name="attribute">
    /// The name of the attribute to write.
    /// </param>
    /// <param name="value">
    /// The value of the attribute to write.
    /// </param>
    public static void WriteElement(this XmlWriter writer, string element, string attribute, double value)
    {
        // Produces <element attribute="..."/>; special double values are written as INF, -INF or
        // NaN.
        writer.WriteStartElement(element);
        writer.WriteStartAttribute(attribute);
        writer.WriteValue(value);
        writer.WriteEndAttribute();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the XML representation of an element.
    /// </summary>
    /// <param name="writer">
    /// The <see cref="XmlWriter"/> instance.
    /// </param>
    /// <param name="element">
    /// The name of the element to write.
    /// </param>
    /// <param name="attribute">
    /// The name of the attribute to write.
    /// </param>
    /// <param name="value">
    /// The value of the attribute to write.
    /// </param>
    public static void WriteElement(this XmlWriter writer, string element, string attribute, float value)
    {
        // Produces <element attribute="..."/>; float values use the same special-value spelling as
        // doubles.
        writer.WriteStartElement(element);
        writer.WriteStartAttribute(attribute);
        writer.WriteValue(value);
        writer.WriteEndAttribute();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the XML representation of an element.
    /// </summary>
    /// <param name="writer">
    /// The <see cref="XmlWriter"/> instance.
    /// </param>
    /// <param name="element">
    /// The name of the element to write.
    /// </param>
    /// <param name="attribute">
    /// The name of the attribute to write.
    /// </param>
    /// <param name="value">
    /// The value of the attribute to write.
    /// </param>
    public static void WriteElement(this XmlWriter writer, string element, string attribute, int value)
    {
        // Produces <element attribute="..."/> with the int written as decimal digits.
        writer.WriteStartElement(element);
        writer.WriteStartAttribute(attribute);
        writer.WriteValue(value);
        writer.WriteEndAttribute();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the XML representation of an element.
    /// </summary>
    /// <param name="writer">
    /// The <see cref="XmlWriter"/> instance.
    /// </param>
    /// <param name="element">
    /// The name of the element to write.
    /// </param>
    /// <param name="attribute">
    /// The name of the attribute to write.
    /// </param>
    /// <param name="value">
    /// The value of the attribute to write.
    /// </param>
    public static void WriteElement(this XmlWriter writer, string element, string attribute, long value)
    {
        // Produces <element attribute="..."/> with the long written as decimal digits.
        writer.WriteStartElement(element);
        writer.WriteStartAttribute(attribute);
        writer.WriteValue(value);
        writer.WriteEndAttribute();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the XML representation of an element.
    /// </summary>
    /// <param name="writer">
    /// The <see cref="XmlWriter"/> instance.
    /// </param>
    /// <param name="element">
    /// The name of the element to write.
    /// </param>
    /// <param name="attribute">
    /// The name of the attribute to write.
    /// </param>
    /// <param name="value">
    /// The value of the attribute to write.
    /// </param>
    public static void WriteElement(this XmlWriter writer, string element, string attribute, object value)
    {
        // Produces <element attribute="..."/>; a null value throws while the element is still
        // open.
        writer.WriteStartElement(element);
        writer.WriteStartAttribute(attribute);
        writer.WriteValue(value);
        writer.WriteEndAttribute();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the XML representation of an element.
    /// </summary>
    /// <param name="writer">
    /// The <see cref="XmlWriter"/> instance.
    /// </param>
    /// <param name="element">
    /// The name of the element to write.
    /// </param>
    /// <param name="attribute">
    /// The name of the attribute to write.
    /// </param>
    /// <param name="value">
    /// The value of the attribute to write.
    /// </param>
    public static void WriteElement(this XmlWriter writer, string element, string attribute, string value)
    {
        // Produces <element attribute="..."/> with the string value escaped by XmlWriter.
        writer.WriteStartElement(element);
        writer.WriteStartAttribute(attribute);
        writer.WriteValue(value);
        writer.WriteEndAttribute();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the XML representation of an element.
    /// </summary>
    /// <param name="writer">
    /// The <see cref="XmlWriter"/> instance.
    /// </param>
    /// <param name="element">
    /// The name of the element to write.
    /// </param>
    /// <param name="value">
    /// The value of the "Value" attribute to write.
    /// </param>
    public static void WriteElement(this XmlWriter writer, string element, bool value)
    {
        // The attribute name is fixed to "Value". Readers of these elements have to look up that
        // same name.
        writer.WriteStartElement(element);
        writer.WriteStartAttribute("Value");
        writer.WriteValue(value);
        writer.WriteEndAttribute();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the XML representation of an element.
    /// </summary>
    /// <param name="writer">
    /// The <see cref="XmlWriter"/> instance.
    /// </param>
    /// <param name="element">
    /// The name of the element to write.
    /// </param>
    /// <param name="value">
    /// The value of the "Value" attribute to write.
    /// </param>
    public static void WriteElement(this XmlWriter writer, string element, DateTime value)
    {
        // Produces <element Value="..."/> with the DateTime converted through XmlConvert.
        writer.WriteStartElement(element);
        writer.WriteStartAttribute("Value");
        writer.WriteValue(value);
        writer.WriteEndAttribute();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the XML representation of an element.
    /// </summary>
    /// <param name="writer">
    /// The <see cref="XmlWriter"/> instance.
    /// </param>
    /// <param name="element">
    /// The name of the element to write.
    /// </param>
    /// <param name="value">
    /// The value of the "Value" attribute to write.
    /// </param>
    public static void WriteElement(this XmlWriter writer, string element, decimal value)
    {
        // Produces <element Value="..."/> with the decimal written in invariant format.
        writer.WriteStartElement(element);
        writer.WriteStartAttribute("Value");
        writer.WriteValue(value);
        writer.WriteEndAttribute();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the XML representation of an element.
    /// </summary>
    /// <param name="writer">
    /// The <see cref="XmlWriter"/> instance.
    /// </param>
    /// <param name="element">
    /// The name of the element to write.
    /// </param>
    /// <param name="value">
    /// The value of the "Value" attribute to write.
    /// </param>
    public static void WriteElement(this XmlWriter writer, string element, double value)
    {
        // Produces <element Value="..."/>; special double values are written as INF, -INF or NaN.
        writer.WriteStartElement(element);
        writer.WriteStartAttribute("Value");
        writer.WriteValue(value);
        writer.WriteEndAttribute();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the XML representation of an element.
    /// </summary>
    /// <param name="writer">
    /// The <see cref="XmlWriter"/> instance.
    /// </param>
    /// <param name="element">
    /// The name of the element to write.
    /// </param>
    /// <param name="value">
    /// The value of the "Value" attribute to write.
    /// </param>
    public static void WriteElement(this XmlWriter writer, string element, float value)
    {
        // Produces <element Value="..."/>; float values use the same special-value spelling as
        // doubles.
        writer.WriteStartElement(element);
        writer.WriteStartAttribute("Value");
        writer.WriteValue(value);
        writer.WriteEndAttribute();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the XML representation of an element.
    /// </summary>
    /// <param name="writer">
    /// The <see cref="XmlWriter"/> instance.
    /// </param>
    /// <param name="element">
    /// The name of the element to write.
    /// </param>
    /// <param name="value">
    /// The value of the "Value" attribute to write.
    /// </param>
    public static void WriteElement(this XmlWriter writer, string element, int value)
    {
        // Produces <element Value="..."/> with the int written as decimal digits.
        writer.WriteStartElement(element);
        writer.WriteStartAttribute("Value");
        writer.WriteValue(value);
        writer.WriteEndAttribute();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the XML representation of an element.
    /// </summary>
    /// <param name="writer">
    /// The <see cref="XmlWriter"/> instance.
    /// </param>
    /// <param name="element">
    /// The name of the element to write.
    /// </param>
    /// <param name="value">
    /// The value of the "Value" attribute to write.
    /// </param>
    public static void WriteElement(this XmlWriter writer, string element, long value)
    {
        // Produces <element Value="..."/> with the long written as decimal digits.
        writer.WriteStartElement(element);
        writer.WriteStartAttribute("Value");
        writer.WriteValue(value);
        writer.WriteEndAttribute();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the XML representation of an element.
    /// </summary>
    /// <param name="writer">
    /// The <see cref="XmlWriter"/> instance.
    /// </param>
    /// <param name="element">
    /// The name of the element to write.
    /// </param>
    /// <param name="value">
    /// The value of the "Value" attribute to write.
    /// </param>
    public static void WriteElement(this XmlWriter writer, string element, object value)
    {
        // Produces <element Value="..."/>; the conversion depends on the runtime type of value.
        writer.WriteStartElement(element);
        writer.WriteStartAttribute("Value");
        writer.WriteValue(value);
        writer.WriteEndAttribute();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the XML representation of an element.
    /// </summary>
    /// <param name="writer">
    /// The <see cref="XmlWriter"/> instance.
    /// </param>
    /// <param name="element">
    /// The name of the element to write.
    /// </param>
    /// <param name="value">
    /// The value of the "Value" attribute to write.
    /// </param>
    public static void WriteElement(this XmlWriter writer, string element, string value)
    {
        // Produces <element Value="..."/> with the string value escaped by XmlWriter.
        writer.WriteStartElement(element);
        writer.WriteStartAttribute("Value");
        writer.WriteValue(value);
        writer.WriteEndAttribute();
        writer.WriteEndElement();
    }
}
