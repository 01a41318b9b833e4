using System.Collections.ObjectModel;

namespace Dalledor.Imaging
{
  using System;

  /// <summary>
  /// Represents a collection of text labels.
  /// </summary>
  public sealed class TextLabelCollection : Collection<TextLabel>
  {
    private readonly Image _owner;
    [NonSerialized]
    private readonly Object _sync = new Object();

    /// <summary>
    /// Raise when one of child label has changed.
    /// </summary>
    public event EventHandler<TextLabelEventArgs> TextLabelChanged;

    internal TextLabelCollection(Image owner)
    {
      Verify.Argument.IsNotNull(owner, "owner");

      _owner = owner;
    }

    /// <summary>
    /// Gets the <see cref="TextLabel"/> at the specified index.
    /// </summary>
    public TextLabel this[Int32 index]
    {
      get
      {
        lock (_sync)
        {
          return this.Items[index];
        }
      }
    }

    /// <summary>
    /// Clears the items.
    /// </summary>
    protected override void ClearItems()
    {
      lock (_sync)
      {
        // Reading Handle creates the owner's window handle before the labels are changed.
        var handle = _owner.Handle; // force to create handle if not

        foreach (TextLabel item in this.Items)
        {
          item.Changed -= this.TextLabel_OnChanged;
        }

        // Like insert and set, clearing and removing notify the owner.
        base.ClearItems();

        _owner.OnChangeTextLabelCollection();
      }
    }

    /// <summary>
    /// Insert item into collection
    /// </summary>
    /// <param name="index">The zero-based index at which item should be inserted.</param>
    /// <param name="item">The TextLabel object to insert.</param>
    protected override void InsertItem(Int32 index, TextLabel item)
    {
      lock (_sync)
      {
        var handle = _owner.Handle; // force to create handle if not

        item.Changed += this.TextLabel_OnChanged;
        base.InsertItem(index, item);

        _owner.OnChangeTextLabelCollection();
      }
    }

    /// <summary>
    /// Removes item from collection
    /// </summary>
    /// <param name="index">The zero-based index of the item to remove.</param>
    protected override void RemoveItem(Int32 index)
    {
      lock (_sync)
      {
        var handle = _owner.Handle; // force to create handle if not

        this[index].Changed -= this.TextLabel_OnChanged;
        base.RemoveItem(index);

        _owner.OnChangeTextLabelCollection();
      }
    }

    protected override void SetItem(Int32 index, TextLabel item)
    {
      lock (_sync)
      {
        var handle = _owner.Handle; // force to create handle if not
        // The old label is unsubscribed before the new one is subscribed, so the replaced label
        // stops raising events.
        this[index].Changed -= this.TextLabel_OnChanged;
        item.Changed += this.TextLabel_OnChanged;
        base.SetItem(index, item);

        _owner.OnChangeTextLabelCollection();
      }
    }

    private void TextLabel_OnChanged(Object sender, EventArgs e)
    {
      TextLabel label = sender as TextLabel;

      if (label == null)
      {
        return;
      }

      // The index is -1 if the label is no longer in the collection.
      Int32 index = this.IndexOf(label);
      TextLabelChanged?.Invoke(this, new TextLabelEventArgs(index));
    }
  }
}
