/*
 * Round-trips triggers through TriggersSerializer and in-memory storage. A single value-holding
 * configuration serves both a test condition and a test action, each made by its own factory.
 * CreateSerializer wires up the factory repositories that Load uses to rebuild them. The tests
 * check that a saved trigger loads back with its id, enabled flag, metadata, activator and
 * settings. They also check that hand-written storage naming an activator and a condition that no
 * factory knows still loads, with defaults in their place, and that an empty list loads back
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CarControl.Framework;
using CarControl.Framework.Triggers;
using Dalledor.Storage;
using Xunit;

namespace Recar2.Tests.CarControlFramework
{
    public class TriggersSerializerTests
    {
        // A condition and an action kind as a plugin would bring them, each with one stored value.
        private sealed class ValueConfiguration : IActionConfiguration, IConditionConfiguration
        {
            /// <summary>
            /// The initialiser gives "default" before any Load, the same as SetDefaults, so a new
            /// configuration and a reset one agree.
            /// </summary>
            public string Value = "default";
            public string Name => "Value";
            /// <summary>
            /// Load and Save use the same parameter name and type key, so whatever Save writes is
            /// what Load reads back.
            /// </summary>
            public void Load(IObjectStorageReader reader) => Value = reader.ReadParameter<string>("Value", "Value");
            public void Save(IObjectStorageWriter writer) => writer.WriteParameter("Value", "Value", Value);
            public void SetDefaults() => Value = "default";
        }

        private sealed class LimitCondition : ConditionBase
        {
            public LimitCondition(IConditionFactory factory, IConditionConfiguration configuration) : base(factory, configuration) { }
            public override bool Check(ITriggerContext context) => true;
        }

        private sealed class LimitConditionFactory : ConditionFactoryBase
        {
            public override Type ConditionType => typeof(LimitCondition);
            public override ICondition CreateCondition(IConditionConfiguration configuration) => new LimitCondition(this, configuration);
            public override IConditionConfiguration CreateDefaultConfiguration() => new ValueConfiguration();
            public override IConfigurableControl CreateSetupControl(IConditionConfiguration configuration) => null;
        }

        private sealed class SoundAction : ActionBase
        {
            public SoundAction(IActionFactory factory, IActionConfiguration configuration) : base(factory, configuration) { }
            public override void Execute(IActionContext context) { }
        }

        private sealed class SoundActionFactory : ActionFactoryBase
        {
            public override Type ActionType => typeof(SoundAction);
            public override IAction CreateAction(IActionConfiguration configuration) => new SoundAction(this, configuration);
            public override IActionConfiguration CreateDefaultConfiguration() => new ValueConfiguration();
            public override IConfigurableControl CreateSetupControl(IActionConfiguration configuration) => null;
        }

        /// <summary>
        /// Each call builds new repositories and a new trigger factory. The round-trip test loads
        /// with a second serializer, so the storage is the only thing shared between saving and
        /// loading.
        /// </summary>
        private static TriggersSerializer CreateSerializer(out TriggerFactory triggerFactory)
        {
            var activators = new ActivatorFactoriesRepository(new IActivatorFactory[] { new NeverTriggerActivatorFactory() });
            triggerFactory = new TriggerFactory(new GuidTriggerIdGenerator(), activators);
            return new TriggersSerializer(triggerFactory, activators,
                new ConditionFactoriesRepository(new IConditionFactory[] { new LimitConditionFactory() }),
                new ActionFactoriesRepository(new IActionFactory[] { new SoundActionFactory() }));
        }

        [Fact]
        public void SavedTriggersLoadBackWithTheirPartsAndSettings()
        {
            var serializer = CreateSerializer(out var factory);
            var condition = new LimitConditionFactory().CreateDefaultConfiguration();
            ((ValueConfiguration)condition).Value = "5";
            var action = new SoundActionFactory().CreateDefaultConfiguration();
            ((ValueConfiguration)action).Value = "alarm.wav";
            ITrigger trigger = factory.CreateTrigger(new TriggerMetadata("Gate", "opens the gate"), null,
                new[] { new LimitConditionFactory().CreateCondition(condition) },
                new[] { new SoundActionFactory().CreateAction(action) }, "trigger-1");
            // Disabling the trigger means the load must restore a value other than the initial
            // true.
            trigger.IsEnabled = false;

            var storage = new MemoryStorage();
            serializer.Save(new[] { trigger }, new MemoryStorageWriter(storage));
            IReadOnlyList<ITrigger> loaded = CreateSerializer(out _).Load(new MemoryStorageReader(storage));

            ITrigger copy = Assert.Single(loaded);
            Assert.Equal("trigger-1", copy.Id);
            Assert.False(copy.IsEnabled);
            Assert.Equal("Gate", copy.Metadata.Name);
            Assert.Equal("opens the gate", copy.Metadata.Comment);
            Assert.IsType<NeverTriggerActivator>(copy.Activator);
            Assert.Equal("5", ((ValueConfiguration)Assert.Single(copy.Conditions).Configuration).Value);
            Assert.Equal("alarm.wav", ((ValueConfiguration)Assert.Single(copy.Actions).Configuration).Value);
        }

        [Fact]
        public void UnknownActivatorsAndConditionsDoNotStopTheLoad()
        {
            // Builds by hand the storage this test expects the serializer to read: a Triggers
            // object with one Trigger, its Id attribute, a Metadata child, a TriggerActivator
            // named by an attribute, and a Conditions list. Each child is closed through its
            // parent before the parent itself is closed.
            var storage = new MemoryStorage();
            var writer = new MemoryStorageWriter(storage);
            var triggers = writer.BeginChildObject("Triggers");
            var trigger = triggers.BeginChildObject("Trigger");
            trigger.WriteAttribute("Id", "old");
            var metadata = trigger.BeginChildObject("Metadata");
            metadata.WriteParameter("Name", "Value", "Old gate");
            trigger.EndChildObject(metadata);
            var activator = trigger.BeginChildObject("TriggerActivator");
            // No registered activator factory has this name, so the load is expected to fall back
            // to the never-triggering activator.
            activator.WriteAttribute("Name", "RemovedPluginActivator");
            trigger.EndChildObject(activator);
            var conditions = trigger.BeginChildObject("Conditions");
            // A condition whose kind matches no factory, opened and closed at once with no
            // settings; it is expected to be dropped, which leaves Conditions empty.
            conditions.EndChildObject(conditions.BeginChildObject("RemovedPluginCondition"));
            trigger.EndChildObject(conditions);
            triggers.EndChildObject(trigger);
            writer.EndChildObject(triggers);

            ITrigger loaded = Assert.Single(CreateSerializer(out _).Load(new MemoryStorageReader(storage)));

            // No enabled flag and no comment were written, so these assertions check the defaults:
            // enabled, and an empty comment rather than null.
            Assert.True(loaded.IsEnabled);
            Assert.Equal("Old gate", loaded.Metadata.Name);
            Assert.Equal(string.Empty, loaded.Metadata.Comment);
            Assert.IsType<NeverTriggerActivator>(loaded.Activator);
            Assert.Empty(loaded.Conditions);
        }

        [Fact]
        public void AnEmptyListWritesNothingAndLoadsEmpty()
        {
            var serializer = CreateSerializer(out _);
            var storage = new MemoryStorage();
            // Saving nothing must still leave storage that Load reads back as an empty list
            // instead of failing.
            serializer.Save(new ITrigger[0], new MemoryStorageWriter(storage));
            Assert.Empty(serializer.Load(new MemoryStorageReader(storage)));
        }
    }
}
