/*
 * Kinds of XML diff change: added, removed or changed.
 */
namespace Dalledor.XmlUtlity {
    public enum XmlDiffChangeType {
        Added,
        Removed,
        Changed
    }
}
