/*
 * Declares the recognition contracts: a per-position symbol recognizer within a stencil layout, a
 * plate phase that returns rectangles from a matrix and binary mask and then variants for given
 * zones, a provider of plate and noise models, and a strategy producing variants.
 */
using System.Collections.Generic;
using Dalledor.Imaging;
using Dalledor.IPL.Primitives;
using Dalledor.Modeling;
using Dalledor.Primitives;
using Recar2.Algorithms.Preprocessing;
using Recar2.Models;

namespace Recar2.Algorithms
{
	interface ISymbolRecognizer
	{
		bool IsThreadSafe { get; }
		bool ResultCanBeRefined { get; }
		Symbol Recognize(RecogZoneContext context, StencilSymbolLayout layout, int position,
			Rectangle bounds);
	}

	public interface IPlateRecognitionPhase : IPhase
	{
		Rectangle[] LocatePlates(ProcessingContext context, Matrix matrix, BinaryMatrix mask);
		SRVariant[] Recognize(ProcessingContext context, MatrixPack matrixPack, IReadOnlyCollection<Rectangle> localizationZones);
		bool IsDisposed { get; }
	}

	public interface IModelProvider
	{
		/// <summary>
		/// Both Model types are written in full because each of the two imported namespaces
		/// supplies one.
		/// </summary>
		IEnumerable<Recar2.Models.Model> PlateModels { get; }
		Dalledor.Modeling.Model NoiseModelData{ get; }
	}
}
namespace Recar2.Algorithms.Strategies
{
	interface IRecognitionStrategy
	{
		IReadOnlyList<SRVariant> Recognize(ProcessingContext processingContext, RecogStencilAlgParameters parameters,
			MatrixPack matrixPack, IReadOnlyCollection<Rectangle> localizationZones);
	}
}
