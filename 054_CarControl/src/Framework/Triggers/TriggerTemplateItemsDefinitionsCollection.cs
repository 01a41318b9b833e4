namespace CarControl.Framework.Triggers
{
  using System.Collections;
  using System.Collections.Generic;

  using global::Dalledor;

  /// <seealso cref="IReadOnlyCollection{TriggerTemplateItemDefinition}" />
  public sealed class TriggerTemplateItemsDefinitionsCollection : IReadOnlyCollection<TriggerTemplateItemDefinition>
  {
    /// <summary>
    /// Shared empty instance handed out by the implicit conversion for zero-length arrays.
    /// </summary>
    public static readonly TriggerTemplateItemsDefinitionsCollection Empty =
      new TriggerTemplateItemsDefinitionsCollection(new TriggerTemplateItemDefinition[0]);

    private readonly IReadOnlyCollection<TriggerTemplateItemDefinition> _items;

    /// <summary>
    ///   Initializes a new instance of the <see cref="TriggerTemplateItemsDefinitionsCollection" /> class.
    /// </summary>
    /// <param name="items">
    ///   The items.
    /// </param>
    public TriggerTemplateItemsDefinitionsCollection(IReadOnlyCollection<TriggerTemplateItemDefinition> items)
    {
      Verify.Argument.IsNotNull(items, nameof(items));
      _items = items;
    }

    /// <seealso cref="TriggerTemplateItemsDefinitionsCollection" />
    public TriggerTemplateItemsDefinitionsCollection(TriggerTemplateItemDefinition[] items)
    {
      Verify.Argument.IsNotNull(items, nameof(items));
      _items = items;
    }

    /// <param name="items">
    ///   The trigger template item definitions.
    /// </param>
    /// <returns>
    ///   The result of the conversion.
    /// </returns>
    public static implicit operator TriggerTemplateItemsDefinitionsCollection(TriggerTemplateItemDefinition[] items)
    {
      Verify.Argument.IsNotNull(items, nameof(items));
      if (items.Length == 0)
      {
        return Empty;
      }

      return new TriggerTemplateItemsDefinitionsCollection(items);
    }

    /// <summary>
    ///   Gets the count.
    /// </summary>
    public int Count => _items.Count;

    /// <summary>
    ///   Gets the enumerator.
    /// </summary>
    /// <returns>
    ///   The enumerator.
    /// </returns>
    public IEnumerator<TriggerTemplateItemDefinition> GetEnumerator()
    {
      return _items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
  }
}
