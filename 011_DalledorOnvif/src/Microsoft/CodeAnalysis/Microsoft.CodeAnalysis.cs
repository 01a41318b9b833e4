namespace Microsoft.CodeAnalysis;

using System;

/// <summary>
/// Marks a type as embedded in the assembly that declares it.
/// </summary>
[AttributeUsage(
    AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface | AttributeTargets.Delegate | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Field | AttributeTargets.Event,
    AllowMultiple = true, Inherited = false)]
internal sealed class EmbeddedAttribute : Attribute { }
