using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Dalledor;

namespace CarControl.Framework
{
  public static class Enums
  {
    /// <summary>
    /// Returns a sorted sequence of the enumeration.
    /// </summary>
    /// <typeparam name="T">Enumerated type.</typeparam>
    /// <returns>Returns an enumeration.</returns>
    /// <exception cref="ArgumentException">T is not an enumerated type.</exception>
    public static EnumItem<T>[] GetItems<T>()
        where T : struct, IConvertible
    {
      // The constraints still admit int and other primitives, so the enum check must run at
      // runtime.
      if (!typeof(T).IsEnum)
      {
        throw new ArgumentException("T must be an enumerated type.");
      }

      // GetEnumValues orders by the unsigned underlying value, not by declaration order.
      var items = from object value
                  in typeof(T).GetEnumValues()
                  select new EnumItem<T>((T)value);
      return items.ToArray();
    }


    /// <summary>
    /// Converts an enumerated value to an objective form.
    /// </summary>
    /// <typeparam name="T">Enumerated type.</typeparam>
    /// <param name="value">Enumerated value.</param>
    /// <returns>Returns an element of an enumerated type, containing metadata from annotations.</returns>
    public static EnumItem<T> GetItem<T>(this T value)
      where T : struct, IConvertible
    {
      return new EnumItem<T>(value);
    }


    /// <summary>
    /// Gets the value of the enumerated element.
    /// </summary>
    /// <typeparam name="T">Enumerated type.</typeparam>
    /// <param name="item">The element of an enumerated type.</param>
    /// <returns>Returns the value.</returns>
    public static T GetValue<T>(object item)
        where T : struct, IConvertible
    {
      // A non-EnumItem<T> argument throws InvalidCastException; null throws on .Value.
      return ((EnumItem<T>)item).Value;
    }


    /// <summary>
    /// Returns a specified attribute for the specified value.
    /// </summary>
    /// <typeparam name="T">Enumerated type.</typeparam>
    /// <typeparam name="TAttr">Type of attribute.</typeparam>
    /// <param name="value">Enumerated value.</param>
    /// <returns>Returns an attribute if attribute is found, otherwise - <see langword="null"/>.</returns>
    [CanBeNull]
    public static TAttr GetAttribute<T, TAttr>(this T value)
        where T : struct, IConvertible
        where TAttr : Attribute
    {
      var enumType = typeof(T);
      // GetName returns null for a value with no named member, such as a combination of flags.
      // GetField(null) then throws, so EnumItem cannot be built for such values.
      var name = Enum.GetName(enumType, value);
      var attribute = (TAttr)enumType.GetField(name).GetCustomAttribute(
          typeof(TAttr),
          false);
      return attribute;
    }


    /// <summary>
    /// Returns the textual representation of the value.
    /// </summary>
    /// <typeparam name="T">Type of enumeration.</typeparam>
    /// <param name="value">Enumeration value.</param>
    /// <returns>Returns the textual representation of the value.</returns>
    public static string ToText<T>(this T value)
      where T : struct, IConvertible
    {
      return GetItem(value).ToString();
    }



    /// <summary>
    /// Represents an element of an enumerated type.
    /// </summary>
    /// <typeparam name="T">Enumerated type.</typeparam>
    public class EnumItem<T> : IEquatable<EnumItem<T>>
        where T : struct, IConvertible
    {
      /// <summary>
      /// Gets the item value.
      /// </summary>
      public T Value { get; }


      /// <summary>
      /// Gets the display name of an item.
      /// </summary>
      public string DisplayName { get; }


      /// <summary>
      /// Gets the item description.
      /// </summary>
      public string Description { get; }


      /// <summary>
      /// Both attributes are read by reflection once, at construction.
      /// </summary>
      public EnumItem(T value)
      {
        Value = value;
        DisplayName = Enums.GetAttribute<T, DisplayNameAttribute>(Value)?.DisplayName;
        Description = Enums.GetAttribute<T, DescriptionAttribute>(Value)?.Description;
      }


      // Needed to preserve constant elements of enumerated type.
      public override bool Equals(object obj)
      {
        var other = obj as EnumItem<T>;
        if (other == null)
        {
          return false;
        }

        return Equals(other);
      }


      /// <summary>
      /// Only Value is compared, so two instances for the same value are equal whatever their
      /// texts.
      /// </summary>
      public bool Equals(EnumItem<T> other)
      {
        if (other == null)
        {
          return false;
        }

        return Value.Equals(other.Value);
      }


      public override int GetHashCode()
      {
        return Value.GetHashCode();
      }



      /// <summary>
      /// Gets a textual representation of the current value.
      /// </summary>
      /// <returns>Returns a textual representation of the current value.</returns>
      public override string ToString()
      {
        // The fallback order is DisplayName, then Description, then the member name. Blank text
        // counts as missing.
        if (string.IsNullOrWhiteSpace(DisplayName))
        {
          if (string.IsNullOrWhiteSpace(Description))
          {
            return Value.ToString();
          }
          else
          {
            return Description;
          }
        }
        else
        {
          return DisplayName;
        }
      }
    }
  }
}
