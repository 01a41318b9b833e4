using System;
using Dalledor.Storage;
using Dalledor.Verify;

namespace Dalledor.IPL.Settings
{
    /// <summary>
    /// Конфигурация алгоритма корректирования дисторсии.
    /// </summary>
    [Serializable]
    public sealed class CorrectDistortionAlgConfiguration : VideoProcessAlgConfigurationBase
    {
        #region Поля

        /// <summary>
        /// With [Serializable], serialized data depends on these field names, apart from the
        /// storage keys used in SaveCore and LoadCore.
        /// </summary>
        private bool _isActive;
        private bool _needResize;
        private double _angle;
        private double _k1;
        private double _k2;
        private double _scaleX;
        private double _scaleY;
        private int _offsetX;
        private int _offsetY;
        private double _shearX;
        private double _shearY;
        private int _centerX;
        private int _centerY;
        private int _cutRight;
        private int _cutLeft;
        private int _cutTop;
        private int _cutBottom;
        private int _resizeWidth;
        private int _resizeHeight;

        #endregion

        #region Значения по умолчанию
        
        #region Константы
        /// <summary>
        /// Значения по умолчанию для алгоритма корректирования дисторсии.
        /// </summary>
        public static class Defaults
        {
            #region Константы

            /// <summary>
            /// Флаг, указывающий использовать ли алгоритм корректирования дисторсии.
            /// </summary>
            public const bool IsActive = false;

            /// <summary>
            /// Масштабирование по x.
            /// </summary>
            public const double ScaleX = 1.0;

            /// <summary>
            /// Масштабирование по y.
            /// </summary>
            public const double ScaleY = 1.0;
            
            /// <summary>
            /// Ширина результирующего изображения при приведении к стандартному виду (используется, если NeedResize = true).
            /// </summary>
            public const int ResizeWidth = 384;

            /// <summary>
            /// Высота результирующего изображения при приведении к стандартному виду (используется, если NeedResize = true).
            /// </summary>
            public const int ResizeHeight = 288;

            /// <summary>
            /// Приводить ли полученные изображения к стандартному виду.
            /// </summary>
            public const bool NeedResize = false;

            #endregion
        }
        #endregion        

        #endregion

        #region Свойства

        /// <summary>
        /// Флаг, указывающий использовать ли алгоритм корректирования дисторсии.
        /// </summary>
        /// <value> True, если используется алгоритм корректирования дисторсии; в противном случае, — false. </value>
        public bool IsActive
        {
            get { return _isActive; }
            set { UpdateValue(ref _isActive, value); }
        }

        public double Angle
        {
            get { return _angle; }
            set { UpdateValue(ref _angle, value); }
        }

        public int OffsetX
        {
            get { return _offsetX; }
            set { UpdateValue(ref _offsetX, value); }
        }

        public int OffsetY
        {
            get { return _offsetY; }
            set { UpdateValue(ref _offsetY, value); }
        }

        public double K1
        {
            get { return _k1; }
            set { UpdateValue(ref _k1, value); }
        }

        public double K2
        {
            get { return _k2; }
            set { UpdateValue(ref _k2, value); }
        }

        public double ScaleX
        {
            get { return _scaleX; }
            set { UpdateValue(ref _scaleX, value); }
        }

        public double ScaleY
        {
            get { return _scaleY; }
            set { UpdateValue(ref _scaleY, value); }
        }

        public double ShearX
        {
            get { return _shearX; }
            set { UpdateValue(ref _shearX, value); }
        }

        public double ShearY
        {
            get { return _shearY; }
            set { UpdateValue(ref _shearY, value); }
        }

        public int CenterX
        {
            get { return _centerX; }
            set { UpdateValue(ref _centerX, value); }
        }

        public int CenterY
        {
            get { return _centerY; }
            set { UpdateValue(ref _centerY, value); }
        }

        /// <summary>
        /// Ширина результирующего изображения при приведении к стандартному виду (используется, если NeedResize = true).
        /// </summary>
        public int ResizeWidth
        {
            get { return _resizeWidth; }
            set { UpdateValue(ref _resizeWidth, value); }
        }

        /// <summary>
        /// Высота результирующего изображения при приведении к стандартному виду (используется, если NeedResize = true).
        /// </summary>
        public int ResizeHeight
        {
            get { return _resizeHeight; }
            set { UpdateValue(ref _resizeHeight, value); }
        }

        public int CutLeft
        {
            get { return _cutLeft; }
            set { UpdateValue(ref _cutLeft, value); }
        }

        public int CutRight
        {
            get { return _cutRight; }
            set { UpdateValue(ref _cutRight, value); }
        }

        public int CutTop
        {
            get { return _cutTop; }
            set { UpdateValue(ref _cutTop, value); }
        }

        public int CutBottom
        {
            get { return _cutBottom; }
            set { UpdateValue(ref _cutBottom, value); }
        }

        /// <summary>
        /// Приводить ли полученные изображения к стандартному виду.
        /// </summary>
        /// <value> True, если полученные изображения необходимо приводить к стандартному виду; в противном случае, — false. </value>
        public bool NeedResize
        {
            get { return _needResize; }
            set { UpdateValue(ref _needResize, value); }
        }

        #endregion

        #region Конструкторы

