/*
 * Gives actions read-only string-keyed metadata.
 */
using System.Collections.Generic;

namespace CarControl.Framework.Triggers
{
    public interface IActionContext
    {
        IReadOnlyDictionary<string, object> Metadata { get; }
    }
}
