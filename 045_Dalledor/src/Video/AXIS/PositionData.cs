namespace Dalledor.Video.AXIS
{
    /// <summary>
    /// позиция.
    /// </summary>
    public class PositionData
    {
        /// <summary>
        /// Автофокус.
        /// </summary>
        public bool Autofocus { get; }

        /// <summary>
        /// Зум.
        /// </summary>
        public int Zoom { get; }

        /// <summary>
        /// Фокус.
        /// </summary>
        public int Focus { get; }

        /// <summary>
        /// Минимальный охват камеры по горизонтали в градусах.
        /// </summary>
        public int MinPan { get; }

        /// <summary>
        /// Максимальный охват камеры по горизонтали в градусах.
        /// </summary>
        public int MaxPan { get; }

        /// <summary>
        /// Минимальный охват камеры по вертикали в градусах.
        /// </summary>
        public int MinTilt { get; }

        /// <summary>
        /// Максимальный охват камеры по вертикали в градусах.
        /// </summary>
        public int MaxTilt { get; }

        /// <summary>
        /// Минимальное значение оптического зума камеры.
        /// </summary>
        public int MinZoom { get; }

        /// <summary>
        /// Максимальное значение оптического зума камеры.
        /// </summary>
        public int MaxZoom { get; }

        /// <summary>
        /// Минимальное значение диафрагмы.
        /// </summary>
        public int MinIris { get; }

        /// <summary>
        /// Максимальное значение диафрагмы.
        /// </summary>
        public int MaxIris { get; }

        /// <summary>
        /// Минимальный фокус.
        /// </summary>
        public int MinFocus { get; }

        /// <summary>
        /// Максимальный фокус.
        /// </summary>
        public int MaxFocus { get; }

        /// <summary>
        /// Минимальный угол визуализации видеоданных.
        /// </summary>
        public int MinFieldAngle { get; }

        /// <summary>
        /// Максимальный угол визуализации видеоданных.
        /// </summary>
        public int MaxFieldAngle { get; }

        /// <summary>
        /// Значение минимальной яркости инфракрасных светодиодов.
        /// </summary>
        public int MinBrightness { get; }

        /// <summary>
        /// Значение максимальной яркости инфракрасных светодиодов.
        /// </summary>
        public int MaxBrightness { get; }

        /// <summary>
        /// <see cref="PositionData"/>
        /// </summary>
        /// <param name="autofocus">Автофокус.</param>
        /// <param name="zoom">Зум.</param>
        /// <param name="focus">Фокус.</param>
        /// <param name="minPan">Минимальный охват камеры по горизонтали в градусах.</param>
        /// <param name="maxPan">Максимальный охват камеры по горизонтали в градусах.</param>
        /// <param name="minTilt">Минимальный охват камеры по вертикали в градусах.</param>
        /// <param name="maxTilt">Максимальный охват камеры по вертикали в градусах.</param>
        /// <param name="minZoom">Минимальное значение оптического зума камеры.</param>
        /// <param name="maxZoom">Максимальное значение оптического зума камеры.</param>
        /// <param name="minIris">Минимальное значение диафрагмы.</param>
        /// <param name="maxIris">Максимальное значение диафрагмы.</param>
        /// <param name="minFocus">Минимальный фокус.</param>
        /// <param name="maxFocus">Максимальный фокус.</param>
        /// <param name="minFieldAngle">Минимальный угол визуализации видеоданных.</param>
        /// <param name="maxFieldAngle">Максимальный угол визуализации видеоданных.</param>
        /// <param name="minBrightness">Значение минимальной яркости инфракрасных светодиодов.</param>
        /// <param name="maxBrightness">Значение максимальной яркости инфракрасных светодиодов.</param>
        public PositionData(bool autofocus, int zoom, int focus, int minPan, int maxPan, int minTilt, int maxTilt, int minZoom, int maxZoom, int minIris, int maxIris, int minFocus, int maxFocus, int minFieldAngle, int maxFieldAngle, int minBrightness, int maxBrightness)
        {
            Autofocus = autofocus;
            Zoom = zoom;
            Focus = focus;
            MinPan = minPan;
            MaxPan = maxPan;
            MinTilt = minTilt;
            MaxTilt = maxTilt;
            MinZoom = minZoom;
            MaxZoom = maxZoom;
            MinIris = minIris;
            MaxIris = maxIris;
            MinFocus = minFocus;
            MaxFocus = maxFocus;
            MinFieldAngle = minFieldAngle;
            MaxFieldAngle = maxFieldAngle;
            MinBrightness = minBrightness;
            MaxBrightness = maxBrightness;
        }
    }
}
