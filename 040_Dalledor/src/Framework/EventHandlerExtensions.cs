using System;
using System.ComponentModel;

namespace Dalledor.Framework
{
  /// <summary>
  /// This class contains some extensions methods for the event handlers types.
  /// </summary>
  [Obsolete("Use safe navigation (.?) operator")]
  public static class EventHandlerExtensions
  {
    #region System.EventHandler

    /// <summary>
    /// Raises an event for specified System.EventHandler delegate.
    /// </summary>
    /// <param name="handler">The System.EventHandler delegate.</param>
    /// <param name="sender">The event sender.</param>
    public static void Raise(this EventHandler handler, object sender)
    {
      if (handler != null)
      {
        handler(sender, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Raises an event for specified System.EventHandler delegate.
    /// </summary>
    /// <param name="handler">The System.EventHandler delegate.</param>
    /// <param name="sender">The event sender.</param>
    /// <param name="args">The event arguments.</param>
    public static void Raise(this EventHandler handler, object sender, EventArgs args)
    {
      if (handler != null)
      {
        handler(sender, args);
      }
    }

    /// <summary>
    /// Raises an event for specified System.EventHandler delegate.
    /// </summary>
    /// <param name="handler">The System.EventHandler delegate.</param>
    /// <param name="sender">The event sender.</param>
    /// <param name="args">A factory for the event arguments.</param>
    public static void Raise(this EventHandler handler, object sender, Func<EventArgs> args)
    {
      // The factory is called only when there are subscribers, so no arguments are built for an
      // event nobody handles.
      if (handler != null)
      {
        handler(sender, args());
      }
    }

    #endregion

    #region System.EventHandler<T>

    /// <summary>
    /// Raises an event for specified System.EventHandler&lt;T&gt; delegate.
    /// </summary>
    /// <typeparam name="T">The event arguments type.</typeparam>
    /// <param name="handler">The System.EventHandler&lt;T&gt; delegate.</param>
    /// <param name="sender">The event sender.</param>
    /// <param name="args">The event arguments.</param>
    public static void Raise<T>(this EventHandler<T> handler, object sender, T args) where T : EventArgs
    {
      if (handler != null)
      {
        handler(sender, args);
      }
    }

    /// <summary>
    /// Raises an event for specified System.EventHandler&lt;T&gt; delegate.
    /// </summary>
    /// <typeparam name="T">The event arguments type.</typeparam>
    /// <param name="handler">The System.EventHandler&lt;T&gt; delegate.</param>
    /// <param name="sender">The event sender.</param>
    /// <param name="args">A factory for the event arguments.</param>
    public static void Raise<T>(this EventHandler<T> handler, object sender, Func<T> args) where T : EventArgs
    {
      if (handler != null)
      {
        handler(sender, args());
      }
    }

    #endregion

    #region System.EventHandlerList

    /// <summary>
    /// Raises an event of a components event handlers list.
    /// </summary>
    /// <param name="evhList">The event hendlers list.</param>
    /// <param name="event">The event key. Same as was used for registration.</param>
    /// <param name="sender">The event sender.</param>
    public static void Raise(this EventHandlerList evhList, object @event, object sender)
    {
      // The cast throws if the stored delegate is not a plain EventHandler; a missing key gives
      // null and nothing is raised.
      var handler = (EventHandler)evhList[@event];
      handler?.Invoke(sender, EventArgs.Empty);
    }

    /// <summary>
    /// Raises an event of a components event handlers list.
    /// </summary>
    /// <param name="evhList">The event hendlers list.</param>
    /// <param name="event">The event key. Same as was used for registration.</param>
    /// <param name="sender">The event sender.</param>
    /// <param name="args">The event arguments.</param>
    public static void Raise(this EventHandlerList evhList, object @event, object sender, EventArgs args)
    {
      var handler = (EventHandler)evhList[@event];
      handler?.Invoke(sender, args);
    }

    /// <summary>
    /// Raises an event of a components event handlers list.
    /// </summary>
    /// <param name="evhList">The event hendlers list.</param>
    /// <param name="event">The event key. Same as was used for registration.</param>
    /// <param name="sender">The event sender.</param>
    /// <param name="args">A factory for the event arguments.</param>
    public static void Raise(this EventHandlerList evhList, object @event, object sender, Func<EventArgs> args)
    {
      var handler = (EventHandler)evhList[@event];
      handler?.Invoke(sender, args());
    }

    /// <summary>
    /// Raises an event of a components event handlers list.
    /// </summary>
    /// <typeparam name="T">The event arguments type.</typeparam>
    /// <param name="evhList">The event hendlers list.</param>
    /// <param name="event">The event key. Same as was used for registration.</param>
    /// <param name="sender">The event sender.</param>
    /// <param name="args">The event arguments.</param>
    public static void Raise<T>(this EventHandlerList evhList, object @event, object sender, T args)
      where T : EventArgs
    {
      // The stored delegate must be exactly EventHandler<T> for this same T or the cast throws.
      var handler = (EventHandler<T>)evhList[@event];
      handler?.Invoke(sender, args);
    }

    /// <summary>
    /// Raises an event of a components event handlers list.
    /// </summary>
    /// <typeparam name="T">The event arguments type.</typeparam>
    /// <param name="evhList">The event hendlers list.</param>
    /// <param name="event">The event key. Same as was used for registration.</param>
    /// <param name="sender">The event sender.</param>
    /// <param name="args">A factory for the event arguments.</param>
    public static void Raise<T>(this EventHandlerList evhList, object @event, object sender, Func<T> args)
      where T : EventArgs
    {
      var handler = (EventHandler<T>)evhList[@event];
      handler?.Invoke(sender, args());
    }

    #endregion
  }
}
