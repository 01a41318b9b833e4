/*
 * Supplies a test video source: it creates TestVideoSource instances, reports that type, and
 * builds the setup control for a given source. Name and Description are fixed Russian strings, and
 * ToString returns the name.
 */
using System;
using Dalledor.Setup;
using Dalledor.Setup.Settings;

namespace Dalledor.Video
{
    [VideoSourceConfiguration(typeof(TestVideoSourceConfiguration))]
    public sealed class TestVideoSourceProvider : IVideoSourceProvider
    {
        public IVideoSource CreateVideoSource()
        {
            return new TestVideoSource();
        }

        public Type SourceType
        {
            get
            {
                return typeof(TestVideoSource);
            }
        }

        public ISetupControl CreateSetupControl(IVideoSource source)
        {
            // The cast throws InvalidCastException for any source that is not a TestVideoSource.
            return new TestVideoSourceSetupControl((TestVideoSource)source);
        }

        public String Name
        {
            get
            {
                return "Тестовый источник";
            }
        }

        public String Description
        {
            get
            {
                return "Видеоисточник для тестирования";
            }
        }

        public override String ToString()
        {
            return Name;
        }
    }
}
