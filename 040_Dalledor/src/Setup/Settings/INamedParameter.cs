/*
 * Shared base for settings and actions: name and display text, category, an Advanced flag, control
 * options and a control factory.
 */
using Dalledor.Setup.Controls;

namespace Dalledor.Setup.Settings {
    public interface INamedParameter {
        string Name { get; }
        string DisplayName { get; }
        string Description { get; }
        SettingCategory Category { get; }
        bool Advanced { get; }

        SettingControlOptions SettingControlOptions { get; set; }

        BaseSettingControl CreateSettingControl();
    }
}
