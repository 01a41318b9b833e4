using System;
using System.Collections;
using System.Collections.Generic;
using Dalledor.Verify;

namespace Dalledor.Setup.Settings;

/// <summary>
/// Provides an empty implementation of <see cref="ISettingFilter"/> interface allowing all settings.
/// </summary>
public sealed class FilterAllowAll : ISettingFilter
{
	/// <summary>
	/// Gets an instance of the <see cref="FilterAllowAll"/> class.
	/// </summary>
	/// <value>The instance of the <see cref="FilterAllowAll"/> class.</value>
	public static readonly FilterAllowAll Instance = new();

	/// <summary>
	/// Filters a setting.
	/// </summary>
	/// <param name="setting">The setting to be filtered.</param>
	/// <returns><b>true</b> to make setting visible; otherwise, <b>false</b>.</returns>
	public bool Filter(INamedParameter setting)
	{
		// The setting is never inspected, so every setting, null included, passes.
		return true;
	}
}

/// <summary>
/// Provides a base implementation of two <see cref="IList"/>-based filters.
/// </summary>
/// <typeparam name="T">Type of filtered values.</typeparam>
public abstract class FilterByLists<T> : ISettingFilter
{
	#region Properties

	/// <summary>
	/// Gets a list of permitted values.
	/// </summary>
	/// <value>A list of permitted values.</value>
	public IEnumerable<T> Allowed { get; }

	/// <summary>
	/// Gets a list of removed values.
	/// </summary>
	/// <value>A list of removed values.</value>
	public IEnumerable<T> Removed { get; }

	/// <summary>
	/// Gets a value indicating whether a setting which don't match any lists
	/// allowed.
	/// </summary>
	/// <value>Indicates how to filter a setting that matches neither of the lists.</value>
	public bool AllowUnmatched { get; }

	#endregion

	#region Methods

	/// <summary>
	/// Initializes a new instance of the <see cref="FilterByLists{T}"/> class.
	/// </summary>
	/// <param name="allowed">List of allowed values.</param>
	/// <param name="removed">List of removed values.</param>
	/// <param name="allowUnmatched">Indicates how to filter a setting that matches neither of the lists.</param>
	protected FilterByLists(IEnumerable<T>? allowed, IEnumerable<T>? removed, bool allowUnmatched)
	{
		// Null lists become empty arrays, so Filter enumerates without null checks. With both
		// lists empty, every setting gets AllowUnmatched.
		Allowed = allowed ?? Array.Empty<T>();
		Removed = removed ?? Array.Empty<T>();
		AllowUnmatched = allowUnmatched;
	}

	/// <summary>
	/// Decides whether a setting matches one list entry. Filter calls it once per entry until a
	/// match is found.
	/// </summary>
	protected abstract bool Fits(INamedParameter setting, T value);

	#endregion

	#region ISettingFilter Members

	/// <summary>
	/// Filters a setting.
	/// </summary>
	/// <param name="setting">The setting to be filtered.</param>
	/// <returns><b>true</b> to make setting visible; otherwise, <b>false</b>.</returns>
	public virtual bool Filter(INamedParameter setting)
	{
		// Allowed is searched before Removed, so a setting listed in both is shown. For example,
		// allowed {"A"} and removed {"A"} gives true for "A".
		foreach (T value in Allowed)
		{
			if (Fits(setting, value))
			{
				return true;
			}
		}

		// Reached only when no allowed entry matched.
		foreach (var value in Removed)
		{
			if (Fits(setting, value))
			{
				return false;
			}
		}

		// Used only for settings that match neither list.
		return AllowUnmatched;
	}

	#endregion
}

/// <summary>
/// Provides IList-based setting filtering by name.
/// </summary>
public sealed class FilterByName : FilterByLists<string>
{
	/// <summary>
	/// Initializes a new instance of the <see cref="FilterByName"/> class.
	/// </summary>
	/// <param name="allowed">List of allowed names.</param>
	/// <param name="removed">List of removed names.</param>
	/// <param name="allowUnmatched">Indicates whether to allow settings with other names.</param>
	public FilterByName(IEnumerable<string>? allowed, IEnumerable<string>? removed, bool allowUnmatched) : base(allowed, removed, allowUnmatched)
	{
	}

	protected override bool Fits(INamedParameter setting, string value)
	{
		// Uses string equality, which is ordinal and case-sensitive, so "Name" does not match
		// "name".
		return setting.Name == value;
	}
}

/// <summary>
/// Provides IList-based setting filtering by category.
/// </summary>
public sealed class FilterByCategory : FilterByLists<SettingCategory>
{
	/// <summary>
	/// Initializes a new instance of the <see cref="FilterByCategory"/> class.
	/// </summary>
	/// <param name="allowed">List of allowed categories.</param>
	/// <param name="removed">List of removed categories.</param>
	/// <param name="allowUnmatched">Indicates whether to allow settings with other categories.</param>
	public FilterByCategory(IEnumerable<SettingCategory>? allowed, IEnumerable<SettingCategory>? removed, bool allowUnmatched) : base(allowed, removed, allowUnmatched)
	{
	}

	protected override bool Fits(INamedParameter setting, SettingCategory value)
	{
		return setting.Category == value;
	}
}

/// <summary>
/// Provides setting filtering by advanced status.
/// </summary>
public sealed class FilterByAdvanced : ISettingFilter
{
	#region Properties

