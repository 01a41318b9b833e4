using System;

namespace Dalledor
{
  /// <summary>CollectionAccess attribute. Can be used to give a hint for CollectionNeverUpdated.</summary>
  [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property)]
  internal sealed class CollectionAccessAttribute : Attribute
  {
    /// <summary>
    /// The access kind is stored as given for tools to read, with no range check.
    /// </summary>
    public CollectionAccessAttribute(CollectionAccessType collectionAccessType)
    {
      CollectionAccessType = collectionAccessType;
    }
    public CollectionAccessType CollectionAccessType { get; }
  }

  /// <summary>Assertion attribute. Indicates that the method is an assertion or Debug.Assert analog.</summary>
  [AttributeUsage(AttributeTargets.Method)]
  internal sealed class AssertionMethodAttribute : Attribute { }

  /// <summary>Indicates that the parameter is a condition which is always true or always false.</summary>
  [AttributeUsage(AttributeTargets.Parameter)]
  internal sealed class AssertionConditionAttribute : Attribute
  {
    /// <summary>
    /// The condition kind is stored as given for tools to read, with no range check.
    /// </summary>
    public AssertionConditionAttribute(AssertionConditionType conditionType)
    {
      ConditionType = conditionType;
    }
    public AssertionConditionType ConditionType { get; }
  }

  /// <summary>[Obsolete] Use [ContractAnnotation('=> halt')] instead</summary>
  [AttributeUsage(AttributeTargets.Method)]
  [Obsolete("Use [ContractAnnotation('=> halt')] instead")]
  internal sealed class TerminatesProgramAttribute : Attribute { }

  /// <summary>
  /// A marker only, with no arguments and no state.
  /// </summary>
  [AttributeUsage(AttributeTargets.Method)]
  internal sealed class LinqTunnelAttribute : Attribute { }

  /// <summary>
  /// A marker only, with no arguments and no state.
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter)]
  internal sealed class NoEnumerationAttribute : Attribute { }

  /// <summary>Indicates parameter or variable of string type, which represents a regular expression.</summary>
  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
  internal sealed class RegexPatternAttribute : Attribute { }

  /// <summary>Indicates that the type is a WPF ItemsControl</summary>
  [AttributeUsage(AttributeTargets.Class)]
  internal sealed class XamlItemsControlAttribute : Attribute { }

  /// <summary>Indicates that the property should be the source of items for this WPF ItemsControl</summary>
  [AttributeUsage(AttributeTargets.Property)]
  internal sealed class XamlItemBindingOfItemsControlAttribute : Attribute { }

  /// <summary>Indicates that the property should be the style of item containers for this WPF ItemsControl</summary>
  [AttributeUsage(AttributeTargets.Property)]
  internal sealed class XamlItemStyleOfItemsControlAttribute : Attribute { }

  /// <summary>Indicates the reference to a child control of specific type.</summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
  internal sealed class AspChildControlTypeAttribute : Attribute
  {
    /// <summary>
    /// AllowMultiple lets one class declare several child tags, with one attribute per tag. Neither
    /// argument is null-checked, despite [NotNull].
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

  /// <summary>Indicates that method is ASP field data binder, like Eval, Bind, XPath</summary>
  [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
  internal sealed class AspDataFieldAttribute : Attribute { }

  /// <summary>Indicates that method is ASP data source binder, like Gridview.DataSource, ListView.DataSource</summary>
  [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
  internal sealed class AspDataFieldsAttribute : Attribute { }

  /// <summary>Indicates that property is ASP method property, e.g. Gridview.RowsEvents or ListView.ItemEvents</summary>
  [AttributeUsage(AttributeTargets.Property)]
  internal sealed class AspMethodPropertyAttribute : Attribute { }

  /// <summary>Indicates the required attribute for child control</summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
  internal sealed class AspRequiredAttributeAttribute : Attribute
  {
    /// <summary>
    /// AllowMultiple is set, so a class carries one instance per required attribute.
    /// </summary>
    public AspRequiredAttributeAttribute([NotNull] string attribute)
    {
      Attribute = attribute;
    }
    [NotNull]
    public string Attribute { get; }
  }

  /// <summary>Indicates the type property. The attribute constructor has parameter that indicates whether or not to create a reference of the constructor.</summary>
  [AttributeUsage(AttributeTargets.Property)]
  internal sealed class AspTypePropertyAttribute : Attribute
  {
    public bool CreateConstructorReferences { get; }
    /// <summary>
    /// The flag is fixed at construction because the property has no setter.
    /// </summary>
    public AspTypePropertyAttribute(bool createConstructorReferences)
    {
      CreateConstructorReferences = createConstructorReferences;
    }
  }

  /// <summary>
  /// This is assembly-level and repeatable, so each imported namespace gets its own attribute
  /// instance.
  /// </summary>
  [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
  internal sealed class RazorImportNamespaceAttribute : Attribute
  {
    public RazorImportNamespaceAttribute([NotNull] string name)
    {
      Name = name;
    }
    [NotNull]
    public string Name { get; }
  }

  [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
  internal sealed class RazorDirectiveAttribute : Attribute
  {
    /// <summary>
    /// This is assembly-level and repeatable, with one directive per instance; the directive is not
    /// null-checked.
    /// </summary>
    public RazorDirectiveAttribute([NotNull] string directive)
    {
      Directive = directive;
    }
    [NotNull]
    public string Directive { get; }
  }
  /// <summary>
  /// A marker only, with no arguments.
  /// </summary>
  [AttributeUsage(AttributeTargets.Method)]
  internal sealed class RazorHelperCommonAttribute : Attribute { }

  /// <summary>Razor attribute. Indicates that the property receives the layout page.</summary>
  [AttributeUsage(AttributeTargets.Property)]
  internal sealed class RazorLayoutAttribute : Attribute { }

  [AttributeUsage(AttributeTargets.Method)]
  internal sealed class RazorWriteLiteralMethodAttribute : Attribute { }

  /// <summary>Razor attribute. Indicates that the method writes its parameter to the output.</summary>
  [AttributeUsage(AttributeTargets.Method)]
  internal sealed class RazorWriteMethodAttribute : Attribute { }

  [AttributeUsage(AttributeTargets.Parameter)]
  internal sealed class RazorWriteMethodParameterAttribute : Attribute { }
}
