/*
 * Immutable pairing of an image matrix with its time stamp; this is the unit that serializers
 * write and video sources distribute.
 */
using System;

namespace Dalledor.Video
{
    public class MatrixPack
    {
        private readonly Imaging.IImageMatrix _matrix;
        private readonly DateTime _timeStamp;

        public MatrixPack(Imaging.IImageMatrix matrix, DateTime timeStamp)
        {
            _matrix = matrix;
            _timeStamp = timeStamp;
        }

        public Imaging.IImageMatrix Matrix
        {
            get { return _matrix; }
        }

        public DateTime TimeStamp
        {
            get { return _timeStamp; }
        }
    }
}
