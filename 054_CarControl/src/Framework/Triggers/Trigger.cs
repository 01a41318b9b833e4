/*
 * Runs a trigger's conditions and then its actions. Each step either uses its own async method or
 * has its synchronous call posted to the context's task scheduler. TryExecute runs the actions
 * only when the conditions pass, while ExecuteActions runs them alone. Both go through RunActions,
 * which stamps the activation time and freezes the metadata once for all actions. _isWorking is
 * swapped with Interlocked, so IsWorkingChanged fires only when the flag actually changes.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Dalledor;

namespace CarControl.Framework.Triggers
{
    /// <summary>
    /// A trigger made by <see cref="TriggerFactory"/>: when run, it checks its conditions in order
    /// and, if all of them hold, runs its actions in order with the metadata frozen from the
    /// trigger context. Work that prefers the synchronous form runs on the context's scheduler.
    /// </summary>
    internal sealed class Trigger : ITrigger
    {
        /// <summary>
        /// Holds 0 or 1. It is read with Volatile and changed only through SetIsWorking.
        /// </summary>
        private int _isWorking;
        /// <summary>
        /// Set only in RunActions, so it records when actions last started, not when conditions
        /// were last checked.
        /// </summary>
        private DateTime _lastDateTimeActivated;

        public Trigger([NotNull] string id, [NotNull] TriggerMetadata metadata, [NotNull] IActivator activator,
            [NotNull] IReadOnlyList<ICondition> conditions, [NotNull] IReadOnlyList<IAction> actions)
        {
            Verify.Argument.IsNotNull(id, nameof(id));
            Verify.Argument.IsNotNull(metadata, nameof(metadata));
            Verify.Argument.IsNotNull(activator, nameof(activator));
            Verify.Argument.IsNotNull(conditions, nameof(conditions));
            Verify.Argument.IsNotNull(actions, nameof(actions));

            Id = id;
            Metadata = metadata;
            Activator = activator;
            Conditions = conditions;
            Actions = actions;
            // A new trigger starts enabled.
            IsEnabled = true;
        }

        public string Id { get; }

        public string Name => Metadata.Name;

        public int OrderId { get; set; }

        public TriggerMetadata Metadata { get; }

        public IActivator Activator { get; }

        public IReadOnlyList<ICondition> Conditions { get; }

        public IReadOnlyList<IAction> Actions { get; }

        public bool IsEnabled { get; set; }

        public event EventHandler<EventArgs> IsWorkingChanged;

        public bool IsWorking => Volatile.Read(ref _isWorking) != 0;

        public event EventHandler<EventArgs> LastDateTimeActivatedChanged;

        public DateTime LastDateTimeActivated => _lastDateTimeActivated;

        /// <summary>
        /// A disabled trigger, or one with a condition that does not hold, runs no action and
        /// gives false.
        /// </summary>
        public async Task<bool> TryExecute(ITriggerContext context)
        {
            Verify.Argument.IsNotNull(context, nameof(context));

            // Checked once at the start, so disabling the trigger during a run does not stop that
            // run.
            if (!IsEnabled)
            {
                return false;
            }

            // Set before the first condition and cleared in finally. IsWorking is therefore true
            // during the checks and actions, even when one of them throws.
            SetIsWorking(true);
            try
            {
                foreach (ICondition condition in Conditions)
                {
                    // Conditions run one at a time in list order. The first false ends the loop,
                    // so later conditions are not checked. An empty list passes.
                    bool passed = condition.PreferredExecuteMode == ExecuteMode.PreferAsync
                        ? await condition.CheckAsync(context).ConfigureAwait(false)
                        : await Run(context, () => condition.Check(context)).ConfigureAwait(false);
                    if (!passed)
                    {
                        return false;
                    }
                }

                await RunActions(context).ConfigureAwait(false);
                return true;
            }
            finally
            {
                SetIsWorking(false);
            }
        }

        public async Task ExecuteActions(ITriggerContext context)
        {
            Verify.Argument.IsNotNull(context, nameof(context));

            SetIsWorking(true);
            try
            {
                await RunActions(context).ConfigureAwait(false);
            }
            finally
            {
                SetIsWorking(false);
            }
        }

        /// <summary>
        /// Disposes the activator, conditions and actions that implement IDisposable. The others
        /// are left alone.
        /// </summary>
        public void Dispose()
        {
            (Activator as IDisposable)?.Dispose();
            foreach (ICondition condition in Conditions)
            {
                (condition as IDisposable)?.Dispose();
            }
            foreach (IAction action in Actions)
            {
                (action as IDisposable)?.Dispose();
            }
        }

        public override string ToString()
        {
            return Name;
        }

        private async Task RunActions(ITriggerContext context)
        {
            // Set and announced before any action runs, so the time is recorded even if an action
            // then throws.
            _lastDateTimeActivated = DateTime.Now;
            LastDateTimeActivatedChanged?.Invoke(this, EventArgs.Empty);

            // Freeze is called once per run, so every action in this run sees the same metadata
            // snapshot.
            IActionContext actionContext = context.TriggerMetadataWriter.Freeze();
            foreach (IAction action in Actions)
            {
                if (action.PreferredExecuteMode == ExecuteMode.PreferAsync)
                {
                    await action.ExecuteAsync(actionContext).ConfigureAwait(false);
                }
                else
                {
                    // The synchronous action is wrapped as a Func<bool> returning true only to
                    // reuse Run. The result is ignored.
                    await Run(context, () => { action.Execute(actionContext); return true; }).ConfigureAwait(false);
                }
            }
        }

        private static Task<bool> Run(ITriggerContext context, Func<bool> work)
        {
            // Work runs on the context's scheduler, for example a UI scheduler, or on the default
            // thread-pool scheduler when none is set. Awaiting the returned task rethrows an
            // exception thrown by the work.
            return Task.Factory.StartNew(work, CancellationToken.None, TaskCreationOptions.None,
                context.TaskScheduler ?? TaskScheduler.Default);
        }

        private void SetIsWorking(bool value)
        {
            int newValue = value ? 1 : 0;
            // Exchange returns the previous value. So SetIsWorking(true) while the flag is already
            // 1 gets 1 back and raises no event.
            if (Interlocked.Exchange(ref _isWorking, newValue) != newValue)
            {
                IsWorkingChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
