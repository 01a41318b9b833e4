using System;

namespace Dalledor.Imaging.FFmpeg
{
    /// <summary>
    /// Флаги преобразования кадра видеопотока в изображение.
    /// </summary>
    [Flags]
    public enum VideoFrameToImageDataFlags
    {
        /// <summary>
        /// Нет флагов преобразования.
        /// </summary>
        None,

        /// <summary>
        /// Разрешается преобразование формата.
        /// </summary>
        AllowFormatConversion = 1 << 0,

        /// <summary>
        /// Если преобразование не требуется, не производить копирование данных.
        /// </summary>
        AllowNoCopy = 1 << 1,

        /// <summary>
        /// Флаги преобразования кадра видеопотока в изображение по умолчанию.
        /// </summary>
        Default = AllowFormatConversion
    }
}
