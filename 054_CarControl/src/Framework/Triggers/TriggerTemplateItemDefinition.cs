/*
 * Pairs a non-blank name with a property dictionary, which is kept as the caller's own instance
 * and exposed only through a read-only interface.
 */
namespace CarControl.Framework.Triggers
{
  using System.Collections.Generic;

  using global::Dalledor;

  /// <summary>
  ///   Trigger template item definition.
  ///   Defines the <see cref="TriggerTemplateItemDefinition" />
  /// </summary>
  public sealed class TriggerTemplateItemDefinition
  {
    public TriggerTemplateItemDefinition(
      [NotNull] string name,
      [NotNull] Dictionary<string, object> properties)
    {
      // Null, empty or whitespace-only names are rejected; the properties may be empty.
      Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));
      Verify.Argument.IsNotNull(properties, nameof(properties));
      Name = name;
      Properties = properties;
    }

    [NotNull]
    public string Name { get; }

    [NotNull]
    public IReadOnlyDictionary<string, object> Properties { get; }
  }
}
