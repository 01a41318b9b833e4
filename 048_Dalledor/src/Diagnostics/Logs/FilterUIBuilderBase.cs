/*
 * Maps the untyped IFilterUIBuilder.Build onto a typed Create by casting the filter to T; a filter
 * of another type throws InvalidCastException.
 */
using System.Runtime.Versioning;
using static Dalledor.Diagnostics.Logs.LogViewToolStrip;

namespace Dalledor.Diagnostics.Logs {
    [SupportedOSPlatform("windows")]
    public abstract class FilterUIBuilderBase<T> : IFilterUIBuilder  {
        protected abstract IFilterUI Create(T filter);

        IFilterUI IFilterUIBuilder.Build(object filter) => Create((T)filter);
    }
}
