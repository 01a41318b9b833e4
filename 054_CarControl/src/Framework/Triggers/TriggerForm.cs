/*
 * Edits one trigger: its enabled flag, name, comment, one activator, a list of conditions and a
 * list of actions. Each part appears as a setup control that a factory from the injected
 * repositories creates, and each is wrapped in an activator, condition or action control that
 * remembers that factory. The constructor builds context menus listing the available factories.
 * Picking a menu item adds a control holding that factory's default configuration. LoadFrom fills
 * the controls from an existing trigger controller, or with defaults when given null. The public
 * getters build new activator, condition and action objects from whatever controls are shown when
 * they are read.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CarControl.Controls;
using Dalledor;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;

namespace CarControl.Framework.Triggers
{
    public partial class TriggerForm : Form
    {
        /// <summary>
        /// Scope for the constructor's Localize call and for every GetLocalizedString lookup here:
        /// the default name, the action group titles and the enabled or disabled checkbox text.
        /// </summary>
        private static readonly LocalizationScope LocalizationScope = new LocalizationScope("Automarshal.Triggers.TriggerForm");

        /// <summary>
        /// Kept so the private setters can map a loaded object's factory type back to a repository
        /// factory through FindByType.
        /// </summary>
        private readonly ActivatorFactoriesRepository _activatorFactoriesRepository;
        private readonly ConditionFactoriesRepository _conditionFactoriesRepository;
        private readonly ActionFactoriesRepository _actionFactoriesRepository;
        /// <summary>
        /// Built in code rather than by the designer; each item's Tag holds the factory that its
        /// click handler casts back.
        /// </summary>
        private readonly ContextMenuStrip _mnuActivators;
        private readonly ContextMenuStrip _mnuConditions;
        private readonly ContextMenuStrip _mnuActions;

        private TriggerController _triggerController;

        public TriggerForm(
            ActivatorFactoriesRepository activatorFactoriesRepository,
            ConditionFactoriesRepository conditionFactoriesRepository,
            ActionFactoriesRepository actionFactoriesRepository)
        {
            Verify.Argument.IsNotNull(activatorFactoriesRepository, nameof(activatorFactoriesRepository));
            Verify.Argument.IsNotNull(conditionFactoriesRepository, nameof(conditionFactoriesRepository));
            Verify.Argument.IsNotNull(actionFactoriesRepository, nameof(actionFactoriesRepository));

            _activatorFactoriesRepository = activatorFactoriesRepository;
            _conditionFactoriesRepository = conditionFactoriesRepository;
            _actionFactoriesRepository = actionFactoriesRepository;

            InitializeComponent();
            // Runs after InitializeComponent so the controls it localizes already exist.
            this.Localize(LocalizationScope);

            // Mono's lists (AutoScaleMode.Font) keep their first font's metrics and would scale
            // past their Add/Remove buttons on the font change below; Windows leaves them as designed.
            if (Dalledor.Widgets.DpiSystemInformation.IsMono)
            {
                _lstConditions.AutoScaleMode = _lstActions.AutoScaleMode = AutoScaleMode.None;
            }

            // The font change comes after the Mono block above, so that block's AutoScaleMode
            // change is already in place when scaling happens.
            Font = SystemFonts.MessageBoxFont;

            _mnuActivators = new ContextMenuStrip();
            // Items are sorted by their display text, and the click handler creates a
            // default-configured activator from the tagged factory.
            _mnuActivators.Items.AddRange(
                activatorFactoriesRepository.Collection
                    .OrderBy(x => x.DisplayName?.Value)
                    .Select(factory => new ToolStripMenuItem(factory.DisplayName.Value, null, OnSelectActivatorMenuItemClick) { Tag = factory })
                    .ToArray());

            _mnuActions = new ContextMenuStrip();
            
            // Groups are visited in the order Enum.GetValues returns. The NoGroup value is
            // filtered out inside the loop, so it never becomes a submenu.
            var actionItems = actionFactoriesRepository.Collection;
            // First, add the group sections and the actions in those.
            foreach (ActionGroup group in Enum.GetValues(typeof(ActionGroup)))
            {
                var menuItemActions = actionItems
                    .Where(x => x.ActionGroup == group && x.ActionGroup != ActionGroup.NoGroup)
                    .OrderBy(x => x.DisplayName)
                    .Select(d => new ToolStripMenuItem(d.DisplayName, null, OnAddActionMenuItemClick) { Tag = d }).ToArray();

                // A group with no factories gets no empty submenu. The submenu title is looked up
                // by the enum member's name.
                if (menuItemActions.Length > 0)
                {
                    _mnuActions.Items.Add(new ToolStripMenuItem(LocalizationScope.GetLocalizedString(group.ToString()), null, menuItemActions));
                }
            }

            // Second, add actions that are in "no group" to the main menu.
            var menuItems = actionItems
                    .Where(x => x.ActionGroup == ActionGroup.NoGroup)
                    .OrderBy(x => x.DisplayName)
                    .Select(d => new ToolStripMenuItem(d.DisplayName, null, OnAddActionMenuItemClick) { Tag = d })
                    .ToArray();
            // The separator appears only when ungrouped actions exist. If no group has any action,
            // the separator is therefore the first item of the menu.
            if (menuItems.Length > 0)
            {
                var separatorForGroups = new ToolStripSeparator();
                _mnuActions.Items.Add(separatorForGroups);
            }

            _mnuActions.Items.AddRange(menuItems);

            _mnuConditions = new ContextMenuStrip();
            _mnuConditions.Items.AddRange(
                conditionFactoriesRepository.Collection
                    .OrderBy(x => x.DisplayName?.Value)
                    .Select(d => new ToolStripMenuItem(d.DisplayName.Value, null, OnAddConditionMenuItemClick) { Tag = d })
                    .ToArray());

            // The designer leaves the box unchecked, so this change raises CheckedChanged and
            // replaces the designer placeholder text with the localized enabled text.
            _chkEnabled.Checked = true;
        }

        /// <summary>
        /// This property and the next two map straight onto their controls; the setters are
        /// private, so only LoadFrom fills them.
        /// </summary>
        public bool IsEnabled
        {
            get => _chkEnabled.Checked;
            private set => _chkEnabled.Checked = value;
        }

        public string TriggerName
        {
            get => _txtTriggerName.Text;
            private set => _txtTriggerName.Text = value;
        }

        public string TriggerComment
        {
            get => _txtTriggerComment.Text;
            private set => _txtTriggerComment.Text = value;
        }

        /// <summary>
        /// Each read creates a new activator from the first ActivatorControl in the panel, and
        /// yields null if none has been chosen yet.
        /// </summary>
        public IActivator TriggerActivator
        {
            get
            {
                return _pnlActivator.Controls
                    .OfType<ActivatorControl>()
                    .Select(c => c.ActivatorFactory.CreateActivator(c.Configuration))
                    .FirstOrDefault();
            }

            // A null value, or a factory type the repository does not find, leaves whatever the
            // panel already holds.
            private set
            {
                if (value != null)
                {
                    var factory = _activatorFactoriesRepository.FindByType(value.Factory.GetType());
                    if (factory != null)
                    {
                        UpdateActivatorControl(factory, value.Configuration);
                    }
                }
            }
        }

        /// <summary>
        /// Each read creates new conditions in the list's display order from the current
        /// configurations.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<ICondition> Conditions
        {
            get
            {
                return _lstConditions.Items
                    .OfType<ConditionControl>()
                    .Select(ctrl => ctrl.ConditionFactory.CreateCondition(ctrl.Configuration))
                    .ToList();
            }

            // Unlike the activator setter, this one clears first. A condition whose factory type
            // is not found is dropped without notice.
            private set
            {
                _lstConditions.Clear();
                if (value != null)
                {
                    foreach (var condition in value)
                    {
                        var configuration = condition.Configuration;
                        var factory = _conditionFactoriesRepository.FindByType(condition.Factory.GetType());
                        if (factory != null)
                        {
                            var control = factory.CreateSetupControl(configuration);

                            var conditionControl = new ConditionControl(control, factory);
                            _lstConditions.AddControl(conditionControl);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The returned order is the list's order, which the move up and move down buttons change.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<IAction> Actions
        {
            get
            {
                return _lstActions.Items.OfType<ActionControl>()
                    .Select(c => c.ActionFactory.CreateAction(c.Configuration))
                    .ToList();
            }

            // Clears the list and rebuilds it. As with conditions, actions whose factory the
            // repository cannot find are skipped.
            private set
            {
                _lstActions.Clear();

                if (value != null)
                {
                    foreach (var action in value)
                    {
                        var factory = _actionFactoriesRepository.FindByType(action.Factory.GetType());
                        if (factory != null)
                        {
                            var control = factory.CreateSetupControl(action.Configuration);

                            var actionControl = new ActionControl(control, factory);
                            _lstActions.AddControl(actionControl);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With null, the form shows a new trigger: enabled, with the localized default name, an
        /// empty comment, and no conditions or actions. The activator panel is left untouched.
        /// </summary>
        public void LoadFrom(TriggerController triggerController = null)
        {
            _triggerController = triggerController;
            // For example, LoadFrom(null) gives null?.Trigger.IsEnabled, which is null, so the ??
            // falls back to true.
            IsEnabled = triggerController?.Trigger.IsEnabled ?? true;
            TriggerName = triggerController?.Trigger.Metadata?.Name ?? LocalizationScope.GetLocalizedString("DefaultTriggerName");
            TriggerComment = triggerController?.Trigger.Metadata?.Comment ?? string.Empty;
            TriggerActivator = triggerController?.Trigger.Activator;
            Conditions = triggerController?.Trigger.Conditions;
            Actions = triggerController?.Trigger.Actions;
        }

        /// <summary>
        /// The width is set before the control is added so that its left and right anchors keep it
        /// spanning the panel as the panel resizes. Clearing first keeps at most one activator
        /// control in the panel, which the TriggerActivator getter relies on.
        /// </summary>
        private void UpdateActivatorControl(IActivatorFactory factory, IActivatorConfiguration configuration)
        {
            var control = factory.CreateSetupControl(configuration);
            var activatorControl = new ActivatorControl(control, factory)
            {
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
                Width = _pnlActivator.Width
            };

            _pnlActivator.Controls.Clear();
            _pnlActivator.Controls.Add(activatorControl);
        }

        /// <summary>
        /// A blank or whitespace-only name shows a message and keeps the dialog open; DialogResult
        /// is set only after the check passes.
        /// </summary>
        private void OnOKButtonClick(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(_txtTriggerName.Text))
            {
                MessageBox.Show(this, Locale.Current.GetString(LocalizationScope.GetFullStringId("ErrTrigerName")), Locale.Current.GetString(LocalizationScope.GetFullStringId("ErrTrigerNameEdit")), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// The designer also makes this the CancelButton with DialogResult.Cancel, so Escape ends
        /// the dialog the same way.
        /// </summary>
        private void OnCancelButtonClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void OnAddActionButtonClick(object sender, EventArgs e)
        {
            // Point.Empty with AboveRight opens the menu upward from the button's top-left corner.
            _mnuActions.Show((Control)sender, Point.Empty, ToolStripDropDownDirection.AboveRight);
        }

        private void OnRemoveActionButtonClick(object sender, EventArgs e)
        {
            // Does nothing when no action is selected; a removed control is disposed because
            // nothing here uses it again.
            var selectedControl = _lstActions.SelectedControl;
            if (selectedControl != null)
            {
                _lstActions.RemoveControl(selectedControl);
                selectedControl.Dispose();
            }
        }

        private void OnMoveActionUpButtonClick(object sender, EventArgs e)
        {
            var selectedControl = _lstActions.SelectedControl;
            if (selectedControl != null)
            {
                _lstActions.MoveUp(selectedControl);
            }
        }

        private void OnMoveActionDownButtonClick(object sender, EventArgs e)
        {
            var selectedControl = _lstActions.SelectedControl;
            if (selectedControl != null)
            {
                _lstActions.MoveDown(selectedControl);
            }
        }

        private void OnSelectEventButtonClick(object sender, EventArgs e)
        {
            _mnuActivators.Show((Control)sender, Point.Empty, ToolStripDropDownDirection.AboveRight);
        }

        private void OnAddConditionButtonClick(object sender, EventArgs e)
        {
            _mnuConditions.Show((Control)sender, Point.Empty, ToolStripDropDownDirection.AboveRight);
        }

        private void OnRemoveConditionButtonClick(object sender, EventArgs e)
        {
            var selectedControl = _lstConditions.SelectedControl;
            if (selectedControl != null)
            {
                _lstConditions.RemoveControl(selectedControl);
                selectedControl.Dispose();
            }
        }

        private void OnEnabledCheckedChanged(object sender, EventArgs e)
        {
            // Keeps the checkbox caption in step with its state after each change, including the
            // initial one from the constructor.
            _chkEnabled.Text = LocalizationScope.GetLocalizedString(_chkEnabled.Checked ? "TriggerEnabled" : "TriggerDisabled");
        }

        private void OnSelectActivatorMenuItemClick(object sender, EventArgs e)
        {
            // Choosing an activator replaces the current one with a default configuration,
            // discarding edits made to the previous activator.
            var factory = (IActivatorFactory)((ToolStripMenuItem)sender).Tag;
            UpdateActivatorControl(factory, factory.CreateDefaultConfiguration());
        }

        private void OnAddActionMenuItemClick(object sender, EventArgs e)
        {
            // New actions go through the list's AddControl with the factory's default
            // configuration.
            var factory = (IActionFactory)((ToolStripMenuItem)sender).Tag;
            var configuredActionControl = factory.CreateSetupControl(factory.CreateDefaultConfiguration());
            var factoryActionControl = new ActionControl(configuredActionControl, factory);
            _lstActions.AddControl(factoryActionControl);
        }

        private void OnAddConditionMenuItemClick(object sender, EventArgs e)
        {
            var factory = (IConditionFactory)((ToolStripMenuItem)sender).Tag;
            var configuredConditionControl = factory.CreateSetupControl(factory.CreateDefaultConfiguration());
            // Anchoring and list width let the new control stretch with the conditions list.
            var factoryConditionControl = new ConditionControl(configuredConditionControl, factory)
            {
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
                Width = _lstConditions.Width
            };

            _lstConditions.AddControl(factoryConditionControl);
        }

        /// <summary>
        /// The context menus are created in code, not through the designer's components container,
        /// so the conditions and actions menus are disposed explicitly here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _mnuConditions.Dispose();
                _mnuActions.Dispose();
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }
    }
}
