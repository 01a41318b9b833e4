/*
 * Declares marker attributes that carry no behavior of their own. Each one either has no members
 * or only keeps its constructor arguments in get-only properties for code that inspects them. The
 * AttributeUsage on each type limits where the compiler accepts it. Those marked AllowMultiple may
 * be repeated on the same class or assembly; the rest may appear once per target, because
 * AllowMultiple defaults to false.
 */
using System;

namespace Dalledor
{
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
	// ReSharper disable InconsistentNaming

	[System.AttributeUsage(System.AttributeTargets.Constructor | System.AttributeTargets.Method | System.AttributeTargets.Property)]
	sealed class CollectionAccessAttribute : System.Attribute
	{
		/// <summary>
		/// The access kind is stored as given, with no check that it is a defined enum value.
		/// </summary>
		public CollectionAccessAttribute(CollectionAccessType collectionAccessType)
		{
			this.CollectionAccessType = collectionAccessType;
		}

		// ReSharper disable once UnusedAutoPropertyAccessor.Global
		public CollectionAccessType CollectionAccessType { get; }
	}
	/// <summary>
	/// Accepted only on methods, and at most once per method.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Method)]
	sealed class AssertionMethodAttribute : System.Attribute
	{
		public AssertionMethodAttribute() { }
	}

	/// <summary>
	/// Applied to a parameter; the condition kind it stores is fixed at construction and cannot
	/// change afterwards.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Parameter)]
	sealed class AssertionConditionAttribute : System.Attribute
	{
		public AssertionConditionAttribute(AssertionConditionType conditionType)
			=> ConditionType = conditionType;

		// ReSharper disable once UnusedAutoPropertyAccessor.Global
		public AssertionConditionType ConditionType { get; }
	}

	/// <summary>
	/// Any use of this attribute makes the compiler emit an obsolete warning with the message
	/// above, which points to the contract annotation form.
	/// </summary>
	[Obsolete("Use [ContractAnnotation('=> halt')] instead")]
	[System.AttributeUsage(System.AttributeTargets.Method)]
	sealed class TerminatesProgramAttribute : System.Attribute
	{
		public TerminatesProgramAttribute() { }
	}
	[System.AttributeUsage(System.AttributeTargets.Method)]
	sealed class LinqTunnelAttribute : System.Attribute
	{
		public LinqTunnelAttribute() { }
	}
	/// <summary>
	/// Restricted to parameters; it has no state, so its presence alone is the information.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Parameter)]
	sealed class NoEnumerationAttribute : System.Attribute
	{
		public NoEnumerationAttribute() { }
	}

	/// <summary>
	/// Accepted on properties, fields and parameters, so a string member can be tagged where it is
	/// declared.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Property | System.AttributeTargets.Field | System.AttributeTargets.Parameter)]
	sealed class RegexPatternAttribute : System.Attribute
	{
		public RegexPatternAttribute() { }
	}

	/// <summary>
	/// The three Xaml markers split their targets: the first goes on classes, the other two on
	/// properties.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Class)]
	sealed class XamlItemsControlAttribute : System.Attribute
	{
		public XamlItemsControlAttribute() { }
	}
	[System.AttributeUsage(System.AttributeTargets.Property)]
	sealed class XamlItemBindingOfItemsControlAttribute : System.Attribute
	{
		public XamlItemBindingOfItemsControlAttribute() { }
	}
	[System.AttributeUsage(System.AttributeTargets.Property)]
	sealed class XamlItemStyleOfItemsControlAttribute : System.Attribute
	{
		public XamlItemStyleOfItemsControlAttribute() { }
	}

	/// <summary>
	/// AllowMultiple lets one class carry several tag and type pairs, one attribute instance per
	/// pair.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true)]
	sealed class AspChildControlTypeAttribute : System.Attribute
	{
		/// <summary>
		/// Both arguments are stored unchanged, and nothing in this constructor checks them for
		/// null.
		/// </summary>
		public AspChildControlTypeAttribute([NotNull] string tagName, [NotNull] Type controlType)
		{
			TagName = tagName;
			ControlType = controlType;
		}

		[NotNull] public string TagName { get; }
		[NotNull] public Type ControlType { get; }
	}
	[System.AttributeUsage(System.AttributeTargets.Method | System.AttributeTargets.Property)]
	sealed class AspDataFieldAttribute : System.Attribute
	{
		public AspDataFieldAttribute() { }
	}
	[System.AttributeUsage(System.AttributeTargets.Method | System.AttributeTargets.Property)]
	sealed class AspDataFieldsAttribute : System.Attribute
	{
		public AspDataFieldsAttribute() { }
	}

	[System.AttributeUsage(System.AttributeTargets.Property)]
	sealed class AspMethodPropertyAttribute : System.Attribute
	{
		public AspMethodPropertyAttribute() { }
	}

	/// <summary>
	/// Repeatable on a class, with one instance for each attribute name it stores.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true)]
	sealed class AspRequiredAttributeAttribute : System.Attribute
	{
		public AspRequiredAttributeAttribute([NotNull] string attribute) => Attribute = attribute;
		[NotNull] public string Attribute { get; }
	}

	[System.AttributeUsage(System.AttributeTargets.Property)]
	sealed class AspTypePropertyAttribute : System.Attribute
	{
		/// <summary>
		/// The flag is set once in the constructor and exposed read-only.
		/// </summary>
		public bool CreateConstructorReferences { get; }
		public AspTypePropertyAttribute(bool createConstructorReferences) => CreateConstructorReferences = createConstructorReferences;
	}

	/// <summary>
	/// Assembly-level and repeatable, so one instance is applied for each namespace name.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Assembly, AllowMultiple = true)]
	sealed class RazorImportNamespaceAttribute : System.Attribute
	{
		[NotNull] public string Name { get; }
		public RazorImportNamespaceAttribute([NotNull] string name)
			=> Name = name;
	}
	/// <summary>
	/// Also assembly-level and repeatable, with one instance per directive string.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Assembly, AllowMultiple = true)]
	sealed class RazorDirectiveAttribute : System.Attribute
	{
		[NotNull] public string Directive { get; }
		public RazorDirectiveAttribute([NotNull] string directive) => Directive = directive;
	}
	/// <summary>
	/// The remaining Razor markers hold no data, so their meaning lies wholly in the member they
	/// are attached to.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Method)]
	sealed class RazorHelperCommonAttribute : System.Attribute
	{
		public RazorHelperCommonAttribute() { }
	}
	[System.AttributeUsage(System.AttributeTargets.Property)]
	sealed class RazorLayoutAttribute : System.Attribute
	{
		public RazorLayoutAttribute() { }
	}
	[System.AttributeUsage(System.AttributeTargets.Method)]
	sealed class RazorWriteLiteralMethodAttribute : System.Attribute
	{
		public RazorWriteLiteralMethodAttribute() { }
	}
	[System.AttributeUsage(System.AttributeTargets.Method)]
	sealed class RazorWriteMethodAttribute : System.Attribute
	{
		public RazorWriteMethodAttribute() { }
	}
	[System.AttributeUsage(System.AttributeTargets.Parameter)]
	sealed class RazorWriteMethodParameterAttribute : System.Attribute
	{
		public RazorWriteMethodParameterAttribute() { }
	}
	// ReSharper restore InconsistentNaming
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
}
