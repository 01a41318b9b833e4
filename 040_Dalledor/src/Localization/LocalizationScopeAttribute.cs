/*
 * Lets a class, struct or enum set its localization scope prefix; GetLocalizationScope reads it
 * and uses the type name when it is absent.
 */
using System;

namespace Dalledor.Localization
{
  [AttributeUsage(AttributeTargets.Struct | AttributeTargets.Class | AttributeTargets.Enum, Inherited = true, AllowMultiple = false)]
  public sealed class LocalizationScopeAttribute : Attribute
  {
    public LocalizationScopeAttribute(string localizationScope)
    {
      LocalizationScope = localizationScope;
    }
    public string LocalizationScope { get; }
  }
}
