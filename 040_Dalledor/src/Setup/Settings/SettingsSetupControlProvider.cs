using System;
using System.Windows.Forms;
using Dalledor.Config;
using Dalledor.Localization;
using Dalledor.Logging;
using Dalledor.Times;

namespace Dalledor.Setup.Settings
{
    #region SettingsSetupControlProvider

    public sealed class SettingsSetupControlProvider : ISetupControlProvider
    {
        #region ISetupControlProvider

        /// <summary>
        /// Create setup control by specified object.
        /// </summary>
        /// <param name="obj">Object with parameters that needs setup.</param>
        public ISetupControl CreateControl(Object obj)
        {
            // A null object is rejected before any settings are read from it.
            Verify.Argument.IsNotNull(obj, "obj");

            // Each call builds a new control over the settings SettingAttribute.GetSettings finds
            // on the object.
            return new SettingsSetupControl(SettingAttribute.GetSettings(obj));
        }

        #endregion
    }

    #endregion
}
