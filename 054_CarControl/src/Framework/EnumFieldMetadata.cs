/*
 * Holds a display name and an optional description for an enum field, plus an attribute that
 * carries such a pair so that enum members can be annotated with it. On both types, each
 * constructor rejects a null or empty display name. The single-argument forms store an empty
 * description rather than null.
 */
using System;
using Dalledor;

namespace CarControl.Framework
{
  public sealed class EnumFieldMetadata
  {
    public EnumFieldMetadata(string displayName, string description)
    {
      Verify.Argument.IsNeitherNullNorEmpty(displayName, nameof(displayName));

      DisplayName = displayName;
      Description = description;
    }

    public EnumFieldMetadata(string displayName)
    {
      Verify.Argument.IsNeitherNullNorEmpty(displayName, nameof(displayName));
      
      DisplayName = displayName;
      Description = string.Empty;
    }

    public string DisplayName { get; }

    public string Description { get; }
  }

  [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
  public sealed class EnumFieldMetadataAttribute : Attribute
  {
    public EnumFieldMetadataAttribute(string displayName, string description)
    {
      Verify.Argument.IsNeitherNullNorEmpty(displayName, nameof(displayName));
      MetaData = new EnumFieldMetadata(displayName, description);
    }

    public EnumFieldMetadataAttribute(string displayName)
    {
      Verify.Argument.IsNeitherNullNorEmpty(displayName, nameof(displayName));
      MetaData = new EnumFieldMetadata(displayName);
    }

    /// <summary>
    /// Combines Attribute's own equality with a comparison of MetaData; the object override below
    /// compares only MetaData.
    /// </summary>
    public bool Equals(EnumFieldMetadataAttribute other)
    {
      return base.Equals(other) && Equals(MetaData, other.MetaData);
    }

    public override bool Equals(object obj)
    {
      var attr = obj as EnumFieldMetadataAttribute;
      return attr != null && 
             attr.MetaData.Equals(MetaData);
    }

    /// <summary>
    /// The base hash is multiplied by 397 and then XORed with the MetaData hash, or with 0 when
    /// MetaData is null; unchecked lets the multiplication wrap on overflow.
    /// </summary>
    public override int GetHashCode()
    {
      unchecked
      {
        var result = base.GetHashCode() * 397;
        result ^= (MetaData != null) ? MetaData.GetHashCode() : 0;
        return result;
      }
    }

    public EnumFieldMetadata MetaData { get; }
  }
}
