/*
 * Offers three ways of turning one image and mask into recognized plate variants, each behind
 * IProcessingStrategy. Every strategy first finds candidate plate rectangles and returns the
 * shared empty array when none are found or cancellation is requested. Otherwise it optionally
 * records the zones, traces their count, and asks the recognition phase to recognize inside them.
 * They differ in how zones are found. BaseStrategy uses the recognition phase alone, LiteStrategy
 * uses the localization phase plus two merge passes, and PreLocalizationStrategy narrows the
 * recognition phase's search to the localization phase's zones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Recar2.VehicleDetectionPhase;
using Recar2.Algorithms.Implementations;
using Dalledor;
using Dalledor.Primitives;
using Dalledor.IPL;
using Dalledor.IPL.Collections;
using Dalledor.IPL.Primitives;
using Dalledor.Diagnostics.Logs;

namespace Recar2.Algorithms.Strategies
{
	internal sealed class BaseStrategy : IProcessingStrategy
	{
		public SRVariant[] CalculateVariants(ProcessingContext context, MatrixPack matrixPack, BinaryMatrix mask, IPlateLocalizationPhase localizationPhase, IPlateRecognitionPhase recognitionPhase)
		{
			var zones = recognitionPhase.LocatePlates(context, matrixPack.Matrix, mask);
			if (!zones.Any() || context.CancellationToken.IsCancellationRequested)
				return Preallocated<SRVariant>.EmptyArray;

			if (context.IntermediateData != null)
			{
				// The key carries the matrix size; for example, a 640x480 matrix gives
				// "Zones640x480".
				var name = $"Zones{matrixPack.Matrix.Width}x{matrixPack.Matrix.Height}";
				context.IntermediateData.Add(name, zones);
			}

			if (Tracing.Tracer != null)
			{
				var message = $"{context.Requester}: plate zones: {zones.Length}.";
				Tracing.Tracer.Write(message);
			}

			return recognitionPhase.Recognize(context, matrixPack, zones).ToArray();
		}
	}

	internal sealed class LiteStrategy : IProcessingStrategy
	{
		public SRVariant[] CalculateVariants(ProcessingContext context, MatrixPack matrixPack, BinaryMatrix mask, IPlateLocalizationPhase localizationPhase, IPlateRecognitionPhase recognitionPhase)
		{
			var zones0 = localizationPhase.Process(matrixPack.Matrix, mask).Select(z => z.Rect).ToArray();
			if (zones0.Length == 0 || context.CancellationToken.IsCancellationRequested)
				return Preallocated<SRVariant>.EmptyArray;

			// Intersecting rectangles are merged first, and the vertical merge then runs on that
			// result, so the second pass sees the already merged set.
			var zones1 = Strategies.MergeZones.MultipleMergeIntersectZones(zones0, 0.6, 2);
			var zones2 = Strategies.MergeZones.MultipleMergeVerticalZones(zones1, 30d, 0.7, 2);
			if (zones2.Count == 0 || context.CancellationToken.IsCancellationRequested)
				return Preallocated<SRVariant>.EmptyArray;

			if (context.IntermediateData != null)
			{
				var name = $"Zones{matrixPack.Matrix.Width}x{matrixPack.Matrix.Height}";
				context.IntermediateData.Add(name, zones2);
			}

			if (Tracing.Tracer != null)
			{
				var message = $"{context.Requester}: plate zones: {zones2.Count}.";
				Tracing.Tracer.Write(message);
			}

			return recognitionPhase.Recognize(context, matrixPack, zones2);
		}
	}

	internal sealed class PreLocalizationStrategy : IProcessingStrategy
	{
		/// <summary>
		/// Reused across calls as the CopyTo target rather than allocated on each call.
		/// </summary>
		private readonly Matrix _onlyZonesMatrix = new Matrix();

		public SRVariant[] CalculateVariants(ProcessingContext context, MatrixPack matrixPack, BinaryMatrix mask, IPlateLocalizationPhase localizationPhase, IPlateRecognitionPhase recognitionPhase)
		{
			var zones = localizationPhase.Process(matrixPack.Matrix, mask).Select(z => z.Rect).ToArray();
			if (zones.Length == 0 || context.CancellationToken.IsCancellationRequested)
				return Preallocated<SRVariant>.EmptyArray;

			// Only the localized zones are copied into the buffer, so LocatePlates searches just
			// those regions. Recognize below still works on the full matrixPack.
			matrixPack.Matrix.CopyTo(_onlyZonesMatrix, zones);
			var zones2 = recognitionPhase.LocatePlates(context, _onlyZonesMatrix, mask);
			if (zones2.Length == 0 || context.CancellationToken.IsCancellationRequested)
				return Preallocated<SRVariant>.EmptyArray;

			if (context.IntermediateData != null)
			{
				var name = $"Zones{matrixPack.Matrix.Width}x{matrixPack.Matrix.Height}";
				context.IntermediateData.Add(name, zones2);
			}

			if (Tracing.Tracer != null)
			{
				var message = $"{context.Requester}: plate zones: {zones2.Length}.";
				Tracing.Tracer.Write(message);
			}

			return recognitionPhase.Recognize(context, matrixPack, zones2).ToArray();
		}
	}

	/// <summary>
	/// Callers pass both phases to every strategy, even though BaseStrategy never uses
	/// localizationPhase.
	/// </summary>
	internal interface IProcessingStrategy
	{
		SRVariant[] CalculateVariants(ProcessingContext context, MatrixPack matrixPack, BinaryMatrix mask, IPlateLocalizationPhase localizationPhase, IPlateRecognitionPhase recognitionPhase);
	}
}
