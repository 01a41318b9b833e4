/*
 * Defines CallerArgumentExpressionAttribute, which the C# compiler recognizes by name to pass a
 * caller's argument text into the marked string parameter.
 */
using System;

namespace System.Runtime.CompilerServices {
    [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = false)]
    internal sealed class CallerArgumentExpressionAttribute : Attribute {
        public CallerArgumentExpressionAttribute(string parameterName) {
            ParameterName = parameterName;
        }
        public string ParameterName { get; }
    }
}
