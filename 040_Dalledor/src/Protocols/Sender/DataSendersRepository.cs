using System;
using System.Collections.Generic;

namespace Dalledor.Protocols.Sender
{
  /// <summary>
  /// Represents data sender manager.
  /// </summary>
  public class DataSendersRepository : IDataSendersRepository
  {
    private readonly Dictionary<Type, IDataSender> _senders;

    /// <summary>
    /// Initializes a new instance of the <see cref="DataSendersRepository"/> class.
    /// </summary>
    public DataSendersRepository()
    {
      _senders = new Dictionary<Type, IDataSender>();
    }

    /// <summary>
    /// Registers a data sender of specified data type.
    /// </summary>
    /// <typeparam name="T">The type of sending data.</typeparam>
    /// <param name="dataSender">The sender.</param>
    public void RegisterDataSender<T>(IDataSender<T> dataSender)
    {
      Verify.Argument.IsNotNull(dataSender, nameof(dataSender));

      _senders[typeof(T)] = dataSender;
    }
    /// <summary>
    /// Tries to get data sender of specified type, if no is found that returns null.
    /// </summary>
    /// <typeparam name="T">The type of sending data.</typeparam>
    /// <returns>The found sender or null, if no found.</returns>
    public IDataSender<T> TryFindDataSender<T>()
    {
      IDataSender sender;

      if (_senders.TryGetValue(typeof(T), out sender) && sender is IDataSender<T>)
      {
        return (IDataSender<T>)sender;
      }

      return null;
    }
  }
}