        /// <summary>
        /// Создает новый экземпляр параметров класса <see cref="CorrectDistortionAlgConfiguration"/>.
        /// </summary>
        public CorrectDistortionAlgConfiguration()
        {
            // Before this call every field holds its CLR default of zero or false.
            SetDefaults();
        }

        #endregion

        #region Перегрузки

        /// <summary>
        /// Sets default configuration values.
        /// </summary>
        protected override void SetDefaultsCore()
        {
            // The six values that have constants in Defaults are assigned. Angle, K1, K2,
            // offsets, shears, centres and cuts are reset to zero.
            IsActive = Defaults.IsActive;
            Angle = 0;
            OffsetX = 0;
            OffsetY = 0;
            K1 = 0;
            K2 = 0;
            ShearX = 0;
            ShearY = 0;
            CenterX = 0;
            CenterY = 0;
            CutLeft = 0;
            CutRight = 0;
            CutTop = 0;
            CutBottom = 0;
            ScaleX = Defaults.ScaleX;
            ScaleY = Defaults.ScaleY;
            NeedResize = Defaults.NeedResize;
            ResizeWidth = Defaults.ResizeWidth;
            ResizeHeight = Defaults.ResizeHeight;
        }

        /// <summary>
        /// Сохраняет конфигурацию в указанный объект сохранения.
        /// </summary>
        /// <param name="writer">Объект сохранения.</param>
        protected override void SaveCore(IObjectStorageWriter writer)
        {
            // These key strings are the stored format and must match the ones read in LoadCore.
            // Renaming a property without keeping its key loses that value from existing saves.
            writer.WriteParameter("IsActive", IsActive);
            writer.WriteParameter("Angle", Angle);
            writer.WriteParameter("OffsetX", OffsetX);
            writer.WriteParameter("OffsetY", OffsetY);
            writer.WriteParameter("K1", K1);
            writer.WriteParameter("K2", K2);
            writer.WriteParameter("ScaleX", ScaleX);
            writer.WriteParameter("ScaleY", ScaleY);
            writer.WriteParameter("ShearX", ShearX);
            writer.WriteParameter("ShearY", ShearY);
            writer.WriteParameter("CenterX", CenterX);
            writer.WriteParameter("CenterY", CenterY);
            writer.WriteParameter("ResizeWidth", ResizeWidth);
            writer.WriteParameter("ResizeHeight", ResizeHeight);
            writer.WriteParameter("CutLeft", CutLeft);
            writer.WriteParameter("CutRight", CutRight);
            writer.WriteParameter("CutTop", CutTop);
            writer.WriteParameter("CutBottom", CutBottom);
            writer.WriteParameter("NeedResize", NeedResize);
        }

        /// <summary>
        /// Загружает конфигурацию из указанного объекта сохранения.
        /// </summary>
        /// <param name="reader">Объект сохранения.</param>
        protected override void LoadCore(IObjectStorageReader reader)
        {
            Argument.IsNotNull(reader, "reader");
            // IsActive passes a literal false here rather than Defaults.IsActive. Both are false
            // now, so changing one without the other would make a missing key and a fresh instance
            // disagree.
            IsActive = reader.TryReadParameter("IsActive", false);
            // Keys without a Defaults constant pass the current property value as the second
            // argument, so a reused instance keeps its own value when the key is absent instead of
            // dropping to zero.
            Angle = reader.TryReadParameter("Angle", Angle);
            OffsetX = reader.TryReadParameter("OffsetX", OffsetX);
            OffsetY = reader.TryReadParameter("OffsetY", OffsetY);
            K1 = reader.TryReadParameter("K1", K1);
            K2 = reader.TryReadParameter("K2", K2);
            // Scale, resize size and NeedResize pass their Defaults constant instead, so these
            // reset to the defaults even on an instance that held other values.
            ScaleX = reader.TryReadParameter("ScaleX", Defaults.ScaleX);
            ScaleY = reader.TryReadParameter("ScaleY", Defaults.ScaleY);
            ShearX = reader.TryReadParameter("ShearX", ShearX);
            ShearY = reader.TryReadParameter("ShearY", ShearY);
            CenterX = reader.TryReadParameter("CenterX", CenterX);
            CenterY = reader.TryReadParameter("CenterY", CenterY);
            ResizeWidth = reader.TryReadParameter("ResizeWidth", Defaults.ResizeWidth);
            ResizeHeight = reader.TryReadParameter("ResizeHeight", Defaults.ResizeHeight);
            CutLeft = reader.TryReadParameter("CutLeft", CutLeft);
            CutRight = reader.TryReadParameter("CutRight", CutRight);
            CutTop = reader.TryReadParameter("CutTop", CutTop);
            CutBottom = reader.TryReadParameter("CutBottom", CutBottom);
            NeedResize = reader.TryReadParameter("NeedResize", Defaults.NeedResize);
        }

        #endregion

        #region Методы

        /// <summary>
        /// Создает копию текущего объекта.
        /// </summary>
        /// <returns> Новый экземпляр класса <see cref="CorrectDistortionAlgConfiguration"/> с теми же значениями, что и у текущего объекта. </returns>
        public CorrectDistortionAlgConfiguration Clone()
        {
            // The cast requires CloneCore to return an instance of this sealed type.
            return (CorrectDistortionAlgConfiguration)CloneCore();
        }

        #endregion
    }
}
