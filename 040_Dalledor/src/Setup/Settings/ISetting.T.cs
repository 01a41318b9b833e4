/*
 * Strongly typed setting: Value, Default, a ValueChanged event, and validation and formatting of
 * T.
 */
using System;

namespace Dalledor.Setup.Settings {
    public interface ISetting<T>: IGeneralSetting {
        event EventHandler<ValueChangedEventArgs<T>> ValueChanged;

        T Value { get; set; }
        T Default { get; }

        bool ValidateValue(T value);

        string FormatValue(T value);
    }
}
