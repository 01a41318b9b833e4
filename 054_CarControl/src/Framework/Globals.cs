using System.Globalization;

namespace CarControl.Framework
{
  /// <summary>
  /// Содержит глобальные методы и свойство для всей системы.
  /// </summary>
  public static class Globals
  {
    /// <summary>
    /// Возвращает строку - код языка для представлений.
    /// </summary>
    public static string ApplicationLanguage
    {
      // This is fixed: no setting changes the language.
      get { return "ru-RU"; }
    }
    private static CultureInfo _culture = null;
    /// <summary>
    /// Возвращает культуру приложения (ru-RU).
    /// </summary>
    public static CultureInfo ApplicationCulture
    {
      // Built on first read without a lock. Racing first reads would only build equal cultures,
      // and one of them is kept.
      get { return _culture ?? (_culture = new CultureInfo(ApplicationLanguage)); }
    }
  }
}
