namespace CarControl.Framework.Tags
{
  using System;
  using System.Collections.Generic;

  using CarControl.Tags.Framework.Resources;

  using global::Dalledor;

  /// <summary>
  ///   Abstract base class for framework agnostic implementations of a tag.
  /// </summary>
  public abstract class TagSourceBase : ITagSource
  {
    /// <summary>
    /// One log and one localization scope are shared by all tag sources.
    /// </summary>
    protected static readonly global::Dalledor.Diagnostics.Logs.ILog Log = global::Dalledor.Diagnostics.Logs.LogManager.GetCurrentClassLog();

    protected static readonly global::Dalledor.Localization.LocalizationScope LocalizationScope = new global::Dalledor.Localization.LocalizationScope("Automarshal.Tags");

    protected TagSourceBase([NotNull] ITagSourceFactory factory, [NotNull] ITagSourceConfiguration configuration)
    {
      Verify.Argument.IsNotNull(factory, nameof(factory));
      Verify.Argument.IsNotNull(configuration, nameof(configuration));
      Factory = factory;
      Configuration = configuration;
    }

    /// <summary>
    ///   Gets a value indicating whether the source supports setting a new value and the <see
    ///   cref="SetState(bool)" /> method is implemented.
    /// </summary>
    public abstract bool SupportsSetValue { get; }

    /// <summary>
    ///   Indicates that the value of the source changed.
    /// </summary>
    public event EventHandler<TagSourceValueChangedEventArgs> TagSourceValueChanged;

    /// <summary>
    ///   Occurs when the value of the source changed.
    /// </summary>
    /// <param name="e">
    ///   The event data.
    /// </param>
    protected void OnTagSourceValueChanged(TagSourceValueChangedEventArgs e)
    {
      this.TagSourceValueChanged?.Invoke(this, e);
    }

    /// <inheritdoc />
    public virtual ITagSourceFactory Factory { get; }

    /// <inheritdoc />
    public virtual ITagSourceConfiguration Configuration { get; }

    /// <inheritdoc />
    public virtual bool? GetState()
    {
      return null;
    }

    /// <inheritdoc />
    public virtual void SetState(bool state)
    {
      if (!this.SupportsSetValue)
      {
        throw new NotSupportedException();
      }
    }

    public abstract TagSourceUsage Usage { get; }

    /// <summary>
    ///   Gets a value indicating whether the object is already dispose object.
    /// </summary>
    protected bool IsDisposed { get; private set; }

    /// <summary>
    ///   Gets or sets the registered events subscription tokens.
    /// </summary>
    protected IEnumerable<global::Dalledor.Events.IEventSubscriptionToken> EventSubscriptions { get; set; }

    /// <summary>
    ///   Releases the unmanaged resources and disposes of the managed resources used.
    /// </summary>
    /// <param name="disposing">
    ///   Whether the object is being disposed.
    /// </param>
    protected virtual void Dispose(bool disposing)
    {
      // Runs once; later calls and finalizer-path calls with disposing false do nothing.
      if (!this.IsDisposed & disposing)
      {
        if (this.EventSubscriptions != null)
        {
          foreach (global::Dalledor.Events.IEventSubscriptionToken token in this.EventSubscriptions)
          {
            token.Dispose();
          }

          // Cleared so the tokens are not disposed twice and can be released by the garbage
          // collector.
          this.EventSubscriptions = null;
        }

        this.IsDisposed = true;
        GC.SuppressFinalize(this);
      }
    }

    /// <summary>
    ///   Calls <see cref="Dispose(bool)" />.
    /// </summary>
    public void Dispose()
    {
      this.Dispose(true);
    }
  }
}
