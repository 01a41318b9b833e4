/*
 * Renders an exception into a plain-text report: a header with the entry assembly's product, full
 * version and compile date, the ISO 8601 timestamp, an optional title and text, the exception and
 * each nested inner exception, then optional assemblies info. Labels come from the current locale
 * with English defaults, and formatting uses that locale's culture.
 */
namespace Dalledor.Diagnostics;

using System;
using System.Text;
using Dalledor.Framework;
using Dalledor.Localization;

internal sealed class DefaultExceptionLayout : IExceptionLayout
{
	static readonly LocalizationScope LocalizationScope = new("Dalledor.Diagnostics.DefaultExceptionLayout");

	/// <summary>
	/// The label id is combined with this class's scope, so ids such as Title are looked up under
	/// this class.
	/// </summary>
	static string GetLocalizedString(string stringId, string? fallback = null)
		=> Locale.Current.GetString(LocalizationScope + stringId, fallback)!;

	public string Render(Exception exc, string? title, string? text, DateTimeOffset timestamp, string? assembliesInfo)
	{
		var exceptionString = new StringBuilder(string
			.Format(Locale.Current.Culture, GetLocalizedString("Title"
				, "Detected error in module - [{0} - {1} - {2}]")
				, AssemblyInfo.EntryAssembly.Product
				, AssemblyInfo.EntryAssembly.GetFullVersion(), AssemblyInfo.EntryAssembly.CompileDate));
		exceptionString.AppendLine();
		exceptionString.AppendFormat(Locale.Current.Culture
			, GetLocalizedString("Date", "Date: {0}"), timestamp.FormatISO8601());
		exceptionString.AppendLine();
		exceptionString.AppendLine(GetLocalizedString("Message", "Message:"));
		if (!string.IsNullOrEmpty(title))
		{
			exceptionString.AppendLine(title);
		}
		if (!string.IsNullOrEmpty(text))
		{
			exceptionString.AppendLine(text);
		}

		if (exc is not null)
		{
			exceptionString.AppendLine();
			exceptionString.AppendLine(GetLocalizedString("Exception", "Exception:"));
			exceptionString.AppendLine(exc.GetType().ToString());
			exceptionString.AppendLine(exc.Message);
			exceptionString.AppendLine(exc.StackTrace);

			var innerException = exc.InnerException;
			// Follows the chain down to the innermost exception, one Inner Exception section per
			// level; an exception wrapping two nested ones yields two sections.
			while (innerException is not null)
			{
				exceptionString.AppendLine();
				exceptionString.AppendLine(GetLocalizedString("InnerException", "Inner Exception:"));
				exceptionString.AppendLine(innerException.GetType().ToString());
				exceptionString.AppendLine(innerException.Message);
				exceptionString.AppendLine(innerException.StackTrace);
				innerException = innerException.InnerException;
			}
		}

		// Null or empty info adds nothing; otherwise it follows directly after the last stack
		// trace, with no blank line between.
		if (!string.IsNullOrEmpty(assembliesInfo))
		{
			exceptionString.AppendLine(assembliesInfo);
		}

		return exceptionString.ToString();
	}
}
