namespace Recar2.Algorithms;

using System.Linq;
using Dalledor.Primitives;

/// <summary>
/// Класс для объединения Region, информация о которых хранится в структуре <see cref="Rectangle" />.
/// </summary>
public static class MergeZones
{
	/// <summary>
	/// Многократно объединение пересекающихся зон.
	/// </summary>
	/// <param name="zones">Исходное множество зон для обработки.</param>
	/// <param name="thIntersect">Пороговое значение для объединения зон.</param>
	/// <param name="numIteration">Количесво итераций.</param>
	/// <returns>Объединенные зоны.</returns>
	public static Rectangle[] MultipleMergeIntersectZones(Rectangle[] zones, double thIntersect, int numIteration)
	{
		// Stops early when a pass merges nothing; otherwise runs at most numIteration passes, and
		// zero passes return the input array unchanged.
		var previewMerged = zones;
		var merged = zones;

		for (var i = 0; i < numIteration; i++)
		{
			merged = OnlyMergeIntersectZones(previewMerged, thIntersect).ToArray();

			if (merged.Length == previewMerged.Length)
			{
				break;
			}

			previewMerged = merged;
		}

		return merged;
	}

	/// <summary>
	/// Объединение пересекающихся зон.
	/// </summary>
	/// <param name="zones">Исходное множество зон для обработки.</param>
	/// <param name="thIntersect">Пороговое значение для объединения зон.</param>
	/// <returns>Объединенные зоны.</returns>
	public static IReadOnlyCollection<Rectangle> OnlyMergeIntersectZones(Rectangle[] zones, double thIntersect)
	{
		// Greedy single pass: each zone merges with at most one later zone, the first that
		// qualifies, so merged results are not merged again until the next pass.
		var output = new List<Rectangle>(zones.Length);
		if (zones.Length == 0)
		{
			return output;
		}

		var remove = new bool[zones.Length];

		// The last zone is never taken as zone1; it is added after the loop unless an earlier zone
		// absorbed it.
		for (var i = 0; i < (zones.Length - 1); i++)
		{
			if (!remove[i])
			{
				var zone1 = zones[i];
				var found = false;

				for (var j = i + 1; j < zones.Length; j++)
				{
					if (remove[j])
					{
						continue;
					}

					var zone2 = zones[j];

					found = MergeTwoIntersectZones(zone1, zone2, thIntersect, out var mergedZone);
					if (found)
					{
						output.Add(mergedZone);
						remove[i] = true;
						remove[j] = true;
						break;
					}
				}

				if (!found)
				{
					output.Add(zone1);
				}
			}
		}

		if (!remove[zones.Length - 1])
		{
			output.Add(zones[zones.Length - 1]);
		}

		return output;
	}

	/// <summary>
	/// Объединение пересекающихся зон.
	/// </summary>
	/// <param name="zone1">Первая зона.</param>
	/// <param name="zone2">Вторая зона.</param>
	/// <param name="thIntersect">Пороговое значение для объединения зон.</param>
	/// <param name="mergedZone">Объединенная зона.</param>
	/// <returns>Результат объединения зон.</returns>
	public static bool MergeTwoIntersectZones(Rectangle zone1, Rectangle zone2, double thIntersect, out Rectangle mergedZone)
	{
		// Merges when the overlap covers more than thIntersect of either zone. Example: 10x10 and
		// 2x2 inside it gives ratios 0.04 and 1.0, so any threshold below 1 merges them into the
		// 10x10 box.
		mergedZone = default;

		var restuls = false;

		var minX = Math.Max(zone1.X, zone2.X);
		var maxX = Math.Min(zone1.Right, zone2.Right);
		var minY = Math.Max(zone1.Y, zone2.Y);
		var maxY = Math.Min(zone1.Bottom, zone2.Bottom);
		// Touching edges give zero overlap and are not merged.
		if ((maxX > minX) && (maxY > minY))
		{
			var intersectWidth = maxX - minX;
			var intersectHeight = maxY - minY;
			var intersectArea = intersectWidth * intersectHeight;
			var area1 = zone1.Width * zone1.Height;
			var area2 = zone2.Width * zone2.Height;

			// A zero-area zone with positive overlap is impossible, since overlap needs both
			// widths and heights above zero.
			var th1 = (double)intersectArea / area1;
			var th2 = (double)intersectArea / area2;

			if (Math.Max(th1, th2) > thIntersect)
			{
				var l = Math.Min(zone1.X, zone2.X);
				var r = Math.Max(zone1.Right, zone2.Right);
				var t = Math.Min(zone1.Y, zone2.Y);
				var b = Math.Max(zone1.Bottom, zone2.Bottom);
				var width = r - l;
				var height = b - t;
				mergedZone = new Rectangle(l, t, width, height);
				restuls = true;
			}
		}

		return restuls;
	}

