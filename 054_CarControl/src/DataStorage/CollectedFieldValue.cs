using Dalledor;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Encapsulates the field value for the vehicle registration system log.
    /// </summary>
    public sealed class CollectedFieldValue : ICollectedFieldValue
    {
        /// <summary>
        /// Value must not be null; an empty string is accepted.
        /// </summary>
        public CollectedFieldValue(long fieldId, [NotNull] string value)
        {
            Verify.Argument.IsNotNull(value, nameof(value));
            FieldId = fieldId;
            Value = value;
        }

        // ReSharper disable once SuggestBaseTypeForParameter
        /// <summary>
        ///  Returns the actual value of this field.
        /// </summary>
        public string GetValue(IVehicleRegistrationLogFieldsWriterContext context) => Value;

        /// <summary>
        /// Returns string representing this value.
        /// </summary>
        public override string ToString() => Value;

        /// <summary>
        /// Value is private, so outside code reads it only through GetValue or ToString, and
        /// GetValue ignores the writer context.
        /// </summary>
        [NotNull]
        string Value { get; }

        public long FieldId { get; }
    }
}
