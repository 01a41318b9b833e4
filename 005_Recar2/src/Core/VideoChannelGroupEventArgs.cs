using System;
using Dalledor;

namespace Recar2.Core
{
    /// <summary>
    /// Предоставляет данные для события, относящегося к группе видеоканалов.
    /// </summary>
    public class VideoChannelGroupEventArgs : EventArgs
    {
        #region Operations

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="VideoChannelGroupEventArgs"/>.
        /// </summary>
        /// <param name="videoChannelGroup">
        /// Группа видеоканалов, к которой относятся данные.
        /// </param>
        public VideoChannelGroupEventArgs([NotNull] VideoChannelGroup videoChannelGroup)
        {
            // The value is stored without a null check. The collection passes the group it has
            // just created or removed.
            VideoChannelGroup = videoChannelGroup;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Получает группу видеоканалов, к которой относятся данные.
        /// </summary>
        [NotNull]
        public VideoChannelGroup VideoChannelGroup { get; }

        #endregion
    }
}
