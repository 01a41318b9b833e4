/*
 * Keeps one object per requested type, creating it with its parameterless constructor on the first
 * Get and returning that same instance afterwards.
 */
using System;
using System.Collections.Generic;

namespace Dalledor.OpenGL
{
  public class StatesContainer
  {
    private readonly Dictionary<Type, object> _states = new Dictionary<Type, object>();

    public T Get<T>() where T : class, new()
    {
      var type = typeof(T);
      if (!_states.TryGetValue(type, out var state))
      {
        state = new T();
        _states.Add(type, state);
      }

      return (T) state;
    }
  }
}
