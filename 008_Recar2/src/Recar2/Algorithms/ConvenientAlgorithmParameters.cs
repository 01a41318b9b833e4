/*
 * Holds the settings of the convenient algorithm: the matrix count, whether all matrixes are
 * processed, a region of interest, and pixel and real plate sizes. The constructor validates the
 * settings. A nested serializer stores every setting except ConvenientPlateSize through object
 * storage. When a setting is missing on load, the serializer falls back to the value in Defaults.
 * Extension methods write a region as a list of Point children and a plate size or Size as child
 * attributes. They read a region back from those Point children.
 */
using Dalledor.AppServices;
using Dalledor.AutoDataCap;
using Dalledor.IPL.Primitives;
using Dalledor.Primitives;
using Dalledor.Storage;
using Dalledor.Verify;
using Recar2.RecogStencil;

namespace Recar2.Algorithms
{
    public sealed partial class ConvenientAlgorithmParameters
    {
        public static IParametersSerializer<ConvenientAlgorithmParameters> Serializer { get; } = new SerializerImpl();
        /// <summary>
        /// The default region lists eight points tracing a square border: the four corners at 0.05
        /// and 0.95, with a midpoint on each side between them.
        /// </summary>
        public static ConvenientAlgorithmParameters Defaults { get; } = new ConvenientAlgorithmParameters(0, false,
                new AreaF(new[] {
                    new PointF(0.05f, 0.05f),
                    new PointF(0.50f, 0.05f),
                    new PointF(0.95f, 0.05f),
                    new PointF(0.95f, 0.50f),
                    new PointF(0.95f, 0.95f),
                    new PointF(0.50f, 0.95f),
                    new PointF(0.05f, 0.95f),
                    new PointF(0.05f, 0.50f)}),
                new Size(80, 20), 
                new PlateSize(PlateSizeMode.Relative, new RectangleD(0, 0, 0.070f, 0.031f)),
                new PlateSize(PlateSizeMode.Relative, new RectangleD(0, 0, 0.170f, 0.075f)));
        public int MatrixesCount { get; }
        public bool IsProcessAllMatrixes { get; }
        public AreaF Roi { get; }
        public Size ConvenientPlateSize { get; }
        public PlateSize RealPlateSize1 { get; }
        public PlateSize RealPlateSize2 { get; }

        /// <summary>
        /// matrixesCount must be zero or more, and both real plate sizes go through VerifyPlateSize
        /// before any property is set. The region and the pixel plate size are stored without
        /// checks.
        /// </summary>
        public ConvenientAlgorithmParameters(
            int matrixesCount, bool isProcessAllMatrixes, AreaF roi, Size convenientPlateSize, PlateSize realPlateSize1, PlateSize realPlateSize2)
        {
            Argument.IsNotNegative(matrixesCount, "matrixesCount");
            VerifyPlateSize(realPlateSize1, "realPlateSize1");
            VerifyPlateSize(realPlateSize2, "realPlateSize2");
            MatrixesCount = matrixesCount;
            IsProcessAllMatrixes = isProcessAllMatrixes;
            Roi = roi;
            ConvenientPlateSize = convenientPlateSize;
            RealPlateSize1 = realPlateSize1;
            RealPlateSize2 = realPlateSize2;
        }

        public static class Default
        {
            public static readonly Size PlateSize1InPixels = new Size(80, 20);
            public static readonly Size PlateSize2InPixels = new Size(80, 20);
        }

        /// <summary>
        /// Minimum.PlateSize is the floor that both resize algorithms pass to
        /// Utility.GetPlateSizeInPixels. The standard algorithm also uses it as the minimum plate
        /// size when it steps down through zones.
        /// </summary>
        public static class Minimum
        {
            public static readonly int MatrixesCount = 0;
            public static readonly Size Roi = new Size(60, 40);
            public static readonly Size PlateSize = new Size(40, 12);
        }

        /// <summary>
        /// Maximum.MatrixCount caps the number of stepping iterations in the standard resize
        /// algorithm when it picks scales adaptively.
        /// </summary>
        public static class Maximum
        {
            public static readonly int MatrixCount = 10;
        }

