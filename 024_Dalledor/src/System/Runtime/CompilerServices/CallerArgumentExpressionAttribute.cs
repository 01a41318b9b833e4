/*
 * Declares the attribute the C# compiler recognizes by name to capture a caller's argument text;
 * ParameterName stores the name of the referenced parameter.
 */
namespace System.Runtime.CompilerServices
{
    using System;

    /// <summary>
    /// Generator use.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = false)]
    internal sealed class CallerArgumentExpressionAttribute : Attribute
    {
        public CallerArgumentExpressionAttribute(string parameterName)
        {
            ParameterName = parameterName;
        }

        public string ParameterName { get; }
    }
}
