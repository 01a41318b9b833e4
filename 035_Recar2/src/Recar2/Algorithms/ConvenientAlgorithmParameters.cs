using Dalledor;
using Dalledor.AppServices;
using Dalledor.IPL.Primitives;
using Dalledor.Primitives;
using Dalledor.Storage;

namespace Recar2.Algorithms
{
    public sealed partial class ConvenientAlgorithmParameters
    {
        public static class Default
        {
            public static readonly Size PlateSize1InPixels = new Size(80, 20);
            public static readonly Size PlateSize2InPixels = new Size(80, 20);
        }

        public static class Minimum
        {
            /// <summary>
            /// These limits are not applied by the constructor; only a non-negative MatrixesCount
            /// and the plate sizes are checked there.
            /// </summary>
            public static readonly int MatrixesCount = 0;
            public static readonly Size Roi = new Size(60, 40);
            public static readonly Size PlateSize = new Size(40, 12);
        }

        public static class Maximum
        {
            public static readonly int MatrixCount = 10;
        }
        
        public int MatrixesCount { get; }

        public bool IsProcessAllMatrixes { get; }

        public AreaF Roi { get; }

        public Size ConvenientPlateSize { get; }

        public PlateSize RealPlateSize1 { get; }

        public PlateSize RealPlateSize2 { get; }

        public bool UseNativeResolution { get; }

        [NotNull] public static IParametersSerializer<ConvenientAlgorithmParameters> Serializer { get; } = new SerializerImpl();

        [NotNull] public static ConvenientAlgorithmParameters Defaults { get; } = new ConvenientAlgorithmParameters(

             // Количество матриц, которые будут обработаны до первого положительного результата, если включена опция "Обрабатывать больше 1 матрицы"
             // По умолчанию 0, т.е. положительный результат после первой матрицы не вернется, будет обработано max кол-во матриц
             matrixesCount: 0,

             // "Обрабатывать больше 1 матрицы"
             // Разрешить обработку по кол-ву матриц, равному этому параметру
             isProcessAllMatrixes: false,

             // "Область с номером"
             // Размер в пикселях в оригинальном разрешении, не зависит от этого параметра.
             // Соотношение сторон игнорируется
             new AreaF(
                 new PointF(0.05f, 0.05f),
                 new PointF(0.5f, 0.05f),
                 new PointF(0.95f, 0.05f),
                 new PointF(0.95f, 0.5f),
                 new PointF(0.95f, 0.95f),
                 new PointF(0.5f, 0.95f),
                 new PointF(0.05f, 0.95f),
                 new PointF(0.05f, 0.5f)),

             // "Размер преобразованных изображений" - Установка глобального размера картинки, на которую распрямляется блок с номером
             // В итоге все блоки с номером будут распрямляться в картинку фиксированного размера (1,25 аспект)
             // Опция эксперта, меняет качество распрямлений и качество распознаваний. По умолчанию выбрано как оптимальное
             convenientPlateSize: new Size(80, 20),

             // "Размер блока с номером 1"
             // Эти размеры предназначены для ручной подстройки, чтобы и зеленые и сиреневые пересчитались одновременно в абсолютные с помощью СР
             // Желтый - фиксировано 1,25
             // Зеленый или синий - 520x110 мм, но если разрешать ручной ввод, то только 7%x3,1%
             // Если доступно только 520, то надо менять значение на экране по 110 мм
             realPlateSize1: new PlateSize(PlateSizeMode.Relative, new RectangleD(0, 0, 0.07f, 0.031f)),
                 
             // "Размер блока с номером 2"
             // Сиреневый - 520мм x 300мм. Если разрешать ручной ввод - только 17%x7,5%
             // Если доступно только 520, то 300мм должно быть автоматически рассчитано через соотношение вычисленного с (красная)
             realPlateSize2: new PlateSize(PlateSizeMode.Relative, new RectangleD(0, 0, 0.17f, 0.075f)),

             // Использовать по умолчанию сэмплы из материнского видео для распрямления
             useNativeResolution: false);

        public ConvenientAlgorithmParameters(
            int matrixesCount,
            bool isProcessAllMatrixes,
            AreaF roi,
            Size convenientPlateSize,
            PlateSize realPlateSize1,
            PlateSize realPlateSize2,
            bool useNativeResolution)
        {
            // Zero is allowed, and the defaults note says 0 means no early return and the maximum
            // number of matrices is processed.
            Verify.Argument.IsNotNegative(matrixesCount, nameof(matrixesCount));
            VerifyPlateSize(realPlateSize1, nameof(realPlateSize1));
            VerifyPlateSize(realPlateSize2, nameof(realPlateSize2));

            this.MatrixesCount = matrixesCount;
            this.IsProcessAllMatrixes = isProcessAllMatrixes;
            this.Roi = roi;
            this.ConvenientPlateSize = convenientPlateSize;
            this.RealPlateSize1 = realPlateSize1;
            this.RealPlateSize2 = realPlateSize2;
            this.UseNativeResolution = useNativeResolution;
        }

        private sealed class SerializerImpl : IParametersSerializer<ConvenientAlgorithmParameters>
        {
            public ConvenientAlgorithmParameters Load(IObjectStorageReader reader)
            {
                Verify.Argument.IsNotNull(reader, nameof(reader));

                // Each field falls back to its default on its own, so a partly saved node still
                // loads.
                return new ConvenientAlgorithmParameters(
                    reader.TryReadParameter(nameof(MatrixesCount), Defaults.MatrixesCount),
                    reader.TryReadParameter(nameof(IsProcessAllMatrixes), Defaults.IsProcessAllMatrixes),
                    reader.TryReadCustomParameter(nameof(Roi), Defaults.Roi),
                    Defaults.ConvenientPlateSize, // There is no way to configure it, only edit in app settings
                    reader.TryReadCustomParameter(nameof(RealPlateSize1), Defaults.RealPlateSize1),
                    reader.TryReadCustomParameter(nameof(RealPlateSize2), Defaults.RealPlateSize2),
                    reader.TryReadParameter(nameof(UseNativeResolution), Defaults.UseNativeResolution));
            }

            public void Save(ConvenientAlgorithmParameters parameters, IObjectStorageWriter writer)
            {
                Verify.Argument.IsNotNull(parameters, nameof(parameters));
                Verify.Argument.IsNotNull(writer, nameof(writer));

                writer.WriteParameter(nameof(MatrixesCount), parameters.MatrixesCount);

                writer.WriteParameter(nameof(IsProcessAllMatrixes), parameters.IsProcessAllMatrixes);

                writer.WriteCustomParameter(nameof(Roi), parameters.Roi);

                writer.WriteCustomParameter(nameof(RealPlateSize1), parameters.RealPlateSize1);

                writer.WriteCustomParameter(nameof(RealPlateSize2), parameters.RealPlateSize2);

                writer.WriteParameter(nameof(UseNativeResolution), parameters.UseNativeResolution);
            }
        }

    }
}
