/*
 * Collects keyed data for a trigger run in a thread-safe dictionary until Freeze is called. After
 * that, writes fail, and readers get a read-only view of the same entries through the returned
 * context.
 */
namespace CarControl.Framework.Triggers
{
  using System.Collections.Concurrent;
  using System.Collections.ObjectModel;

  using global::Dalledor;

  using Newtonsoft.Json.Linq;
  public sealed class TriggerMetadataAccessor : ITriggerMetadataWriter, ITriggerMetadataReader
  { 
    /// <summary>
    ///   The stored values.
    /// </summary>
    private readonly ConcurrentDictionary<string, object> _values;

    private volatile bool _isFrozen;

    /// <summary>
    ///   Initializes a new instance of the <see cref="TriggerMetadataAccessor" />.
    /// </summary>
    public TriggerMetadataAccessor()
    {
      _values = new ConcurrentDictionary<string, object>();
    }

    public bool IsFrozen => _isFrozen;

    public IActionContext Freeze()
    {
      _isFrozen = true;
      return new ActionContext(new ReadOnlyDictionary<string, object>(_values));
    }

    public void WriteData(string key, object data)
    {
      Verify.State.IsFalse(IsFrozen, "Context is frozen.");

      // A null value removes the key instead of storing null, so TryReadData then reports the key
      // as missing.
      if (data != null)
      {
        _values[key] = data;
      }
      else
      {
        object removed;
        _values.TryRemove(key, out removed);
      }
    }

    /// <summary>
    /// </summary>
    /// <param name="key">
    ///   The data Key.
    /// </param>
    public object ReadData(string key)
    {
      // Throws KeyNotFoundException for a missing key; use TryReadData when the key may be absent.
      return _values[key];
    }

    public bool TryReadData(string key, out object data)
    {
      return _values.TryGetValue(key, out data);
    }
  }
}
