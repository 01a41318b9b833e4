/*
 * A named trigger action with non-null configuration and factory. It can execute synchronously or
 * asynchronously on an IActionContext, and PreferredExecuteMode tells callers which path to
 * prefer.
 */
using System.Threading.Tasks;
using Dalledor;

namespace CarControl.Framework.Triggers
{
    public interface IAction : INamed
    {
        [NotNull]
        IActionConfiguration Configuration { get; }

        [NotNull]
        IActionFactory Factory { get; }

        ExecuteMode PreferredExecuteMode { get; }

        void Execute(IActionContext context);

        Task ExecuteAsync(IActionContext context);
    }
}
