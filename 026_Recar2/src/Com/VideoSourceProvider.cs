namespace Recar2.Com
{
    using System;

using Dalledor.Video;

    /// <summary>
    /// Factory that plugs the COM-fed video source into the Dalledor.Video provider interface; its
    /// members carry no state.
    /// </summary>
    internal sealed class VideoSourceProvider : Dalledor.Video.IVideoSourceProvider
    {
        #region IVideoSourceProvider Members
        public Dalledor.Video.IVideoSource CreateVideoSource()
        {
            // Each call builds a new DispatchVideoSource, so sources created by separate calls
            // share no frames.
            return new DispatchVideoSource();
        }

        public Dalledor.Setup.ISetupControl CreateSetupControl(Dalledor.Video.IVideoSource source)
        {
            // The COM caller feeds the source its frames; it has no settings to set up.
            return null;
        }

        public string Description
        {
            get
            {
                return "Видеоисточник импорта из COM";
            }
        }

        public string Name
        {
            get
            {
                return "COM-объект";
            }
        }

        /// <summary>
        /// Must stay in step with CreateVideoSource, which constructs this same type.
        /// </summary>
        public Type SourceType
        {
            get
            {
                return typeof(DispatchVideoSource);
            }
        }

        #endregion
    }
}
