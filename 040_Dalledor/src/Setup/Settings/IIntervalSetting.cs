/*
 * Bounded setting: untyped GetMinimum, GetMaximum and GetStep with change events, plus a generic
 * form that exposes them as T.
 */
using System;

namespace Dalledor.Setup.Settings {
    public interface IIntervalSetting: IGeneralSetting {
        event EventHandler MinMaxChanged;
        event EventHandler StepChanged;

        object GetMinimum();
        object GetMaximum();
        object GetStep();
    }

    public interface IIntervalSetting<T>: IIntervalSetting, ISetting<T> {
        T Minimum { get; }
        T Maximum { get; }
        T Step { get; }
    }
}
