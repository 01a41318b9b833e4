/*
 * Gives a type its localization scope: the prefix named by LocalizationScopeAttribute if there is
 * one, otherwise the type's full name, or its plain name when FullName is null.
 */
using System;
using System.Reflection;

namespace Dalledor.Localization
{
  public static class TypeExtensions
  {
    #region Methods

    public static LocalizationScope GetLocalizationScope(this Type type)
    {
      Verify.Argument.IsNotNull(type, nameof(type));

      var attribute = type.GetCustomAttribute<LocalizationScopeAttribute>();
      return new LocalizationScope(attribute?.LocalizationScope ?? (type.FullName ?? type.Name));
    }

    #endregion
  }
}
