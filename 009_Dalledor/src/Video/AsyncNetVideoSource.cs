/*
 * Exposes a remote pack stream as a VideoSource: each pack received by an AsyncNetClient is
 * distributed as a matrix and announced with the pack's timestamp. Open, Start, Stop and Close
 * move _state between Closed, Opened and Running. Start runs the client against ServerEndPoint,
 * and Stop halts it. ServerEndPoint is the only value saved to and loaded from the configuration
 * bag.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using Dalledor.Diagnostics.Logs;
using Dalledor.Imaging;
using Dalledor.Systems.Config;

namespace Dalledor.Video
{
    public class AsyncNetVideoSource<TPack> : VideoSource, IDisposable, IConfigurationValue
        where TPack : MatrixPack
    {
        private static readonly ILog Log = LogManager.GetLog(MethodInfo.GetCurrentMethod().DeclaringType);
        private readonly AsyncNetClient<TPack> _client;
        private VideoSourceState _state;

        public IPEndPoint ServerEndPoint { get; set; }

        public override VideoSourceState State
        {
            get { return _state; }
        }

        public override IEnumerable<Type> SupportedMatrixTypes
        {
            get { return new[] {typeof (Matrix)}; }
        }

        /// <summary>
        /// Forwarded to the client, which reads it only in its Start, so a change applies from the
        /// next Start.
        /// </summary>
        public Int32 ReconnectAttempts
        {
            get { return _client.ReconnectAttempts; }
            set { _client.ReconnectAttempts = value; }
        }

        public Int32 ReconnectAttemptInterval
        {
            get { return _client.ReconnectAttemptInterval; }
            set { _client.ReconnectAttemptInterval = value; }
        }

        public AsyncNetVideoSource(IPackSerializer<TPack> serializer)
        {
            _client = new AsyncNetClient<TPack>(serializer);
            _client.DataReceived += ClientOnDataReceived;
        }

        /// <summary>
        /// Close stops a running client first, and the handler is then detached before the client
        /// is disposed.
        /// </summary>
        public void Dispose()
        {
            Close();
            _client.DataReceived -= ClientOnDataReceived;
            _client.Dispose();
        }

        #region VideoSource Members

        public override void Open()
        {
            if (_state != VideoSourceState.Closed)
                throw new InvalidOperationException("AsyncNetVideoSource already opened");

            _state = VideoSourceState.Opened;
        }

        public override void Close()
        {
            if (_state == VideoSourceState.Closed)
                return;

            Stop();

            _state = VideoSourceState.Closed;
        }

        public override void Start()
        {
            if (_state == VideoSourceState.Running)
                throw new InvalidOperationException("AsyncNetVideoSource already running");

            // ServerEndPoint must be set by now, because the client verifies it is not null.
            _client.Start(ServerEndPoint);

            _state = VideoSourceState.Running;
        }

        public override void Stop()
        {
            // Stopping a source that is not running does nothing, which lets Close call Stop
            // unconditionally.
            if (_state != VideoSourceState.Running)
                return;

            _client.Stop();

            _state = VideoSourceState.Opened;
        }

        #endregion

        protected virtual void DeployMatrixPack(TPack pack)
        {
            // The matrix is handed to DistributeMatrix before MatrixUpdated is raised, so the
            // notification follows the data.
            DistributeMatrix(pack.Matrix);
            RaiseMatrixUpdated(new MatrixUpdatedEventArgs(pack.TimeStamp));
        }

        private void ClientOnDataReceived(Object sender, DataReceivedEventArgs<TPack> args)
        {
            DeployMatrixPack(args.Pack);
        }

        #region IConfigurationValue Members

        public void SaveState(PropertyBag propertyBag)
        {
            propertyBag.SetValue("ServerEndPoint", ServerEndPoint);
        }

        public void LoadState(PropertyBag propertyBag)
        {
            ServerEndPoint = propertyBag.GetValue("ServerEndPoint", ServerEndPoint);
        }

        #endregion
    }
}
