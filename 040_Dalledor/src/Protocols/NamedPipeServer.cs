using System;
using System.Collections.Generic;
using System.IO.Pipes;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Dalledor.Protocols
{
  /// <summary>
  /// Represents a named pipe server interprocess communication.
  /// </summary>
  public class NamedPipeServer : IDisposable
  {
    private readonly List<NamedPipeServerStream> _waiting;
    private readonly List<StreamAsyncClient> _connected;

    private const int DefaultBufferSize = 1024 * 1024 * 4;

    private static PipeSecurity CreatePipeSecurity()
    {
      var sid = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
      var security = new PipeSecurity();
      security.AddAccessRule(new PipeAccessRule(sid, PipeAccessRights.ReadWrite, AccessControlType.Allow));

      using (var identity = WindowsIdentity.GetCurrent())
      {
        security.AddAccessRule(new PipeAccessRule(identity.User, PipeAccessRights.FullControl, AccessControlType.Allow));
      }

      return security;
    }
    private NamedPipeServerStream CreatePipe()
    {
      var pipeOption = PipeOptions.WriteThrough | PipeOptions.Asynchronous;
      return new NamedPipeServerStream(PipeName, PipeDirection.InOut,
        NamedPipeServerStream.MaxAllowedServerInstances, PipeTransmissionMode.Byte, pipeOption,
        InBufferSize, OutBufferSize, PipeSecurity);
    }

    private int _minWaiting = 2;

    /// <summary>
    /// Initializes a new instance of the <see cref="NamedPipeServer"/> class, using the provided protocol and pipe name.
    /// </summary>
    /// <param name="protocol">The protocol used for sending and receiving messages.</param>
    /// <param name="pipeName">The name of the pipe.</param>
    /// <param name="inBufferSize">The input buffer size.</param>
    /// <param name="outBufferSize">The output buffer size.</param>
    public NamedPipeServer(IProtocol protocol, string pipeName, int inBufferSize = DefaultBufferSize, int outBufferSize = DefaultBufferSize)
    {
      Verify.Argument.IsNotNull(protocol, nameof(protocol));
      Verify.Argument.IsNeitherNullNorWhitespace(pipeName, nameof(pipeName));
      Verify.Argument.IsPositive(inBufferSize, nameof(inBufferSize));
      Verify.Argument.IsPositive(outBufferSize, nameof(outBufferSize));

      Protocol = protocol;
      PipeName = pipeName;
      InBufferSize = inBufferSize;
      OutBufferSize = outBufferSize;

      _waiting = new List<NamedPipeServerStream>();
      _connected = new List<StreamAsyncClient>();

      MaintainWaitingPool();
    }

    private static PipeSecurity PipeSecurity { get; } = CreatePipeSecurity();
    private int InBufferSize { get; }
    private int OutBufferSize { get; }
    private IProtocol Protocol { get; }
    private string PipeName { get; }
    private object SyncRoot { get; } = new object();

    /// <summary>
    /// Tries to send a data of specified type to all active clients.
    /// </summary>
    /// <typeparam name="T">The type of data.</typeparam>
    /// <param name="data">The data to send.</param>
    public void TrySend<T>(T data)
    {
      lock (SyncRoot)
      {
        for (var c = 0; c < _connected.Count; c++)
        {
          try
          {
            _connected[c].Send(data);
          }
          catch
          {
          }
        }
      }
    }

    /// <summary>
    /// Maintains the waiting pool, means adds NamedPipeServerStreams to the list of the waiting if the list contains less
    /// elements than the specified limit.
    /// </summary>
    private void MaintainWaitingPool()
    {
      if (!IsDisposed)
      {
        while (_waiting.Count < _minWaiting)
        {
          var conn = CreatePipe();
          _waiting.Add(conn);

          try
          {
            conn.BeginWaitForConnection(OnConnected, conn);
          }
          catch
          {
            _waiting.Remove(conn);
            break;
          }
        }
      }
    }
    private void OnConnected(IAsyncResult ar)
    {
      var server = (NamedPipeServerStream)ar.AsyncState;
      bool connected;

      try
      {
        server.EndWaitForConnection(ar);
        connected = true;
      }
      catch
      {
        connected = false;
      }

      if (!connected)
      {
        try
        {
          server.Dispose();
        }
        catch
        {
        }
      }

      lock (SyncRoot)
      {
        _waiting.Remove(server);
        MaintainWaitingPool();

        if (connected)
        {
          var client = new StreamAsyncClient(server, Protocol);
          _connected.Add(client);

          client.Disposed += OnClientDisposed;

          try
          {
            client.Start();
          }
          catch
          {
            client.Disposed -= OnClientDisposed;
            client.Dispose();

            _connected.Remove(client);
          }
        }
      }
    }
    private void OnClientDisposed(object sender, EventArgs e)
    {
      lock (SyncRoot)
      {
        _connected.Remove((StreamAsyncClient)sender);
      }
    }

    #region IDisposable Members

    /// <summary>
    /// Gets a value indicating whether this object is already disposed.
    /// </summary>
    public bool IsDisposed { get; private set; }
    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    public void Dispose()
    {
      if (!IsDisposed)
      {
        lock (SyncRoot)
        {
          if (!IsDisposed)
          {
            foreach (var pipe in _waiting)
            {
              pipe.Dispose();
            }

            _waiting.Clear();

            foreach (var client in _connected)
            {
              client.Disposed -= OnClientDisposed;
              client.Dispose();
            }

            _connected.Clear();

            IsDisposed = true;
          }
        }
      }
    }

    #endregion
  }
}
