using CarControl.Framework.Triggers;
using Dalledor;
using System.Collections.Generic;
using System.Linq;

namespace CarControl.Framework.Triggers
{
    /// <summary>
    /// Класс, с помощью которого происходит создание триггера
    /// </summary>
    public sealed class TriggerFactory : ITriggerFactory
    {
        private readonly ActivatorFactoriesRepository _activatorFactoriesRepository;

        /// <summary>
        /// Set once in the constructor after the null check, so it is never null afterwards.
        /// </summary>
        [NotNull]
        private ITriggerIdGenerator TriggerIdGenerator { get; }

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="triggerIdGenerator"> Генератор id для создаваемого триггера </param>
        /// <param name="activatorFactoriesRepository"> Репозиторий с фабриками активаторов </param>
        public TriggerFactory(ITriggerIdGenerator triggerIdGenerator, ActivatorFactoriesRepository activatorFactoriesRepository)
        {
            Verify.Argument.IsNotNull(triggerIdGenerator, nameof(triggerIdGenerator));
            Verify.Argument.IsNotNull(activatorFactoriesRepository, nameof(activatorFactoriesRepository));

            TriggerIdGenerator = triggerIdGenerator;
            _activatorFactoriesRepository = activatorFactoriesRepository;
        }

        /// <summary>
        /// Метод создания триггера по его составляющим
        /// </summary>
        /// <param name="metadata"> Метадата триггера </param>
        /// <param name="triggerActivator"> Активатор триггера </param>
        /// <param name="conditions"> Список условий </param>
        /// <param name="actions"> Список действий </param>
        /// <param name="id"> Id триггера </param>
        public ITrigger CreateTrigger(TriggerMetadata metadata, IActivator triggerActivator, IReadOnlyList<ICondition> conditions, IReadOnlyList<IAction> actions, string id = null)
        {
            Verify.Argument.IsNotNull(metadata, nameof(metadata));
            Verify.Argument.IsNotNull(conditions, nameof(conditions));
            Verify.Argument.IsNotNull(actions, nameof(actions));

            // A null activator is replaced by the default one from the never-firing activator
            // factory, so every trigger always has an activator; this assumes that factory is
            // registered in the repository.
            var activator = triggerActivator ?? _activatorFactoriesRepository.FindByType(typeof(NeverTriggerActivatorFactory))
                    .CreateDefaultActivator();

            // A supplied id is kept as is; only a null id makes the generator issue a new one.
            return new Trigger(
                id ?? TriggerIdGenerator.GenerateId(),
                metadata,
                activator,
                conditions,
                actions);
        }

        /// <summary>
        /// Метод создания триггера на основе копии другого триггера
        /// </summary>
        /// <param name="trigger"> триггер, на основе которого будет создан другой триггер </param>
        public ITrigger CreateTrigger(ITrigger trigger)
        {
            Verify.Argument.IsNotNull(trigger, nameof(trigger));

            // The metadata is cloned so that editing the copy leaves the source trigger's metadata
            // unchanged.
            var metadata = (TriggerMetadata)trigger.Metadata.Clone();
            // The activator, conditions and actions are rebuilt from their configurations through
            // their own factories, so the copy shares no instances with the source trigger.
            var triggerActivator = trigger.Activator.Factory.CreateActivator(trigger.Activator.Configuration);
            var conditions = trigger.Conditions.Select(
                triggerCondition => triggerCondition.Factory.CreateCondition(triggerCondition.Configuration))
                .ToList();
            var actions = trigger.Actions.Select(
                triggerActions => triggerActions.Factory.CreateAction(triggerActions.Configuration))
                .ToList();

            // A fresh id is always generated here, so the copy never takes the source trigger's
            // id.
            return CreateTrigger(metadata, triggerActivator, conditions, actions, TriggerIdGenerator.GenerateId());
        }
    }
}
