/*
 * Wraps an enum value so that anything showing it through ToString, such as a list item, displays
 * the name returned by EnumLocalization.GetDisplayName.
 */
using Dalledor;
using Dalledor.Localization;

namespace CarControl.Framework
{
  public class EnumItemLocalizer<T> where T : struct
  {
    public T EnumItem { get; }

    public EnumItemLocalizer(T enumItem)
    {
      EnumItem = enumItem;
    }

    public override string ToString()
    {
      return EnumLocalization.GetDisplayName(EnumItem).ToString();
    }
  }
}
