/*
 * Carries a selected video source description in an event, optionally with an image source already
 * created for it.
 */
using System;
using Dalledor.Video;
using Recar2.Core;

namespace Recar2.Controls
{
    internal class VideoSourceSelectedEventArgs : EventArgs
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public VideoSourceSelectedEventArgs(VideoSourceInfo videoSourceInfo, IImageSource videoSource)
        {
            VideoSourceInfo = videoSourceInfo;
            VideoSource = videoSource;
        }

        /// <summary>
        /// With this constructor, VideoSource stays null.
        /// </summary>
        public VideoSourceSelectedEventArgs(VideoSourceInfo videoSourceInfo)
        {
            VideoSourceInfo = videoSourceInfo;
        }

        public VideoSourceInfo VideoSourceInfo { get; }
        public IImageSource VideoSource { get; }
    }
}
