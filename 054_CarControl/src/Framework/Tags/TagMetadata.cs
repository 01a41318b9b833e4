namespace CarControl.Framework.Tags
{
  using global::Dalledor;

  /// <summary>
  /// The name a tag is shown and found under.
  /// </summary>
  public sealed class TagMetadata
  {
    public TagMetadata([NotNull] string name)
    {
      Verify.Argument.IsNotNull(name, nameof(name));

      Name = name;
    }

    [NotNull]
    public string Name { get; }
  }
}
