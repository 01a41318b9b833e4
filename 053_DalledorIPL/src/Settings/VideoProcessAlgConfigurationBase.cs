using System;
using System.Collections.Generic;
using System.Threading;
using Dalledor.Storage;

namespace Dalledor.IPL.Settings
{
    /// <summary>
    /// Base of the video processing algorithm configurations. Values change through UpdateValue,
    /// which counts Version. An algorithm freezes the configuration for the time it processes a
    /// frame: Freeze holds the configuration's lock, so a change from another thread waits until
    /// Unfreeze and the frame sees one consistent set of values.
    /// </summary>
    public abstract class VideoProcessAlgConfigurationBase : IVideoProcessAlgConfiguration
    {
        private object _sync = new object();
        private int _version;

        public int Version => _version;

        protected abstract void SetDefaultsCore();

        protected abstract void SaveCore(IObjectStorageWriter writer);

        protected abstract void LoadCore(IObjectStorageReader reader);

        public void SetDefaults()
        {
            lock (_sync)
            {
                SetDefaultsCore();
            }
        }

        public void Save(IObjectStorageWriter writer)
        {
            Verify.Argument.IsNotNull(writer, nameof(writer));

            lock (_sync)
            {
                SaveCore(writer);
            }
        }

        public void Load(IObjectStorageReader reader)
        {
            Verify.Argument.IsNotNull(reader, nameof(reader));

            lock (_sync)
            {
                LoadCore(reader);
            }
        }

        public void Freeze()
        {
            Monitor.Enter(_sync);
        }

        public void Unfreeze()
        {
            Monitor.Exit(_sync);
        }

        /// <summary>
        /// Sets the field and counts a new version when the value differs. Callers may name the
        /// property; nothing reads the name.
        /// </summary>
        protected void UpdateValue<T>(ref T field, T value, string propertyName = null)
        {
            lock (_sync)
            {
                if (EqualityComparer<T>.Default.Equals(field, value))
                {
                    return;
                }

                field = value;
                _version++;
            }
        }

        /// <summary>
        /// A copy of the values, with a lock of its own.
        /// </summary>
        protected VideoProcessAlgConfigurationBase CloneCore()
        {
            lock (_sync)
            {
                var clone = (VideoProcessAlgConfigurationBase)MemberwiseClone();
                clone._sync = new object();
                return clone;
            }
        }

        public VideoProcessAlgConfigurationBase Clone()
        {
            return CloneCore();
        }
    }
}
