/*
 * A row controller that, for a given user, yields user action log writer contexts describing its
 * changes.
 */
using System.Collections.Generic;
using CarControl.DataStorage;

namespace CarControl.Controls
{
    public interface IChangeTrackingRowController : IRowController
    {
        IReadOnlyList<UserActionLogWriterContext> GetListChangeMessages(IUser user);
    }
}
