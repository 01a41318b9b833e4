namespace Dalledor
{
    /// <summary>
    /// Values of the type specify the assertion type. See <see cref="ContractAnnotationAttribute"/>
    /// </summary>
    internal enum AssertionConditionType
    {
        /// <summary>Specified value is true.</summary>
        IS_TRUE = 0,
        /// <summary>Specified value is false.</summary>
        IS_FALSE = 1,
        /// <summary>Specified value is null.</summary>
        IS_NULL = 2,
        /// <summary>Specified value is not null.</summary>
        IS_NOT_NULL = 3
    }
}