	/// <summary>
	/// Gets a value indicating whether or not visible advanced settings.
	/// </summary>
	/// <value>A boolean value indicating whether or not visible advanced setting.</value>
	public bool AllowAdvanced { get; }

	/// <summary>
	/// Gets a value indicating whether or not visible non-advanced settings.
	/// </summary>
	/// <value>A boolean value indicating whether or not visible non-advanced setting.</value>
	public bool AllowNonAdvanced { get; }

	#endregion

	#region ISettingFilter Members

	/// <summary>
	/// Filters a setting.
	/// </summary>
	/// <param name="setting">The setting to be filtered.</param>
	/// <returns><b>true</b> to make setting visible; otherwise, <b>false</b>.</returns>
	/// <exception cref="ArgumentNullException"><paramref name="setting"/> is is a null reference.</exception>
	public bool Filter(INamedParameter setting)
	{
		// Checked here because Advanced is read on the next line.
		Argument.IsNotNull(setting, nameof(setting));
		return setting.Advanced ? AllowAdvanced : AllowNonAdvanced;
	}

	#endregion

	/// <summary>
	/// Initializes a new instance of the <see cref="FilterByAdvanced"/> class.
	/// </summary>
	/// <param name="allowNonAdvanced">Indicates whether or not allow non-advanced settings.</param>
	/// <param name="allowAdvanced">Indicates whether or not allow advanced settings.</param>
	public FilterByAdvanced(bool allowNonAdvanced, bool allowAdvanced)
	{
		// The parameter order is non-advanced first, advanced second, the reverse of the property
		// order.
		AllowAdvanced = allowAdvanced;
		AllowNonAdvanced = allowNonAdvanced;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="FilterByAdvanced"/> class.
	/// </summary>
	/// <param name="allowAdvanced">Indicates whether or not allow advanced settings and non-advanced settings.</param>
	public FilterByAdvanced(bool allowAdvanced)
	{
		AllowAdvanced = allowAdvanced;
		// The one-argument form always shows non-advanced settings and only chooses for advanced
		// ones.
		AllowNonAdvanced = true;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="FilterByAdvanced"/> class
	/// which allows non-advanced settings and filters advanced setting.
	/// </summary>
	public FilterByAdvanced()
	{
		// Shows only non-advanced settings.
		AllowAdvanced = false;
		AllowNonAdvanced = true;
	}
}

/// <summary>
/// Provides delegate-based setting filtering.
/// </summary>
public sealed class FilterByPredicate : ISettingFilter
{
	#region Fields

	/// <summary>
	/// Delegate for a setting filtering.
	/// </summary>
	private readonly Predicate<INamedParameter> _predicate;

	#endregion

	#region ISettingFilter Members

	/// <summary>
	/// Filters a setting.
	/// </summary>
	/// <param name="setting">The setting to be filtered.</param>
	/// <returns><b>true</b> to make setting visible; otherwise, <b>false</b>.</returns>
	public bool Filter(INamedParameter setting)
	{
		// The setting goes to the predicate unchecked, so the predicate decides how to handle
		// null.
		return _predicate(setting);
	}

	#endregion

	/// <summary>
	/// Initializes a new instance of the <see cref="FilterByPredicate"/> class.
	/// </summary>
	/// <param name="predicate">A delegate method that will be used to filter settings.</param>
	/// <exception cref="ArgumentNullException"><paramref name="predicate"/> is a null reference.</exception>
	public FilterByPredicate(Predicate<INamedParameter> predicate)
	{
		// Checked once here, so Filter can call the delegate without a null test.
		Argument.IsNotNull(predicate, nameof(predicate));
		_predicate = predicate;
	}
}

/// <summary>
/// Provides chain of setting filters.
/// </summary>
public sealed class FilterChain : ISettingFilter
{
	#region Fields

	/// <summary>
	/// A list of setting filters.
	/// </summary>
	private readonly List<ISettingFilter> _filters;

	#endregion

	#region ISettingFilter Members

	/// <summary>
	/// Filters a setting.
	/// </summary>
	/// <param name="setting">The setting to be filtered.</param>
	/// <returns><b>true</b> to make setting visible; otherwise, <b>false</b>.</returns>
	public bool Filter(INamedParameter setting)
	{
		// Acts as a logical AND that stops at the first rejecting filter, so later filters are not
		// called. An empty chain shows every setting.
		var filtered = false;
		foreach (var filter in _filters)
		{
			if (!filter.Filter(setting))
			{
				filtered = true;
				break;
			}
		}

		return !filtered;
	}

	#endregion

	#region Methods

	/// <summary>
	/// Initializes a new instance of the <see cref="FilterChain"/> class.
	/// </summary>
	public FilterChain()
	{
		_filters = new List<ISettingFilter>();
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="FilterChain"/> class with several setting filters.
	/// </summary>
	/// <param name="filters">An array of setting filters used to initialize internal list.</param>
	public FilterChain(params ISettingFilter[] filters)
	{
		// Copies the array, so later changes to the caller's array do not affect the chain.
		_filters = [..filters];
	}

	/// <summary>
	/// Adds filter to the list of setting filters.
	/// </summary>
	/// <param name="filter">The filter to be added.</param>
	/// <exception cref="ArgumentNullException"><paramref name="filter"/> is a null reference.</exception>
	public void AddFilter(ISettingFilter filter)
	{
		Argument.IsNotNull(filter, nameof(filter));
		// Filters run in the order they were added.
		_filters.Add(filter);
	}

	#endregion
}
