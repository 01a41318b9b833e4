/*
 * Hands each frame straight to the OpenVino phase held in SharedResources, with no motion check
 * first. A missing phase, or a non-critical exception thrown by the phase, is logged and gives a
 * default DetectionResult, so a caller cannot tell that failure from a frame with no detection.
 */
using System;
using Dalledor.Diagnostics.Logs;

namespace Recar2.Algorithms
{
    internal sealed class OpenVinoVehicleDetectionStrategy : IVehicleDetectionStrategy
    {
        private static readonly ILog Log = LogManager.GetCurrentClassLog();

        private SharedResources SharedResources { get; }

        public OpenVinoVehicleDetectionStrategy(SharedResources sharedResources)
        {
            Dalledor.Verify.Argument.IsNotNull(sharedResources, nameof(sharedResources));

            SharedResources = sharedResources;
        }

        public DetectionResult DetectVehicle(Dalledor.Imaging.Matrix matrix)
        {
            var openVinoVehicleDetectionPhase = SharedResources.OpenVinoVehicleDetectionPhase;

            // Фаза не объявлена.
            if (openVinoVehicleDetectionPhase is null)
            {
                Log.Error($"{nameof(SharedResources.OpenVinoVehicleDetectionPhase)} not found.");
                return default;
            }

            // Exceptions for which IsCritical returns true are not caught here and pass on to the
            // caller.
            try
            {
                return openVinoVehicleDetectionPhase.DetectVehicle(matrix);
            }
            // Собственно, проблемы.
            catch (Exception ex) when (!ex.IsCritical())
            {
                Log.Error($"{nameof(OpenVinoVehicleDetectionStrategy)}.{nameof(DetectVehicle)} failed.", ex);

            }
            return default;
        }
    }
}
