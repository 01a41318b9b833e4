/*
 * Exception that reports a failed reconnect attempt. It carries the attempt number, whether the
 * maximum number of attempts was reached and the creator involved, and keeps the underlying
 * failure as its inner exception. ToString puts the message and all three values on one line.
 */
using System;

namespace Dalledor.Network.AsyncSocket
{
    public sealed class ReconnectAttemptException : Exception
    {
         readonly int    _attempt;
         readonly bool   _maxReached;
         readonly ISocketConnectionCreator _creator;

         public ReconnectAttemptException(
               string message,
               ISocketConnectionCreator creator,
               Exception innerException,
               int attempt,
               bool maxReached ) : base( message, innerException )
      {
         _attempt    = attempt;
         _maxReached = maxReached;

         _creator    = creator;
      }

      public int Attempt { get { return _attempt; } }

      public bool MaxReached { get { return _maxReached; } }

      public ISocketConnectionCreator Creator { get { return _creator; } }


      public override string ToString()
      {
         return string.Format( "'{0}', creater: {1}, attempt: {2}, maxReached: {3}", Message, Creator, Attempt, MaxReached );
      }
    }
}
