/*
 * Holds an optional key field id inside a mutable reference object.
 */
using Dalledor;

namespace CarControl.DataStorage
{
    public sealed class KeyFieldWrapper
    {
        public long? KeyFieldId { get; set; }
    }
}
