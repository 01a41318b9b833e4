/*
 * Walks a locale XML document and registers its strings with a load context. Only a root element
 * named Localization is accepted. In ProcessElement, String elements set a value under the current
 * scope, and Scope elements extend the prefix and recurse, so a String with Id "Open" inside a
 * Scope with Id "Menu" becomes "Menu.Open". Elements with other names are skipped silently.
 */
using Dalledor.Diagnostics.Logs;
using System;
using System.IO;
using System.Xml.Linq;

namespace Dalledor.Localization
{
  internal static class XmlLocaleFile
  {
    #region Static Members
    static readonly ILog Log = LogManager.GetLog(typeof(XmlLocaleFile));

    private static void ProcessElement(ILocaleLoadContext context, LocalizationScope scope, XElement element, int priority)
    {
      // Scope or String
      switch (element.Name.LocalName)
      {
        case "String":
          {
            var id = (string?)element.Attribute("Id");
            if (!string.IsNullOrWhiteSpace(id))
            {
              // element.Value joins all descendant text, and the root scope's empty prefix leaves
              // top-level ids unchanged.
              context.SetString(scope + id, element.Value, priority);
            }
            else
            {
              Log.Warn("XmlLocaleFile: empty string id found @" + scope.Prefix);
            }
          }
          break;

        case "Scope":
          {
            var id = (string?)element.Attribute("Id");
            if (!string.IsNullOrWhiteSpace(id))
            {
              // Prefixes stack with each nested Scope, so ids A, B and C give "A.B.C"; a Scope
              // without an Id drops its whole subtree.
              var nestedScope = new LocalizationScope(scope + id);
              foreach (var child in element.Elements())
              {
                ProcessElement(context, nestedScope, child, priority);
              }
            }
            else
            {
              Log.Warn("XmlLocaleFile: empty scope id found @" + scope.Prefix);
            }
          }
          break;
      }
    }
    private static void LoadCore(XDocument document, ILocaleLoadContext context, int priority)
    {
      var ns = document.Root?.GetDefaultNamespace();
      // The root's own default namespace is used, so documents with or without a namespace both
      // match; child names are then compared by local name only.
      var baseElement = document.Element(XName.Get("Localization", ns?.NamespaceName));
      if (baseElement != null)
      {
        foreach (var element in baseElement.Elements())
        {
          ProcessElement(context, LocalizationScope.Root, element, priority);
        }
      }
      else
      {
        Log.Warn("XmlLocaleFile: missing root 'Localization' element");
      }
    }

    public static void Load(XDocument document, ILocaleLoadContext context, int priority)
    {
      Verify.Argument.IsNotNull(document, nameof(document));
      Verify.Argument.IsNotNull(context, nameof(context));

      LoadCore(document, context, priority);
    }
    public static void Load(Stream stream, ILocaleLoadContext context, int priority)
    {
      Verify.Argument.IsNotNull(stream, nameof(stream));
      Verify.Argument.IsNotNull(context, nameof(context));

      // Parse errors are not caught here, unlike in XmlFileLocaleSource.Load.
      var document = XDocument.Load(stream);
      LoadCore(document, context, priority);
    }
    #endregion
  }
}
