namespace Dalledor.Localization
{
    /// <summary>
    /// Provides constant string for arbitrary locale.
    /// </summary>
    public sealed class ConstantString : IStringSource
    {
        public ConstantString(string value)
        {
            Value = value;
        }

        /// <summary>
        /// Gets constant string value.
        /// </summary>
        public string Value { get; }


        public override string ToString()
        {
            return Value;
        }

        /// <summary>
        /// Returns the same value for every locale.
        /// </summary>
        string IStringSource.GetValueForLocale(ILocale locale)
        {
            return Value;
        }
    }
}
