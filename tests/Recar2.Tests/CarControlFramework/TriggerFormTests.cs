/*
 * Drives the trigger dialog the way a user would and checks what it gives back. Test doubles stand
 * in for a plugin action: a one-value configuration, a setup panel that turns its value into a new
 * configuration, an action with no behaviour, and the factory that makes them. The form's private
 * controls are reached by reflection through Field and pressed with PerformClick. The result is
 * rebuilt with the TriggerFactory from the dialog's name, comment, activator, conditions and
 * actions. Show and Application.DoEvents run before any clicking so that the form's handles exist
 * and its layout has been done.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CarControl.Controls;
using CarControl.Framework;
using CarControl.Framework.Triggers;
using Dalledor.Storage;
using Xunit;

namespace Recar2.Tests.CarControlFramework
{
    // Job: the trigger dialog edits a trigger: it opens on a trigger made by the TriggerFactory,
    // the user picks the second action, moves it up, renames the trigger and presses OK, and the
    // trigger made from what the dialog gives back has the new name and the new action order.
    public class TriggerFormTests
    {
        /// <summary>
        /// Stores a single string under the parameter name "Value"; both SetDefaults and the
        /// factory default give "default", which the Add test expects back.
        /// </summary>
        private sealed class SoundConfiguration : IActionConfiguration
        {
            public string Value;
            public string Name => "Value";
            public void Load(IObjectStorageReader reader) => Value = reader.ReadParameter<string>("Value", "Value");
            public void Save(IObjectStorageWriter writer) => writer.WriteParameter("Value", "Value", Value);
            public void SetDefaults() => Value = "default";
        }

        // An action's setup panel as a plugin brings it: it gives back the configuration it shows.
        private sealed class SoundSetupControl : UserControl, IConfigurableControl
        {
            private readonly string _value;
            public SoundSetupControl(string value) { _value = value; Height = 20; }
            /// <summary>
            /// Each call makes a fresh configuration holding the value the panel was built with,
            /// and the assertions on action values depend on that value surviving the trip through
            /// the dialog.
            /// </summary>
            public IConfiguration CreateConfiguration() => new SoundConfiguration { Value = _value };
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
            public override IActionConfiguration CreateDefaultConfiguration() => new SoundConfiguration { Value = "default" };
            /// <summary>
            /// Each action's panel is built from that action's current value, so first.wav and
            /// second.wav keep their own file names.
            /// </summary>
            public override IConfigurableControl CreateSetupControl(IActionConfiguration configuration) => new SoundSetupControl(((SoundConfiguration)configuration).Value);
        }

        /// <summary>
        /// GetField returns null for an unknown name, so a renamed form field makes this helper
        /// fail with a NullReferenceException.
        /// </summary>
        private static T Field<T>(TriggerForm form, string name) =>
            (T)typeof(TriggerForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);

        [Fact]
        public void MovingAnActionUpAndRenamingChangesTheTriggerGivenBack()
        {
            var actionFactory = new SoundActionFactory();
            var activators = new ActivatorFactoriesRepository(new IActivatorFactory[] { new NeverTriggerActivatorFactory() });
            var conditions = new ConditionFactoriesRepository(new IConditionFactory[0]);
            var actions = new ActionFactoriesRepository(new IActionFactory[] { actionFactory });
            var triggerFactory = new TriggerFactory(new GuidTriggerIdGenerator(), activators);
            // The activator argument is null; the later assertion expects a NeverTriggerActivator,
            // the only kind the repository offers.
            ITrigger trigger = triggerFactory.CreateTrigger(new TriggerMetadata("Gate", "opens the gate"), null, new ICondition[0],
                new[] { actionFactory.CreateAction(new SoundConfiguration { Value = "first.wav" }), actionFactory.CreateAction(new SoundConfiguration { Value = "second.wav" }) },
                "trigger-1");

            using (var form = new TriggerForm(activators, conditions, actions))
            {
                // The trigger is passed through a TriggerController; the test treats Items[1]
                // below as the second.wav action.
                form.LoadFrom(new TriggerController(trigger));
                form.Show();
                Application.DoEvents();

                // Clicking the second action's row selects it, as the user does with the mouse.
                var second = Field<ItemsControl>(form, "_lstActions").Items[1];
                // OnClick is protected on Control, so it is called by reflection to raise Click on
                // the row without a real mouse event.
                typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(second, new object[] { EventArgs.Empty });
                // With the second action selected, moving it up is expected to give the order
                // second.wav, first.wav, as asserted below.
                Field<Button>(form, "_btnMoveActionUp").PerformClick();
                Field<TextBox>(form, "_txtTriggerName").Text = "Barrier";
                // OK is pressed only after the rename, so the name read from the form afterwards
                // is the new one.
                Field<Button>(form, "_btnOK").PerformClick();

                Assert.Equal(DialogResult.OK, form.DialogResult);
                // The original Id is reused, as when the same trigger is edited. The comment was
                // never touched and must come back unchanged.
                ITrigger edited = triggerFactory.CreateTrigger(new TriggerMetadata(form.TriggerName, form.TriggerComment),
                    form.TriggerActivator, form.Conditions, form.Actions, trigger.Id);

                Assert.Equal("Barrier", edited.Metadata.Name);
                Assert.Equal("opens the gate", edited.Metadata.Comment);
                Assert.IsType<NeverTriggerActivator>(edited.Activator);
                Assert.Equal(new[] { "second.wav", "first.wav" }, edited.Actions.Select(a => ((SoundConfiguration)a.Configuration).Value));
            }
        }

        // A new trigger: the dialog is loaded with no trigger and shows the defaults.
        [Fact]
        public void LoadingWithoutATriggerShowsTheDefaults()
        {
            var activators = new ActivatorFactoriesRepository(new IActivatorFactory[] { new NeverTriggerActivatorFactory() });
            using (var form = new TriggerForm(activators, new ConditionFactoriesRepository(new IConditionFactory[0]),
                new ActionFactoriesRepository(new IActionFactory[] { new SoundActionFactory() })))
            {
                // With no trigger given, the form is expected to be enabled, named "New trigger",
                // with an empty comment and no actions.
                form.LoadFrom();

                Assert.True(form.IsEnabled);
                Assert.Equal("New trigger", form.TriggerName);
                Assert.Equal("", form.TriggerComment);
                Assert.Empty(form.Actions);
            }
        }

        // The Add/Remove buttons sit clear of their lists at the designed size (mono scaled the lists
        // over them), and an action added through Add comes back from the dialog.
        [Fact]
        public void AddActionButtonIsUncoveredAndAddsAnAction()
        {
            var activators = new ActivatorFactoriesRepository(new IActivatorFactory[] { new NeverTriggerActivatorFactory() });
            using (var form = new TriggerForm(activators, new ConditionFactoriesRepository(new IConditionFactory[0]),
                new ActionFactoriesRepository(new IActionFactory[] { new SoundActionFactory() })))
            {
                form.Show();
                Application.DoEvents();

                foreach (var name in new[] { "_btnAddCondition", "_btnRemoveCondition", "_btnAddAction", "_btnRemoveAction" })
                {
                    var button = Field<Button>(form, name);
                    Assert.True(button.Visible);
                    // Single requires each button's parent to hold exactly one list, and the
                    // button's bounds must not overlap that list.
                    Assert.False(button.Bounds.IntersectsWith(button.Parent.Controls.OfType<ItemsControl>().Single().Bounds), name);
                    // GetChildAtPoint uses the parent's coordinates, as Left and Top do; getting
                    // the button itself back at its centre shows that no other child lies on top
                    // of it.
                    Assert.Same(button, button.Parent.GetChildAtPoint(new Point(button.Left + button.Width / 2, button.Top + button.Height / 2)));
                }

                Field<Button>(form, "_btnAddAction").PerformClick();
                // Single expects the action menu to hold exactly one item, the sound action.
                // Clicking it should add an action with the factory's default configuration,
                // checked below as "default".
                Field<ContextMenuStrip>(form, "_mnuActions").Items.OfType<ToolStripMenuItem>().Single().PerformClick();
                Field<Button>(form, "_btnOK").PerformClick();

                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal("default", ((SoundConfiguration)Assert.Single(form.Actions).Configuration).Value);
            }
        }
    }
}
