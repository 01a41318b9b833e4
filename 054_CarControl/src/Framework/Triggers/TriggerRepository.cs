namespace CarControl.Framework.Triggers
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Threading;

  using global::Dalledor;

  /// <summary>
  ///   The TriggerRepository class.
  ///   Defines the <see cref="TriggerRepository" />
  /// </summary>
  /// <seealso cref="ITriggerRepository" />
  public class TriggerRepository : ITriggerRepository
  {
    /// <summary>
    /// Swapped as a whole reference and never changed in place, so readers always see either the
    /// old set or the new one.
    /// </summary>
    private IReadOnlyCollection<ITrigger> _collection;

    /// <summary>
    ///   Initializes a new instance of the <see cref="TriggerRepository" /> class.
    /// </summary>
    public TriggerRepository()
    {
      _collection = new List<ITrigger>(0);
    }

    /// <summary>
    ///   Handles the event raised by a trigger activator
    ///   and invokes the TriggerActivated event for subscribers.
    /// </summary>
    /// <param name="sender">
    ///   The sender.
    /// </param>
    /// <param name="e">
    ///   The e.
    /// </param>
    private void OnTriggerActivatorEvent(object sender, TriggerEventArgs e)
    {
      // Subscribers learn only that some trigger fired, not which one; the original sender and
      // arguments are dropped.
      this.TriggerActivated?.Invoke(this, new EventArgs());
    }

    /// <summary>
    ///   The OnTriggersChanged method.
    ///   It is executed when changing the Collection property,
    ///   which invokes the TriggersChanged event for subscribers.
    /// </summary>
    private void OnTriggersChanged()
    {
      this.TriggersChanged?.Invoke(this, new EventArgs());
    }

    /// <summary>
    ///   All triggers.
    /// </summary>
    public IReadOnlyCollection<ITrigger> Collection
    {
      get
      {
        return _collection;
      }

      set
      {
        Verify.Argument.IsNotNull(value, nameof(value));

        // Handlers must be removed from the old triggers before the swap, while Collection still
        // points at them.
        Unsubscribe();
        IReadOnlyCollection<ITrigger> oldValue = Interlocked.Exchange(ref _collection, value);
        // The same instance assigned again, or an empty old set, disposes nothing.
        if (!ReferenceEquals(oldValue, value) && oldValue != null && oldValue.Count > 0)
        {
          foreach (ITrigger trigger in oldValue)
          {
            // Only triggers absent from the new set are disposed. A trigger carried over keeps
            // running and is subscribed again below.
            if (_collection.All(t => !ReferenceEquals(trigger, t)))
            {
              trigger?.Dispose();
            }
          }
        }

        Subscribe();
        OnTriggersChanged();
      }
    }

    /// <summary>
    ///   Finds a Trigger by its name.
    /// </summary>
    /// <param name="name">
    ///   The name.
    /// </param>
    public ITrigger FindByName(string name)
    {
      // Returns the first match when names repeat, and null when none matches.
      return Collection.FirstOrDefault(f => f.Name == name);
    }

    /// <summary>
    ///   Finds a Trigger by its type.
    /// </summary>
    /// <param name="type">
    ///   The type.
    /// </param>
    public ITrigger FindByType(Type type)
    {
      // Matches the given type or any type derived from it.
      return Collection.FirstOrDefault(f => type?.IsInstanceOfType(f) == true);
    }
    
    /// <summary>
    /// Triggers without an activator can never raise TriggerActivated.
    /// </summary>
    private void Subscribe()
    {
      foreach (ITrigger trigger in Collection)
      {
        if (trigger.Activator != null)
        {
          trigger.Activator.TriggerEventExecuted += OnTriggerActivatorEvent;
        }
      }
    }

    /// <summary>
    ///   The Unsubscribe method.
    ///   Removes the subscription of the OnTriggerActivatorEvent method
    ///   from the activators of the current triggers.
    /// </summary>
    private void Unsubscribe()
    {
      foreach (ITrigger trigger in Collection)
      {
        if (trigger.Activator != null)
        {
          trigger.Activator.TriggerEventExecuted -= OnTriggerActivatorEvent;
        }
      }
    }
    
    public event EventHandler<EventArgs> TriggerActivated;

    public event EventHandler<EventArgs> TriggersChanged;
  }
}
