/*
 * The "ProcessUnit" configuration. It carries its own ProcessUnitParameters and owns a
 * CompositeConfiguration and a ParkingMonitoringAlgorithmConfiguration. The constructor's preset
 * picks the ProcessUnit defaults and is passed on to CompositeConfiguration. Save and Load handle
 * the base parameters first, then the two nested configurations, all on the same writer or reader.
 */
namespace Recar2.Core
{
    using Recar2.Algorithms;
    using Dalledor;
    using Dalledor.AppServices;
    using Dalledor.Storage;

    public sealed class ProcessUnitConfiguration : SerializableConfiguration<ProcessUnitParameters>
    {
        public VideoChannelMode DefaultPreset { get; }

        [NotNull]
        public CompositeConfiguration CompositeConfiguration { get; }

        [NotNull]
        public ParkingMonitoringAlgorithmConfiguration ParkingMonitoringAlgorithmConfiguration { get; }

        public ProcessUnitConfiguration(VideoChannelMode defaultsPreset) : base(
            new ConfigurationName("ProcessUnit"),
            ProcessUnitParameters.Serializer,
            ProcessUnitParameters.GetDefaults(defaultsPreset))
        {
            this.DefaultPreset = defaultsPreset;
            this.CompositeConfiguration = new CompositeConfiguration(defaultsPreset);
            this.ParkingMonitoringAlgorithmConfiguration= new ParkingMonitoringAlgorithmConfiguration();
        }

        /// <summary>
        /// Because this uses "new" rather than override, a call made through a base-class reference
        /// runs only base.Save and skips both nested configurations. Load below behaves the same
        /// way.
        /// </summary>
        public new void Save(IObjectStorageWriter writer)
        {
            base.Save(writer);
            this.CompositeConfiguration.Save(writer);
            this.ParkingMonitoringAlgorithmConfiguration.Save(writer);
        }

        public new void Load(IObjectStorageReader reader)
        {
            base.Load(reader);
            this.CompositeConfiguration.Load(reader);
            this.ParkingMonitoringAlgorithmConfiguration.Load(reader);
        }
    }
}
