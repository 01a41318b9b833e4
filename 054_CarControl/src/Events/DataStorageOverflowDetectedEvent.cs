/*
 * Event that carries a database size together with its limit, both as longs. The arguments just
 * store the two values and check neither.
 */
using Dalledor.Events;
using System;

namespace CarControl.Events
{
	public sealed class DataStorageOverflowDetectedEvent : EventBase<DataStorageOverflowDetectedEventArgs>
	{
	}

    public class DataStorageOverflowDetectedEventArgs : EventArgs
    {
        public DataStorageOverflowDetectedEventArgs(long databaseSize, long databaseLimit)
        {
            DatabaseSize = databaseSize;
            DatabaseLimit = databaseLimit;
        }

        public long DatabaseSize { get; }

        public long DatabaseLimit { get; }
    }
}
