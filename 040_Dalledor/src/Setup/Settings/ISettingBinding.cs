/*
 * Disposable link between a source setting and a target setting, with its direction.
 */
using System;

namespace Dalledor.Setup.Settings {
    public interface ISettingBinding: IDisposable {
        IGeneralSetting Source { get; }
        IGeneralSetting Target { get; }
        BindingDirection Direction { get; }
    }
}