	/// <summary>
	/// Многократное объединение вертикальных зон.
	/// </summary>
	/// <param name="zones">Исходное множество зон для обработки.</param>
	/// <param name="maxDistanceY">Максимальное расстояние между зонами по вертикали.</param>
	/// <param name="thIntersectX">Пороговое значение для объединения зон по горизонтали.</param>
	/// <param name="numIteration">Количество итераций.</param>
	/// <returns>Объединенные зоны.</returns>
	public static IReadOnlyCollection<Rectangle> MultipleMergeVerticalZones(Rectangle[] zones,
		double maxDistanceY,
		double thIntersectX,
		int numIteration)
	{
		// Same early stop as the intersect merge: it ends when a pass leaves the zone count
		// unchanged.
		var previewMerged = zones;
		var merged = zones;
		for (var i = 0; i < numIteration; i++)
		{
			merged = OnlyMergeVerticalZones(previewMerged, maxDistanceY, thIntersectX).ToArray();

			if (merged.Length == previewMerged.Length)
			{
				break;
			}

			previewMerged = merged;
		}

		return merged;
	}

	/// <summary>
	/// Объединение вертикальных зон.
	/// </summary>
	/// <param name="zones">Исходное множество зон для обработки.</param>
	/// <param name="maxDistanceY">Максимальное расстояние между зонами по вертикали.</param>
	/// <param name="thIntersectX">Пороговое значение для объединения зон по горизонтали.</param>
	/// <returns>Объединенные зоны.</returns>
	public static IReadOnlyCollection<Rectangle> OnlyMergeVerticalZones(Rectangle[] zones, double maxDistanceY, double thIntersectX)
	{
		// Greedy single pass, like the intersect merge, using the vertical criterion.
		var output = new List<Rectangle>(zones.Length);
		if (zones.Length == 0)
		{
			return output;
		}

		var remove = new bool[zones.Length];

		for (var i = 0; i < zones.Length - 1; i++)
		{
			if (!remove[i])
			{
				var zone1 = zones[i];
				var found = false;

				for (var j = i + 1; j < zones.Length; j++)
				{
					if (remove[j])
					{
						continue;
					}

					var zone2 = zones[j];

					found = MergeTwoVerticalZones(zone1, zone2, maxDistanceY, thIntersectX, out var mergedZone);
					if (found)
					{
						output.Add(mergedZone);
						remove[i] = true;
						remove[j] = true;
						break;
					}
				}

				if (!found)
				{
					output.Add(zone1);
				}
			}
		}

		if (!remove[zones.Length - 1])
		{
			output.Add(zones[zones.Length - 1]);
		}

		return output;
	}

	/// <summary>
	/// Объединение вертикальных зон.
	/// </summary>
	/// <param name="zone1">Первая зона.</param>
	/// <param name="zone2">Вторая зона.</param>
	/// <param name="maxDistanceY">Максимальное расстояние между зонами по вертикали.</param>
	/// <param name="thIntersectX">Пороговое значение для объединения зон по горизонтали.</param>
	/// <param name="mergedZone">Объединенная зона.</param>
	/// <returns>Результат объединения зон.</returns>
	public static bool MergeTwoVerticalZones(Rectangle zone1, Rectangle zone2, double maxDistanceY, double thIntersectX, out Rectangle mergedZone)
	{
		// Merges zones whose vertical centres are at most maxDistanceY apart and whose mean
		// horizontal overlap ratio reaches thIntersectX. Example: widths 100 and 50 sharing 50
		// give (0.5 + 1.0) / 2 = 0.75.
		mergedZone = default;

		var restuls = false;

		var centralY = ((double)zone1.Y + zone1.Bottom) / 2;
		var centralY2 = ((double)zone2.Y + zone2.Bottom) / 2;

		var distY = Math.Abs(centralY2 - centralY);
		if (distY <= maxDistanceY)
		{
			var minX = Math.Max(zone1.X, zone2.X);
			var maxX = Math.Min(zone1.Right, zone2.Right);

			// Zones with no horizontal overlap never merge, however close their centres are.
			if (maxX > minX)
			{
				var intersectW = maxX - minX;
				var th1 = (double)intersectW / zone1.Width;
				var th2 = (double)intersectW / zone2.Width;

				var averageTh = (th1 + th2) / 2;
				if (averageTh >= thIntersectX)
				{
					var l = Math.Min(zone1.X, zone2.X);
					var r = Math.Max(zone1.Right, zone2.Right);
					var t = Math.Min(zone1.Y, zone2.Y);
					var b = Math.Max(zone1.Bottom, zone2.Bottom);
					var width = r - l;
					var height = b - t;
					mergedZone = new Rectangle(l, t, width, height);
					restuls = true;
				}
			}
		}

		return restuls;
	}
}
