/*
 * Video source fed by external calls to DispatchData, with its own state machine: Open requires
 * Closed, Stop goes back to Opened, and Close resets to Closed from any state. Each dispatched
 * frame is handed to DistributeData while holding the SyncMatrices lock. It is then followed by a
 * MatrixUpdated event stamped with the time the call began.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Dalledor.Imaging;
using Dalledor.Video;


namespace Recar2.Com
{
  [ComVisible(false)]
  internal sealed class DispatchVideoSource : VideoSource
  {
    private static readonly Type[] _supportedMatrixTypes = { typeof(Matrix), typeof(ColorMatrix) };
    
    public override void Open()
    {
      // A second Open without a Close in between throws.
      if(_state != VideoSourceState.Closed)
        throw new InvalidOperationException("Видеоисточник уже открыт.");

      _state = VideoSourceState.Opened;
      
      base.Open();
    }

    public override void Close()
    {
      _state = VideoSourceState.Closed;
   
      base.Close();
    }

    /// <summary>
    /// Requires Opened; it moves the state to Started.
    /// </summary>
    public override void Start()
    {
      if(_state!=VideoSourceState.Opened)
        throw new InvalidOperationException("Видеоисточник не открыт.");

      _state = VideoSourceState.Started;

      base.Start();
    }

    public override void Stop()
    {
      // Calling Stop when not Started does nothing and raises no error.
      if(_state!=VideoSourceState.Started)
        return;
      
      _state = VideoSourceState.Opened;
      base.Stop();
    }

    public override VideoSourceState State => _state;
    

    public override IEnumerable<Type> SupportedMatrixTypes => _supportedMatrixTypes;

    public void DispatchData(int format, IntPtr data, int stride, int width, int height)
    {
      // The time is taken before waiting on the lock, so the event carries the frame's arrival
      // time.
      var ft = DateTime.Now;
      
      lock(SyncMatrices)
      {
        // Codes other than 0 and 1 fall back to Y8.
        var imageDataFormat = format switch {
          0 => ImageDataFormat.Y8,
          1 => ImageDataFormat.BGR24,
          _ => ImageDataFormat.Y8,
        };

        DistributeData(imageDataFormat, data, stride, width, height);

        RaiseMatrixUpdated(new MatrixUpdatedEventArgs(ft));
      }
    }

    private VideoSourceState _state;
  }
}
