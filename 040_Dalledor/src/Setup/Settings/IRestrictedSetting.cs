/*
 * Setting limited to a set of valid values, exposed untyped with a count and an update event.
 */
using System;
using System.Collections.Generic;

namespace Dalledor.Setup.Settings {
    public interface IRestrictedSetting: IGeneralSetting {
        event EventHandler ValidValuesUpdated;

        int ValidValuesCount { get; }

        IEnumerable<object> GetValidValues();
    }
}
