/*
 * Renders an error report as plain text: a heading with product name, version and compile date,
 * the time stamp, the optional title and text, the exception followed by each inner exception, and
 * finally the assemblies info. Section labels are looked up in the current locale and fall back to
 * built-in English text. The static constructor sets the scope and loads the assembly's locales
 * before any lookup.
 */
using System;
using System.Text;
using Dalledor.Diagnostics.Utility;
using Dalledor.Framework;
using Dalledor.Localization;

namespace Dalledor.Diagnostics
{
  internal sealed class DefaultExceptionLayout : IExceptionLayout
  {
    private static LocalizationScope LocalizationScope;

    static DefaultExceptionLayout()
    {
      LocalizationScope = new LocalizationScope("Dalledor.Diagnostics.DefaultExceptionLayout");
      Localization.Locales.LoadFromAssembly(typeof(DefaultExceptionLayout).Assembly);
    }

    private static string GetLocalizedString(string stringId, string fallback = null)
    {
      return Locale.Current.GetString(LocalizationScope + stringId, fallback);
    }

    public string Render
      (Exception exc, string title, string text, DateTime timeStamp, string assembliesInfo)
    {
      var buff = new StringBuilder(string.Format(Locale.Current.Culture,
        GetLocalizedString("Title", "Detected error in module - [{0} - {1} - {2}]"),
        AssemblyHelper.ProductName,
        AssemblyHelper.FullVersion,
        AssemblyHelper.CompileDate
      ));
      buff.AppendLine();
      buff.AppendLine(string.Format(Locale.Current.Culture,
        GetLocalizedString("Date", "Date: {0}"), timeStamp.FormatISO8601()));
      buff.AppendLine();
      buff.AppendLine(GetLocalizedString("Message", "Message:"));
      // A null or empty title or text adds no line, so the Message label sits directly above
      // whatever follows.
      if (!string.IsNullOrEmpty(title))
      {
        buff.AppendLine(title);
      }

      if (!string.IsNullOrEmpty(text))
      {
        buff.AppendLine(text);
      }

      if (exc != null)
      {
        buff.AppendLine();
        buff.AppendLine(GetLocalizedString("Exception", "Exception:"));
        buff.AppendLine(exc.GetType().ToString());
        buff.AppendLine(exc.Message);
        buff.AppendLine(exc.StackTrace);

        // Walks the InnerException chain from the outermost exception inward, giving each nested
        // exception its own labelled section in that order.
        for (var innerEx = exc.InnerException; innerEx != null; innerEx = innerEx.InnerException)
        {
          buff.AppendLine();
          buff.AppendLine(GetLocalizedString("InnerException", "Inner Exception:"));
          buff.AppendLine(innerEx.GetType().ToString());
          buff.AppendLine(innerEx.Message);
          buff.AppendLine(innerEx.StackTrace);
        }
      }

      buff.AppendLine(assembliesInfo);

      return buff.ToString();
    }
  }
}
