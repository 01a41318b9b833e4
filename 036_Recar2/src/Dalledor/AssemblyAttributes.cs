/*
 * Declares attribute types that only mark code elements or carry string, Type or bool values; none
 * of them holds logic, and their meaning comes from whatever reads them through reflection or code
 * analysis. Each AttributeUsage limits where an attribute may be placed, and those marked
 * AllowMultiple may be repeated on one class or assembly. Constructor arguments are stored in
 * get-only properties and do not change after construction.
 */
using System;

namespace Dalledor
{
    /// <summary>
    /// Any use of this attribute makes the compiler issue an obsolete warning whose message points
    /// to ContractAnnotation.
    /// </summary>
    [Obsolete("Use [ContractAnnotation('=> halt')] instead")]
    [AttributeUsage(AttributeTargets.Method)]
    sealed class TerminatesProgramAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    sealed class LinqTunnelAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Parameter)]
    sealed class NoEnumerationAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
    sealed class RegexPatternAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    sealed class XamlItemsControlAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property)]
    sealed class XamlItemBindingOfItemsControlAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property)]
    sealed class XamlItemStyleOfItemsControlAttribute : Attribute { }

    /// <summary>
    /// AllowMultiple lets one class carry several tag-to-type pairs, one per attribute instance.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    sealed class AspChildControlTypeAttribute : Attribute
    {
        /// <summary>
        /// Both arguments are stored unchanged; the NotNull marks state the expectation, but
        /// nothing here checks for null.
        /// </summary>
        public AspChildControlTypeAttribute([NotNull] string tagName, [NotNull] Type controlType)
        {
            TagName = tagName;
            ControlType = controlType;
        }

        [NotNull]
        public string TagName { get; }

        [NotNull]
        public Type ControlType { get; }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    sealed class AspDataFieldAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    sealed class AspDataFieldsAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property)]
    sealed class AspMethodPropertyAttribute : Attribute { }

    /// <summary>
    /// Repeatable, so a class can list several required attribute names, each instance holding one
    /// string.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    sealed class AspRequiredAttributeAttribute : Attribute
    {
        public AspRequiredAttributeAttribute([NotNull] string attribute)
        {
            Attribute = attribute;
        }

        [NotNull]
        public string Attribute { get; }
    }

    /// <summary>
    /// Unlike the marker attributes, this one must be given a bool when applied, since it has no
    /// parameterless constructor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    sealed class AspTypePropertyAttribute : Attribute
    {
        public bool CreateConstructorReferences { get; }

        public AspTypePropertyAttribute(bool createConstructorReferences)
        {
            CreateConstructorReferences = createConstructorReferences;
        }
    }

    /// <summary>
    /// Applied at assembly level and repeatable, so one assembly can name several namespaces.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    sealed class RazorImportNamespaceAttribute : Attribute
    {
        public RazorImportNamespaceAttribute([NotNull] string name)
        {
            Name = name;
        }

        [NotNull]
        public string Name { get; }
    }

    /// <summary>
    /// Also assembly-level and repeatable, with each instance holding one directive string.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    sealed class RazorDirectiveAttribute : Attribute
    {
        public RazorDirectiveAttribute([NotNull] string directive)
        {
            Directive = directive;
        }

        [NotNull]
        public string Directive { get; }
    }

    /// <summary>
    /// These markers take no arguments and differ only in whether they target methods, properties
    /// or parameters.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    sealed class RazorHelperCommonAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property)]
    sealed class RazorLayoutAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    sealed class RazorWriteLiteralMethodAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    sealed class RazorWriteMethodAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Parameter)]
    sealed class RazorWriteMethodParameterAttribute : Attribute { }
}

namespace System.Runtime.CompilerServices
{
    using System.ComponentModel;

    // this class is needed to use the 'init' type property accessor,
    // when building a .NETFramework project with the C# 9 compiler (LangVersion >= 9).

    [EditorBrowsable(EditorBrowsableState.Never)]
    class IsExternalInit { }
}

namespace System.Runtime.CompilerServices
{
    using System;

    /// <summary>
    /// Indicates that a method is a module initializer to be run before any other code in the module.
    /// Should not be used manually rather leaved for compiler use:
    /// https://github.com/dotnet/roslyn/blob/main/docs/features/module-initializers.md
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    sealed class ModuleInitializerAttribute : Attribute { }
}
