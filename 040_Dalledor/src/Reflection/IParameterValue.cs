using System;
using System.Reflection;

namespace Dalledor.Reflection
{
    /// <summary>
    /// A value offered for a method or constructor parameter, matched by name, position and type
    /// (see <see cref="ParameterValue"/> and <see cref="ParameterValueMatcher"/>).
    /// </summary>
    public interface IParameterValue
    {
        /// <summary>Gets the name of the parameter, or null for any name.</summary>
        string ParameterName { get; }

        /// <summary>Gets the type the value is offered as.</summary>
        Type ValueType { get; }

        /// <summary>Gets the value.</summary>
        object Value { get; }

        /// <summary>Gets the position of the parameter, or null for any position.</summary>
        int? Ordinal { get; }

        /// <summary>Returns the value when it fits <paramref name="parameterInfo"/>.</summary>
        bool TryGetValueFor(ParameterInfo parameterInfo, out object value);
    }
}
