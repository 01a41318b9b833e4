/*
 * Reader/writer lock built on one Monitor: any number of readers may hold it together, and a
 * writer waits until no readers and no other writer remain. Readers that arrive while a writer
 * holds it wait until ExitWriteLock wakes them. It is not reentrant, so a thread holding the read
 * lock that asks for the write lock waits forever.
 */
using System;
using System.Threading;

namespace Dalledor.Imaging.Widgets
{
    internal sealed class SimpleReaderWriterLock
    {
        private readonly Object _syncRoot = new Object();
        private int _readers;
        private Boolean _isWriting;

        public void EnterReadLock()
        {
            Boolean lockTaken = false;
            Monitor.Enter(_syncRoot, ref lockTaken);
            if (lockTaken)
            {
                try
                {
                    // Readers block only while a writer is active.
                    while (_isWriting) { Monitor.Wait(_syncRoot); }
                    _readers++;
                }
                finally { Monitor.Exit(_syncRoot); }
            }
        }

        public void ExitReadLock()
        {
            Boolean lockTaken = false;
            Monitor.Enter(_syncRoot, ref lockTaken);
            if (lockTaken)
            {
                try
                {
                    _readers--;
                    // Readers wait only while a writer holds the lock, and that cannot happen
                    // while readers are counted, so only writers can be waiting here and waking
                    // one is enough.
                    if (_readers == 0) { Monitor.Pulse(_syncRoot); }
                }
                finally { Monitor.Exit(_syncRoot); }
            }
        }

        public void EnterWriteLock()
        {
            Boolean lockTaken = false;
            Monitor.Enter(_syncRoot, ref lockTaken);
            if (lockTaken)
            {
                try
                {
                    while (_readers > 0 || _isWriting) { Monitor.Wait(_syncRoot); }
                    _isWriting = true;
                }
                finally { Monitor.Exit(_syncRoot); }
            }
        }

        public void ExitWriteLock()
        {
            Boolean lockTaken = false;
            Monitor.Enter(_syncRoot, ref lockTaken);
            if (lockTaken)
            {
                try
                {
                    _isWriting = false;
                    // Every waiting reader and writer wakes and rechecks its condition.
                    Monitor.PulseAll(_syncRoot);
                }
                finally { Monitor.Exit(_syncRoot); }
            }
        }
    }
}
