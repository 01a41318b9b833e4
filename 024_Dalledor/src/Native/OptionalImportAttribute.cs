namespace Native
{
    using System;

    /// <summary>
    /// Informs binder that it is optional to bind against the marked field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    internal sealed class OptionalImportAttribute : Attribute
    {
        // Informs binder that it is optional to bind against the marked field.
    }
}
