/*
 * Typed allowed values that can be enumerated, read by index, or copied into a caller's list.
 */
using System.Collections.Generic;

namespace Dalledor.Setup.Settings {
    public interface IRestrictedSetting<T>: IRestrictedSetting, ISetting<T> {
        IEnumerable<T> ValidValues { get; }

        T GetValidValue(int index);
        void FillValues(IList<T> list);
    }
}