        private sealed class SerializerImpl : IParametersSerializer<ConvenientAlgorithmParameters>
        {
            public ConvenientAlgorithmParameters Load(IObjectStorageReader reader)
            {
                Argument.IsNotNull(reader, "reader");
                // Each stored value falls back to the matching default when absent.
                // ConvenientPlateSize is always taken from Defaults because Save never writes it.
                return new ConvenientAlgorithmParameters(
                    reader.TryReadParameter("MatrixesCount", Defaults.MatrixesCount),
                    reader.TryReadParameter("IsProcessAllMatrixes", Defaults.IsProcessAllMatrixes),
                    reader.TryReadCustomParameter("Roi", Defaults.Roi),
                    Defaults.ConvenientPlateSize,
                    reader.TryReadCustomParameter("RealPlateSize1", Defaults.RealPlateSize1),
                    reader.TryReadCustomParameter("RealPlateSize2", Defaults.RealPlateSize2));
            }

            /// <summary>
            /// The names written here must match those read in Load, or the saved values come back
            /// as defaults.
            /// </summary>
            public void Save(ConvenientAlgorithmParameters parameters, IObjectStorageWriter writer)
            {
                Argument.IsNotNull(parameters, "parameters");
                Argument.IsNotNull(writer, "writer");
                writer.WriteParameter("MatrixesCount", parameters.MatrixesCount);
                writer.WriteParameter("IsProcessAllMatrixes", parameters.IsProcessAllMatrixes);
                writer.WriteCustomParameter("Roi", parameters.Roi);
                writer.WriteCustomParameter("RealPlateSize1", parameters.RealPlateSize1);
                writer.WriteCustomParameter("RealPlateSize2", parameters.RealPlateSize2);
            }
        }
    }

    static class ConvenientAlgorithmParametersExtensions
    {
        /// <summary>
        /// A missing child storage returns def unchanged. Otherwise every child becomes a point
        /// whatever its name, and an absent X or Y attribute reads as 0. A child with no points
        /// yields an empty area rather than the default.
        /// </summary>
        public static AreaF TryReadCustomParameter(this IObjectStorageReader reader, string name, AreaF def)
        {
            var selectionReader = reader.TryGetChildStorage(name);
            if (selectionReader != null)
            {
                var points = new System.Collections.Generic.List<PointF>();
                foreach (var pointReader in selectionReader.GetChildStorages())
                {
                    var x = pointReader.TryReadAttribute<float>("X", 0);
                    var y = pointReader.TryReadAttribute<float>("Y", 0);
                    points.Add(new PointF(x, y));
                }
                return new AreaF(points.ToArray());
            }
            return def;
        }

        /// <summary>
        /// Each point is written as a "Point" child carrying X and Y attributes. Each child writer
        /// is closed before the next one opens, and the region writer is closed last.
        /// </summary>
        public static void WriteCustomParameter(this IObjectStorageWriter writer, string name, AreaF area)
        {
            var selectionWriter = writer.BeginChildObject(name);
            foreach (var point in area.Points)
            {
                var pointWriter = selectionWriter.BeginChildObject("Point");
                pointWriter.WriteAttribute("X", point.X);
                pointWriter.WriteAttribute("Y", point.Y);
                selectionWriter.EndChildObject(pointWriter);
            }
            writer.EndChildObject(selectionWriter);
        }

        /// <summary>
        /// Stores the mode together with the four rectangle fields as attributes of one child named
        /// after the parameter.
        /// </summary>
        public static void WriteCustomParameter(this IObjectStorageWriter writer, string name, PlateSize size)
        {
            var sizeWriter = writer.BeginChildObject(name);
            sizeWriter.WriteAttribute("Mode", size.Mode);
            sizeWriter.WriteAttribute("X", size.Position.X);
            sizeWriter.WriteAttribute("Y", size.Position.Y);
            sizeWriter.WriteAttribute("Width", size.Position.Width);
            sizeWriter.WriteAttribute("Height", size.Position.Height);
            writer.EndChildObject(sizeWriter);
        }

        /// <summary>
        /// Only Width and Height are written, as attributes of a child with the given name.
        /// </summary>
        public static void WriteCustomParameter(this IObjectStorageWriter writer, string name, Size size)
        {
            var sizeWriter = writer.BeginChildObject(name);
            sizeWriter.WriteAttribute("Width", size.Width);
            sizeWriter.WriteAttribute("Height", size.Height);
            writer.EndChildObject(sizeWriter);
        }
    }
}
