/*
 * Holds a trigger's name and comment, both required to be non-null though empty is allowed, and
 * copies them through ICloneable.
 */
namespace CarControl.Framework.Triggers
{
  using System;

  using global::Dalledor;

  public sealed class TriggerMetadata : ICloneable
  {
    public TriggerMetadata([NotNull] string name, [NotNull] string comment)
    {
      Verify.Argument.IsNotNull(name, nameof(name));
      Verify.Argument.IsNotNull(comment, nameof(comment));

      Name = name;
      Comment = comment;
    }

    [NotNull]
    public string Name { get; }

    [NotNull]
    public string Comment { get; }

    /// <summary>
    /// Returns a new instance with the same name and comment text.
    /// </summary>
    public object Clone()
    {
      return new TriggerMetadata(
        (string)Name.Clone(),
        (string)Comment.Clone());
    }
  }
}
