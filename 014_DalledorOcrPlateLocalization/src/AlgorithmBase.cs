namespace Dalledor.Algorithms
{
    using System;
    using System.Collections.Generic;
    using Dalledor.Setup.Settings;

    /// <summary>
    /// Base of the configurable algorithms (IAlgorithm): an algorithm is switched on or off by
    /// Active, and its settings are the properties marked with SettingAttribute, whose attribute
    /// defaults SetDefault restores.
    /// </summary>
    public abstract class AlgorithmBase : IAlgorithm
    {
        public bool Active { get; set; } = true;

        public IEnumerable<IGeneralSetting> Settings
        {
            get { return SettingAttribute.GetSettings(this); }
        }

        public virtual Version Version
        {
            get { return GetType().Assembly.GetName().Version; }
        }

        public abstract string Name { get; }

        public abstract string Description { get; }

        /// <summary>
        /// Sets every setting of this algorithm to the default its SettingAttribute gives.
        /// </summary>
        public void SetDefault()
        {
            SettingAttribute.ResetObject(this, false);
        }
    }
}
