namespace CarControl.Framework.Triggers
{
  using System.Collections.Generic;

  using global::Dalledor;

  using global::Dalledor.Storage;

  using Newtonsoft.Json.Linq;

  /// <summary>
  ///   Defines the <see cref="TriggersExtensions" />.
  ///   Extension methods for the triggers collections.
  /// </summary>
  internal static class TriggersExtensions
  {
    /// <summary>
    ///   Disposes the collection of triggers.
    /// </summary>
    /// <param name="triggers">
    ///   The triggers collection.
    /// </param>
    public static void Dispose(this IEnumerable<ITrigger> triggers)
    {
      Verify.Argument.IsNotNull(triggers, nameof(triggers));

      foreach (ITrigger trigger in triggers)
      {
        trigger.Dispose();
      }
    }
  }
}
