namespace CarControl.Framework.Tags
{
  using System;
  using System.Drawing;

  using global::Dalledor;

  using global::Dalledor.Localization;

  /// <summary>
  ///   Provides a special kind of factory type that provides additional method of creating the setup control for the tag
  ///   source configuration that is used to generate setup GUI.
  /// </summary>
  public abstract class TagSourceFactoryBase : ITagSourceFactory
  {
    /// <summary>
    ///   Gets the localization scope.
    /// </summary>
    protected LocalizationScope LocalizationScope => new LocalizationScope(this.LocalizationPrefix);

    /// <summary>
    ///   Gets the localization prefix.
    /// </summary>
    protected string LocalizationPrefix => "Automarshal.Tags." + this.GetType().Name;

    /// <inheritdoc />
    [NotNull]
    public virtual string Name => this.GetType().Name;

    /// <inheritdoc />
    [NotNull]
    public IStringSource DisplayName => new LocalizedString(this.LocalizationScope + "DisplayName");

    /// <inheritdoc />
    /// <remarks>
    ///   Override this property if the type expected from the factory is not the same type as <see
    ///   cref="TagSourceFactoryBase" /> implementation.
    /// </remarks>
    [NotNull]
    public virtual Type Type => this.GetType();

    /// <inheritdoc />
    [CanBeNull]
    public virtual Image MenuIcon => null;

    /// <inheritdoc />
    public virtual ITagSource Create()
    {
      // Builds the source from a fresh default configuration each time.
      return this.Create(this.CreateDefaultConfiguration());
    }

    /// <inheritdoc />
    public abstract ITagSource Create(ITagSourceConfiguration configuration);

    /// <inheritdoc />
    public abstract ITagSourceConfiguration CreateDefaultConfiguration();

    /// <inheritdoc />
    public abstract IConfigurableControl CreateSetupControl(ITagSourceConfiguration configuration);
  }
}
