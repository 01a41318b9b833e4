/*
 * Runs a two-stage vehicle check on a frame. First comes a motion-based pass through
 * SharedResources.DetectVehicle, using the convenient algorithm and the motion phase. Only if that
 * pass reports a vehicle present does the frame go to the OpenVino phase, whose result is
 * returned. A missing resource, an absent vehicle or a non-critical failure all give a default
 * DetectionResult.
 */
using System;
using Dalledor.Diagnostics.Logs;

namespace Recar2.Algorithms
{
    internal sealed class CombineVehicleDetectionStrategy : IVehicleDetectionStrategy
    {
        private static readonly ILog Log = LogManager.GetCurrentClassLog();

        private SharedResources SharedResources { get; }

        internal CombineVehicleDetectionStrategy(SharedResources sharedResources)
        {
            Dalledor.Verify.Argument.IsNotNull(sharedResources, nameof(sharedResources));

            SharedResources = sharedResources;
        }

        public DetectionResult DetectVehicle(Dalledor.Imaging.Matrix matrix)
        {
            // These are read into locals so that the null checks and the later calls use the same
            // instances.
            var convenientAlgorithm = SharedResources.ConvenientAlgorithm;
            var motionDetectionPhase = SharedResources.MotionDetectionPhase;

            if (convenientAlgorithm is null)
            {
                Log.Error($"{nameof(ConvenientAlgorithm)} not found.");
                return default;
            }

            if (motionDetectionPhase is null)
            {
                Log.Error($"{nameof(SharedResources.MotionDetectionPhase)} not found.");
                return default;
            }

            // The OpenVino phase is checked before the motion pass runs, so if it is missing, no
            // motion detection happens at all.
            var openVinoVehicleDetectionPhase = SharedResources.OpenVinoVehicleDetectionPhase;

            // Фаза не объявлена.
            if (openVinoVehicleDetectionPhase is null)
            {
                Log.Error($"{nameof(SharedResources.OpenVinoVehicleDetectionPhase)} not found.");
                return default;
            }
            // This motion result only decides whether the second stage runs; it is never returned
            // itself.
            var sr = SharedResources.DetectVehicle(matrix, convenientAlgorithm, motionDetectionPhase);

            // Если есть ТС, то:
            if (sr.IsPresent)
            {                
                // Exceptions that IsCritical flags are not caught and reach the caller. Other
                // exceptions are logged and end as default, just like the no-vehicle case.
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

            // Детектирования ТС не было.
            return default;
        }
    }
}
