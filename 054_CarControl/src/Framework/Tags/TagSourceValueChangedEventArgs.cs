namespace CarControl.Framework.Tags
{
  using System;

  using global::Dalledor;

  /// <summary>
  ///   Provides data for <see cref="TagSourceBase.TagSourceValueChanged" /> event.
  /// </summary>
  public class TagSourceValueChangedEventArgs : EventArgs
  {
    /// <summary>
    ///   Initializes a new insance of the <see cref="TagSourceValueChangedEventArgs" /> class.
    /// </summary>
    /// <param name="tagSource">
    ///   The tag source of the event.
    /// </param>
    /// <param name="oldValue">
    ///   The old value.
    /// </param>
    /// <param name="newValue">
    ///   The new value.
    /// </param>
    public TagSourceValueChangedEventArgs([NotNull] ITagSource tagSource, bool oldValue, bool newValue)
    {
      Verify.Argument.IsNotNull(tagSource, nameof(tagSource));
      this.TagSource = tagSource;
      this.OldValue = oldValue;
      this.NewValue = newValue;
    }

    /// <summary>
    ///   Gets the tag source which produced the event.
    /// </summary>
    public ITagSource TagSource { get; }

    /// <summary>
    ///   Gets a value indicating whether the value of the tag source before the event.
    /// </summary>
    public bool OldValue { get; }

    /// <summary>
    ///   Gets a value indicating whether the value of the tag source after the event.
    /// </summary>
    public bool NewValue { get; }
  }
}
