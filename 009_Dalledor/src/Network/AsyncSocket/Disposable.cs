/*
 * Gives subclasses a one-time, thread-safe Dispose. The public Dispose calls the virtual
 * Dispose(bool) at most once under a lock, and CheckDisposedWithException lets members throw
 * ObjectDisposedException afterwards.
 */
using System;

namespace Dalledor.Network.AsyncSocket
{
   public abstract class Disposable : IDisposable
   {
      public void Dispose()
      {
         lock( _lock )
         {
            if( _disposed ) return;

            try
            {
               Dispose( true );
            }
            finally
            {
               // The flag is set in finally, so if Dispose(bool) throws, the object still counts
               // as disposed and later calls return at once.
               _disposed = true;
            }
         }
      }

      protected void CheckDisposedWithException()
      {
         if( Disposed ) throw new ObjectDisposedException( ToString() );
      }

      protected virtual void Dispose( bool finalizable )
      {
         _disposed = true;
      }

      protected bool Disposed
      {
         get { lock( _lock ) { return _disposed;  } }

         set { lock( _lock ) { _disposed = value; } }
      }

      readonly object _lock = new object();

      bool _disposed;

      protected Disposable() {}
   }
}
