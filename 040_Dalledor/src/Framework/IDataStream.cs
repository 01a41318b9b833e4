using System;

namespace Dalledor.Framework;

/// <summary>
/// Delivers data to its subscribers.
/// </summary>
public interface IDataStream<T>
{
    /// <summary>
    /// Subscribes <paramref name="onDataReceived"/>; disposing the result ends the subscription.
    /// </summary>
    IDisposable Subscribe(DataReceivedDelegate<T> onDataReceived);
}
