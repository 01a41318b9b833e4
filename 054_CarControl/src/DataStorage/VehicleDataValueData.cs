namespace CarControl.DataStorage
{
    /// <summary>
    /// Provides basic information about the field and record.
    /// </summary>
    public sealed class VehicleDataValueData
    {
        #region Ctor

        /// <summary>
        /// Creates a new instance of the <see cref="VehicleDataValueData"/> class.
        /// </summary>
        /// <param name="fieldId">Field ID.</param>
        /// <param name="value">Field value.</param>
        public VehicleDataValueData(long fieldId, string value)
        {
            // FieldId pairs the value with a field; the value string is stored as given and may be
            // null.
            FieldId = fieldId;
            Value = value;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Field ID.
        /// </summary>
        public long FieldId { get; }

        /// <summary>
        /// Field value.
        /// </summary>
        public string Value { get; }

        #endregion
    }
}
