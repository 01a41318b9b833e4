/*
 * Holds one network detection and adds box geometry helpers: conversion to a rectangle,
 * intersection over union, and non-maximum suppression that keeps the more confident of two
 * overlapping boxes and drops weak ones.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Recar2.Algorithms
{
	public struct OpenVinoVehicleDetectionResult
	{
		public int ImageId { get; init; }
		public int ClassId { get; init; }
		public float Confidence { get; init; }
		public int XMin { get; init; }
		public int YMin { get; init; }
		public int XMax { get; init; }
		public int YMax { get; init; }
	}

	public static class VehicleDetectionResultExtension
	{
		public static Rectangle GetRectangle(this OpenVinoVehicleDetectionResult res) => new Rectangle(res.XMin, res.YMin, res.XMax - res.XMin, res.YMax - res.YMin);

		public static float IntersectionOverUnion(this OpenVinoVehicleDetectionResult box1, OpenVinoVehicleDetectionResult box2)
		{
			var xInter = Math.Min(box1.XMax, box2.XMax) - Math.Max(box1.XMin, box2.XMin); 
			var yInter = Math.Min(box1.YMax, box2.YMax) - Math.Max(box1.YMin, box2.YMin);

			float overlap;
			// Boxes that only touch give zero overlap. Example: (0,0)-(10,10) and (5,0)-(15,10)
			// overlap by 50 within a union of 150, so IoU is about 0.33.
			if (xInter < 0 || yInter < 0)
				overlap = 0.0F;
			else
				overlap = xInter * yInter;

			double area1 = (box1.YMax - box1.YMin) * (box1.XMax - box1.XMin);
			double area2 = (box2.YMax - box2.YMin) * (box2.XMax - box2.XMin);
			var union = area1 + area2 - overlap;

			return overlap / (float)union;
		}

		public static IReadOnlyList<OpenVinoVehicleDetectionResult> NonMaxSuppression(this IReadOnlyList<OpenVinoVehicleDetectionResult> inputs, float iouThresh = 0.3f, float confidenceThresh = 0.5f)
		{
			// In ascending order every later index is at least as confident, so when the box at i
			// overlaps a later box, the box at i is the one removed.
			var orderedResult = inputs.OrderBy(x => x.Confidence).ToList();

			for (int i = 0; i < orderedResult.Count; i++)
			{
				bool removed = false;
				for (int j = i + 1; j < orderedResult.Count; j++)
				{
					var iou = IntersectionOverUnion(orderedResult[i], orderedResult[j]);

					if (iou >= iouThresh)
					{
						orderedResult.RemoveAt(i);
						removed = true;
						break;
					}
				}

				if (removed)
				{
					// Steps back so the box that moved into index i is checked too; the result
					// stays in ascending confidence order.
					i--;
				}
				else if (orderedResult[i].Confidence < confidenceThresh)
				{
					orderedResult.RemoveAt(i);
					i--;
				}
			}
			return orderedResult;
		}
	}
}
