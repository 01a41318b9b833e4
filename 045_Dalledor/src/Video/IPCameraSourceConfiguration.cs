/*
 * Persists an IP camera video source by writing and reading every setting the source returns from
 * GetSettings, followed by two virtual hooks for extra data that subclasses store after the
 * settings. The save and load cores are sealed, so subclasses can only extend through these hooks.
 * Loading runs inside the source's BeginUpdate scope, which is disposed after the load hook, even
 * if a read throws.
 */
using System;
using Dalledor.Setup.Settings;
using Dalledor.Storage;

namespace Dalledor.Video
{
    #region Usings

    #endregion

    [Obsolete("Use IPCameraImageSource")]
    public class IPCameraSourceConfiguration<T> : VideoSourceConfiguration<T>
        where T : IPCameraSource
    {
        #region Constructors

        public IPCameraSourceConfiguration()
            : base(false)
        {
        }

        #endregion

        #region IConfigurationProvider methods

        /// <summary>
        /// Settings are written in GetSettings order, then the hook; load reads in the same order,
        /// so a hook that writes extra data must read it back in LoadAdditionalConfiguration.
        /// </summary>
        protected sealed override void SaveVideoSourceConfigurationCore(T videoSource, IObjectStorageWriter writer)
        {
            foreach (ISetting setting in videoSource.GetSettings())
            {
                setting.SaveToConfig(writer);
            }
            SaveAdditionalConfiguration(videoSource, writer);
        }

        protected sealed override void LoadVideoSourceConfigurationCore(T videoSource, IObjectStorageReader reader)
        {
            using (videoSource.BeginUpdate())
            {
                foreach (ISetting setting in videoSource.GetSettings())
                {
                    setting.LoadFromConfig(reader);
                }
                LoadAdditionalConfiguration(videoSource, reader);
            }
        }

        #endregion

        /// <summary>
        /// Empty by default; override it together with LoadAdditionalConfiguration so saved and
        /// loaded data stay in step.
        /// </summary>
        protected virtual void SaveAdditionalConfiguration(T videoSource, IObjectStorageWriter writer)
        {
        }

        protected virtual void LoadAdditionalConfiguration(T videoSource, IObjectStorageReader reader)
        {
        }
    }
}
