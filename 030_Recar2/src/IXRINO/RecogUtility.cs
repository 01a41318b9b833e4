/*
 * Finds labelled objects in a matrix at a given brightness, classifies each through the model
 * processor, then turns the kept classes into symbol boxes. GetSymbols runs ClassifyObjects and
 * then GetPreRecogSymbols, which also erases each kept object from the caller's matrix.
 */
using System;
using System.Collections.Generic;
using Dalledor.Imaging;
using Dalledor.Modeling;
using Dalledor.Verify;

namespace Recar2.IXRINO
{
	static class RecogUtility
	{
		private const int ParamsCount = 39;
		private const int ParamsCountLite = 26;

		private static readonly ClassifiedFlatObject[] NoResult = new ClassifiedFlatObject[0];

		public static IReadOnlyList<PreRecogSymbol> GetSymbols(BWLabelAlg bwLabelAlg, Matrix matrix,
			byte brightness, ModelProcessor processor, params Int32[] exclude)
		{
			Argument.IsNotNull(bwLabelAlg, "bwLabelAlg");
			Argument.IsNotNull(matrix, "matrix");
			var flatObjects = ClassifyObjects(bwLabelAlg, matrix, brightness, processor);
			return GetPreRecogSymbols(matrix, flatObjects, exclude);
		}

		public static ClassifiedFlatObject[] ClassifyObjects(BWLabelAlg bwLabelAlg, Matrix matrix,
			byte brightness, ModelProcessor processor)
		{
			var flatObjects = bwLabelAlg.Process(matrix, brightness);
			if (flatObjects.Count == 0)
			{
				// The same shared empty array is returned for every call that finds no objects.
				return NoResult;
			}
			var result = new ClassifiedFlatObject[flatObjects.Count];
			// Both buffers are reused for every object, so each pass overwrites the previous
			// values.
			var binaryFeatures = new Double[processor.Model.InputsCount];
			var outs = new Double[processor.Model.OutputsCount];
			var count = 0;
			foreach (FlatObject obj in flatObjects)
			{
				// The feature routine is chosen by the model's input count: 39 gives the full set
				// and 26 the lite set. Any other count leaves the buffer all zeros.
				if (binaryFeatures.Length == ParamsCount)
				{
					CalculateSignsAlg.CalculateSigns(obj, binaryFeatures, 0);
				}
				if (binaryFeatures.Length == ParamsCountLite)
				{
					CalculateSignsAlg.CalculateSignsLite(obj, binaryFeatures, 0);
				}
				processor.Process(binaryFeatures, outs);
				var outClass = ClassificatorAlg.GetClass(outs);
				result[count++] = new ClassifiedFlatObject(obj, outClass);
			}
			return result;
		}

		private static IReadOnlyList<PreRecogSymbol> GetPreRecogSymbols(Matrix matrix,
			IReadOnlyCollection<ClassifiedFlatObject> flatObjects, params Int32[] exclude)
		{
			var preRecogSymbols = new List<PreRecogSymbol>(flatObjects.Count);
			foreach (var obj in flatObjects)
			{
				var preRecogClass = obj.Class;
				// Negative classes are dropped.
				if (preRecogClass < 0)
				{
					continue;
				}
				// Every exclude value is compared.
				if (exclude != null && Array.IndexOf(exclude, preRecogClass) >= 0)
				{
					continue;
				}
				var flatObject = obj.FlatObject;
				// Only kept objects are erased, so excluded or negative ones stay in the matrix.
				MatrixUtility.EraseFlatObject(matrix, flatObject);
				var symbol = new PreRecogSymbol(flatObject.MinX, flatObject.MinY,
					flatObject.MaxX, flatObject.MaxY, (Int32)flatObject.AverageX, preRecogClass);
				preRecogSymbols.Add(symbol);
			}
			return preRecogSymbols;
		}
	}
}
