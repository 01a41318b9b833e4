/*
 * Holds an immutable special vehicle type and the confidence that it appears on a frame. It is
 * built either from an algorithm result or from explicit values. Undefined pairs the Undefined
 * type with zero confidence.
 */
using Dalledor;

using Recar2.Algorithms;

namespace Recar2.Core
{
    public sealed class SpecialTransportData
    {
        /// <summary>
        /// Тип СММ.
        /// </summary>
        public SpecialTransportType SpecialTransportType { get; }

        /// <summary>
        /// Вероятность появления СММ на кадре.
        /// </summary>
        public float Confidence { get; }

        public SpecialTransportData(SpecialTransportResult specialTransportData)
        {
            // Both values are copied once, so later changes to the result object do not affect
            // this snapshot.
            SpecialTransportType = specialTransportData.SpecialTransportType;
            Confidence = specialTransportData.Confidence;
        }

        public SpecialTransportData(SpecialTransportType specialTransportType, float confidence)
        {
            SpecialTransportType = specialTransportType;
            Confidence = confidence;
        }

        public static SpecialTransportData Undefined = new SpecialTransportData(SpecialTransportType.Undefined, 0f);
    }
}
