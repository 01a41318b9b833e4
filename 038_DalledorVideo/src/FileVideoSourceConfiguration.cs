using System;

using Dalledor.Storage;

namespace Dalledor.Video
{
    /// <summary>
    /// Предоставляет возможность сохранения и загрузки конфигурационных данных видеоисточника.
    /// </summary>
    public class FileVideoSourceConfiguration : VideoSourceConfiguration<FileVideoSource>
    {
        /// <summary>
        /// Values used on load when a parameter is absent from storage. A FrameDelay of 40 ms
        /// matches 25 frames per second (1000 / 40).
        /// </summary>
        public static class Defaults
        {
            #region Common Parameters

            public const String FullName = "";

            #endregion

            #region AVI Parameters

            /// <summary>
            /// Значение, определяющее, записана ли в AVI-видеопоток (формат Y8) палитра.
            /// </summary>
            public const Boolean PalettePresent = true;

            #endregion

            #region Processing Parameters

            /// <summary>
            /// Значение, определяющее поля чересстрочного видео, отображаемые на экране.
            /// </summary>
            /// <remarks>
            /// Используется при чтении видеофайлов для определения формата хранения изображения.
            /// </remarks>
            public const FrameField DisplayedField = FrameField.Odd | FrameField.Even;

            /// <summary>
            /// Значение, указывающее, нужно ли сохранять пропорции изображения или его необходимо растянуть по заданным размерам.
            /// </summary>
            public const Boolean KeepAspectRatio = true;

            /// <summary>
            /// Значение, определяющее направление воспроизведения файла.
            /// </summary>
            public const Boolean ForwardDirection = true;

            /// <summary>
            /// Значение, определяющее, нужно ли поворачивать изображения перед выдачей.
            /// </summary>
            public const Boolean IsRotate = true;

            /// <summary>
            /// Задержка между кадрами (в миллисекундах).
            /// </summary>
            public const Int32 FrameDelay = 40;

            #endregion
        }

        #region .ctor

        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// </summary>
        public FileVideoSourceConfiguration()
            : base(false)
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        protected override void SaveVideoSourceConfigurationCore(FileVideoSource videoSource, IObjectStorageWriter writer)
        {
            // FullName is stored under the extra "Value" key. Load must use the same keys and
            // names as save, or the defaults are returned instead.
            writer.WriteParameter<String>("FullName", "Value", videoSource.FullName);
            writer.WriteParameter<Boolean>("PalettePresent", videoSource.PalettePresent);
            writer.WriteParameter<FrameField>("DisplayedField", videoSource.DisplayedField);
            writer.WriteParameter<Boolean>("KeepAspectRatio", videoSource.KeepAspectRatio);
            writer.WriteParameter<Boolean>("ForwardDirection", videoSource.ForwardDirection);
            writer.WriteParameter<Boolean>("IsRotate", videoSource.IsRotate);
            writer.WriteParameter<Int32>("FrameDelay", videoSource.FrameDelay);
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        protected override void LoadVideoSourceConfigurationCore(FileVideoSource videoSource, IObjectStorageReader reader)
        {
            // Each parameter falls back to its default when it is missing, so storage saved
            // without some keys still loads.
            videoSource.FullName = reader.TryReadParameter<String>("FullName", "Value", Defaults.FullName);
            videoSource.PalettePresent = reader.TryReadParameter<Boolean>("PalettePresent", Defaults.PalettePresent);
            videoSource.DisplayedField = reader.TryReadParameter<FrameField>("DisplayedField", Defaults.DisplayedField);
            videoSource.KeepAspectRatio = reader.TryReadParameter<Boolean>("KeepAspectRatio", Defaults.KeepAspectRatio);
            videoSource.ForwardDirection = reader.TryReadParameter<Boolean>("ForwardDirection", Defaults.ForwardDirection);
            videoSource.IsRotate = reader.TryReadParameter<Boolean>("IsRotate", Defaults.IsRotate);
            videoSource.FrameDelay = reader.TryReadParameter<Int32>("FrameDelay", Defaults.FrameDelay);
        }
        #endregion
    }
}
