/*
 * Declares sealed, internal attributes that only mark code elements. None of them runs logic;
 * those that take constructor arguments just store them in get-only properties for whatever code
 * inspects the attributes. Each AttributeUsage limits where the mark may go, and repeats are
 * allowed only where AllowMultiple is set.
 */
namespace Dalledor;

[AttributeUsage(AttributeTargets.Class)]
sealed class XamlItemsControlAttribute : Attribute
{
	public XamlItemsControlAttribute()
	{
	}
}

[AttributeUsage(AttributeTargets.Property)]
sealed class XamlItemBindingOfItemsControlAttribute : Attribute
{
	public XamlItemBindingOfItemsControlAttribute()
	{
	}
}

[AttributeUsage(AttributeTargets.Property)]
sealed class XamlItemStyleOfItemsControlAttribute : Attribute
{
	public XamlItemStyleOfItemsControlAttribute()
	{
	}
}

/// <summary>
/// Several instances may sit on one class, each pairing one tag name with one control type.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
sealed class AspChildControlTypeAttribute : Attribute
{
	/// <summary>
	/// Both values are stored as given; nothing here checks the NotNull marks, so a null is kept.
	/// </summary>
	public AspChildControlTypeAttribute([NotNull] string tagName, [NotNull] Type controlType)
	{
		TagName = tagName;
		ControlType = controlType;
	}

	[NotNull] public string TagName { get; }
	[NotNull] public Type ControlType { get; }
}

[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
sealed class AspDataFieldAttribute : Attribute
{
	public AspDataFieldAttribute()
	{
	}
}

[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
sealed class AspDataFieldsAttribute : Attribute
{
	public AspDataFieldsAttribute()
	{
	}
}

[AttributeUsage(AttributeTargets.Property)]
sealed class AspMethodPropertyAttribute : Attribute
{
	public AspMethodPropertyAttribute()
	{
	}
}

/// <summary>
/// Repeatable, so a class lists each required attribute name as its own instance.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
sealed class AspRequiredAttributeAttribute : Attribute
{
	public AspRequiredAttributeAttribute([NotNull] string attribute)
	{
		Attribute = attribute;
	}

	[NotNull] public string Attribute { get; }
}

[AttributeUsage(AttributeTargets.Property)]
sealed class AspTypePropertyAttribute : Attribute
{
	/// <summary>
	/// The flag is only stored; its meaning lies with whatever reads the attribute.
	/// </summary>
	public AspTypePropertyAttribute(bool createConstructorReferences)
	{
		CreateConstructorReferences = createConstructorReferences;
	}

	public bool CreateConstructorReferences { get; }
}

/// <summary>
/// Applied to the assembly and repeatable, so there is one instance per namespace name.
/// </summary>
[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
sealed class RazorImportNamespaceAttribute : Attribute
{
	public RazorImportNamespaceAttribute([NotNull] string name)
	{
		Name = name;
	}

	[NotNull] public string Name { get; }
}

/// <summary>
/// Also assembly-level and repeatable: each instance holds one directive string.
/// </summary>
[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
sealed class RazorDirectiveAttribute : Attribute
{
	public RazorDirectiveAttribute([NotNull] string directive)
	{
		Directive = directive;
	}

	[NotNull] public string Directive { get; }
}

[AttributeUsage(AttributeTargets.Method)]
sealed class RazorHelperCommonAttribute : Attribute
{
	public RazorHelperCommonAttribute()
	{
	}
}

[AttributeUsage(AttributeTargets.Property)]
sealed class RazorLayoutAttribute : Attribute
{
	public RazorLayoutAttribute()
	{
	}
}

[AttributeUsage(AttributeTargets.Method)]
sealed class RazorWriteLiteralMethodAttribute : Attribute
{
	public RazorWriteLiteralMethodAttribute()
	{
	}
}

[AttributeUsage(AttributeTargets.Method)]
sealed class RazorWriteMethodAttribute : Attribute
{
	public RazorWriteMethodAttribute()
	{
	}
}

/// <summary>
/// Unlike its neighbours, this one targets method parameters.
/// </summary>
[AttributeUsage(AttributeTargets.Parameter)]
sealed class RazorWriteMethodParameterAttribute : Attribute
{
	public RazorWriteMethodParameterAttribute()
	{
	}
}
