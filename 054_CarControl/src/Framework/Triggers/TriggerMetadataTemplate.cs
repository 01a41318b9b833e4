namespace CarControl.Framework.Triggers
{
  using global::Dalledor;

  using global::Dalledor.Localization;

  /// <summary>
  ///   A Trigger metadata template
  /// </summary>
  public sealed class TriggerMetadataTemplate
  {
    private readonly string _nameId;

    private readonly string _comment;

    /// <summary>
    ///   The localization scope.
    /// </summary>
    private readonly LocalizationScope _localizationScope;

    /// <summary>
    ///   Initializes a new instance of the <see cref="TriggerMetadataTemplate" /> class.
    /// </summary>
    /// <param name="localizationScope">
    ///   The localization scope.
    /// </param>
    /// <param name="nameId">
    ///   The name id.
    /// </param>
    /// <param name="commentId">
    ///   The comment id.
    /// </param>
    /// <seealso cref="TriggerMetadataTemplate" />
    public TriggerMetadataTemplate(
      [NotNull] LocalizationScope localizationScope,
      [NotNull] string nameId,
      [NotNull] string commentId)
    {
      Verify.Argument.IsNotNull(localizationScope, nameof(localizationScope));
      Verify.Argument.IsNotNull(nameId, nameof(nameId));
      Verify.Argument.IsNotNull(commentId, nameof(commentId));
      _nameId = nameId;
      _comment = commentId;
      _localizationScope = localizationScope;
    }

    /// <summary>
    ///   Gets the localized name.
    /// </summary>
    [NotNull]
    public string Name => _localizationScope.GetLocalizedString(_nameId);

    /// <summary>
    ///   Gets the localized comment.
    /// </summary>
    [NotNull]
    public string Comment => _localizationScope.GetLocalizedString(_comment);
  }
}
