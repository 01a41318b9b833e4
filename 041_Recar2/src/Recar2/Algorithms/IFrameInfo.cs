using System;
using System.Collections.Generic;
using Dalledor.Verify;

namespace Recar2.Algorithms
{
    /// <summary>
    /// Интерфейс для работы с кадрами в алгоритме принятия решения.
    /// </summary>
    public interface IFrameInfo
    {
        /// <summary>
        /// FramesDictionary uses this value as the frame's identity.
        /// </summary>
        DateTime TimeStamp { get; }
        DetectionResult MotionDetection { get; }
        DetectionResult VehicleDetection { get; }
        IReadOnlyCollection<PlateVariant> Variants { get; }
        IFrameMetadata Metadata { get; }

        /// <summary>
        /// FramesDictionary calls this with the default withMetadata true to fill a pooled object.
        /// </summary>
        void CopyTo(IFrameInfo frameInfo, bool withMetadata = true);
        IFrameInfo CloneWithoutMetadata();
        IFrameInfo Clone();
    }
    
    /// <summary>
    /// Интерфейс метаданных прикрепленных к кадрам в алгоритме принятия решения.
    /// </summary>
    public interface IFrameMetadata
    {
        IFrameMetadata Clone();

        void CopyTo(IFrameMetadata metadata);
    }
}
