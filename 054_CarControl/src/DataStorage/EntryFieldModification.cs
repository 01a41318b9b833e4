namespace CarControl.DataStorage
{
    /// <summary>
    /// Modifies the value of the field in entry.
    /// </summary>
    public class EntryFieldModification
    {
        /// <summary>
        /// Field ID.
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// New value of field in the entry.
        /// </summary>
        public string Value { get; set; }
    }
}
