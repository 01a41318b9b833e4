namespace CarControl.Framework.Tags
{
  using CarControl.DataStorage;

  using global::Dalledor;

  /// <inheritdoc />
  /// <summary>
  ///   Represents a binary channel with a given state.
  /// </summary>
  public sealed class Tag : ITag
  {
    /// <summary>
    ///   Indicates whether the tag should be visible to the operator.
    /// </summary>
    public bool IsVisible { get; set; }

    [NotNull]
    public TagMetadata Metadata { get; }

    /// <inheritdoc />
    [NotNull]
    public string Id { get; }

    /// <inheritdoc />
    [NotNull]
    public string Name => Metadata.Name;

    /// <inheritdoc />
    [NotNull]
    public ITagSource Source { get; }

    /// <inheritdoc />
    public Tag([NotNull] string id, [NotNull] ITagSource source, bool isVisible, TagMetadata metadata)
    {
      // Id must contain non-whitespace text, and metadata must be present because Name reads from
      // it.
      Verify.Argument.IsNeitherNullNorWhitespace(id, nameof(id));
      Verify.Argument.IsNotNull(source, nameof(source));
      Verify.Argument.IsNotNull(metadata, nameof(metadata));

      this.Id = id;
      this.Source = source;
      this.IsVisible = isVisible;
      this.Metadata = metadata;
    }

    /// <inheritdoc />
    public void Dispose()
    {
      // Nothing to dispose here.
    }

    public override string ToString()
    {
      return this.Name;
    }
  }
}
