/*
 * A named trigger condition evaluated against an ITriggerContext, either synchronously or
 * asynchronously, with PreferredExecuteMode saying which path to prefer.
 */
using System.Threading.Tasks;
using Dalledor;

namespace CarControl.Framework.Triggers
{
    public interface ICondition : INamed
    {
        [NotNull]
        IConditionConfiguration Configuration { get; }

        [NotNull]
        IConditionFactory Factory { get; }

        ExecuteMode PreferredExecuteMode { get; }

        bool Check(ITriggerContext context);

        Task<bool> CheckAsync(ITriggerContext context);
    }
}
