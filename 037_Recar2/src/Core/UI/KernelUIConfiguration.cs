using Dalledor.AppServices;
using Recar2.Algorithms.UI;
using Dalledor.Storage;

namespace Recar2.Core.UI
{
	/// <summary>
	/// Displays the possibility of managing some of the Recar2 system parameters.
	/// </summary>
	public sealed class KernelUIConfiguration : ISerializableConfiguration
	{
		/// <summary>
		/// Built from the same two strings that ConfigurationGroup and ConfigurationName return.
		/// Change them together.
		/// </summary>
		public ConfigurationName Name { get; } = new ConfigurationName(new string[] {
            "CoreModules",
            "KernelUI"
        });
        /// <summary>
        /// No setter, so the same instance serves Save, Load and SetDefaults.
        /// </summary>
        public ConvenientSetupUIConfiguration ConvenientAlgorithmConfiguration { get; }

        /// <summary>
        /// Creates the instance of the configurator.
        /// </summary>
        public KernelUIConfiguration()
        {
            ConvenientAlgorithmConfiguration = new ConvenientSetupUIConfiguration();
        }

        public string ConfigurationName => "KernelUI";

        public string ConfigurationGroup => "CoreModules";

        #region ISerializableConfiguration Members

        /// <summary>
        /// All stored state belongs to the convenient-setup configuration. This class writes
        /// nothing of its own.
        /// </summary>
        public void Save(IObjectStorageWriter writer)
        {
            ConvenientAlgorithmConfiguration.Save(writer);
        }

        public void Load(IObjectStorageReader reader)
        {
            ConvenientAlgorithmConfiguration.Load(reader);
        }

        /// <summary>
        /// Sets the default configuration settings.
        /// </summary>
        public void SetDefaults()
        {
            ConvenientAlgorithmConfiguration.SetDefaults(); 
        }
        #endregion
    }
}
