using System;
using System.Collections.Generic;

namespace Dalledor.Video.Interactive
{
    /// <summary>
    /// A video source that offers actions to a user (camera control).
    /// </summary>
    public interface IInteractiveVideoSource
    {
        /// <summary>Occurs when the set of <see cref="Actions"/> changed.</summary>
        event EventHandler ActionsChanged;

        /// <summary>Gets the actions the source offers now; null when none.</summary>
        IReadOnlyList<IVideoSourceAction> Actions { get; }
    }
}
