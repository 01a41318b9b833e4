/*
 * Client-side video source that passes received packs on to its attached matrices. Its state is
 * set by Open, Start, Stop and Close: Waiting after Open or Stop, Running after Start, and Idle
 * after Close.
 */
using System;
using System.Collections.Generic;
using Dalledor.Imaging;

namespace Dalledor.Video.MultiStream
{
    internal sealed class MultiStreamVideoSource : VideoSource
    {
        private VideoSourceState _state;

        public override VideoSourceState State => _state;

        public override IEnumerable<Type> SupportedMatrixTypes => new Type[] {typeof (Matrix)};

        public override void Open()
        {
            _state = VideoSourceState.Waiting;
            base.Open();
        }

        public override void Close()
        {
            _state = VideoSourceState.Idle;
            base.Close();
        }

        public override void Start()
        {
            _state = VideoSourceState.Running;
            base.Start();
        }

        public override void Stop()
        {
            _state = VideoSourceState.Waiting;
            base.Stop();
        }

        internal void SendMatrixPack(MatrixPack pack)
        {
            // Packs are dropped only while Idle; in both Waiting and Running they still reach the
            // matrices and raise MatrixUpdated.
            if (_state == VideoSourceState.Idle)
            {
                return;
            }

            DistributeMatrix(pack.Matrix);
            RaiseMatrixUpdated(new MatrixUpdatedEventArgs(pack.TimeStamp));
        }
    }
}
