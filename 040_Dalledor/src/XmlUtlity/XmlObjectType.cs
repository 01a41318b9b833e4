/*
 * Distinguishes XML elements from XML attributes.
 */
namespace Dalledor.XmlUtlity {
    public enum XmlObjectType {
        Element,
        Attribute
    }
}
