/*
 * Extension methods save an AreaF polygon and a PlateSize as named child objects in object storage
 * and read them back, and also save a Size. Each writer opens a child, fills in its attributes and
 * closes the child on the same parent. The matching reader finds that child by name and rebuilds
 * the value, falling back to a default when the child is absent.
 */
using Dalledor;
using Dalledor.Primitives;
using Dalledor.Storage;
using Dalledor.Verify;
using AreaF = Dalledor.IPL.Primitives.AreaF;
using System.Collections.Generic;

namespace Recar2.Algorithms
{
	internal static class ConvenientAlgorithmParametersExtensions
	{
		public static AreaF TryReadCustomParameter(this IObjectStorageReader reader, string name, AreaF def)
		{
			// A missing child returns def unchanged, while a child with no point children gives an
			// area built from an empty array.
			var areaStorageReader = reader.TryGetChildStorage(name);
			if (areaStorageReader != null)
			{
				var points = new List<PointF>();
				// Points are rebuilt in storage order, and every child counts as a point whatever
				// its name, so the "Point" name written below is not checked.
				foreach (var pointStorageReader in areaStorageReader.GetChildStorages())
				{
					// A point missing X or Y gets 0 for that coordinate; for example, a point with
					// only X=5 becomes (5, 0).
					var x = pointStorageReader.TryReadAttribute("X", 0.0f);
					var y = pointStorageReader.TryReadAttribute("Y", 0.0f);
					points.Add(new PointF(x, y));
				}
				return new AreaF(points.ToArray());
			}

			return def;
		}

		public static void WriteCustomParameter(this IObjectStorageWriter writer, string name, AreaF area)
		{
			var areaStorageWriter = writer.BeginChildObject(name);
			foreach (PointF p in area.Points)
			{
				var pStorageWriter = areaStorageWriter.BeginChildObject("Point");
				pStorageWriter.WriteAttribute("X", p.X);
				pStorageWriter.WriteAttribute("Y", p.Y);
				// Each point child is closed on the area writer before the next one is begun.
				areaStorageWriter.EndChildObject(pStorageWriter);
			}
			writer.EndChildObject(areaStorageWriter);
		}

		/// <summary>
		/// Reads a plate size saved by WriteCustomParameter; a missing child falls back to def, and
		/// a missing attribute to def's value.
		/// </summary>
		public static PlateSize TryReadCustomParameter(this IObjectStorageReader reader, string name, PlateSize def)
		{
			var sizeStorageReader = reader.TryGetChildStorage(name);
			if (sizeStorageReader == null)
				return def;

			return new PlateSize(
				sizeStorageReader.TryReadAttribute("Mode", def.Mode),
				new RectangleD(
					sizeStorageReader.TryReadAttribute("X", def.Position.X),
					sizeStorageReader.TryReadAttribute("Y", def.Position.Y),
					sizeStorageReader.TryReadAttribute("Width", def.Position.Width),
					sizeStorageReader.TryReadAttribute("Height", def.Position.Height)));
		}

		/// <summary>
		/// These attribute names must match the ones the PlateSize reader above looks up, or the
		/// values fall back to def.
		/// </summary>
		public static void WriteCustomParameter(this IObjectStorageWriter writer, string name, PlateSize size) {
			var sizeStorageWriter = writer.BeginChildObject(name);
			sizeStorageWriter.WriteAttribute("Mode", size.Mode);
			sizeStorageWriter.WriteAttribute("X", size.Position.X);
			sizeStorageWriter.WriteAttribute("Y", size.Position.Y);
			sizeStorageWriter.WriteAttribute("Width", size.Position.Width);
			sizeStorageWriter.WriteAttribute("Height", size.Position.Height);
			writer.EndChildObject(sizeStorageWriter);

		}
		public static void WriteCustomParameter(this IObjectStorageWriter writer, string name, Size size)
		{
			var sizeStorageWriter = writer.BeginChildObject(name);
			sizeStorageWriter.WriteAttribute("Width", size.Width);
			sizeStorageWriter.WriteAttribute("Height", size.Height);
			writer.EndChildObject(sizeStorageWriter);
		}
	}
}
