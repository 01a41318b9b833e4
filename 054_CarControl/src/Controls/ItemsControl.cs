/*
 * A scrollable list of arbitrary child controls stacked top to bottom, one of which is highlighted
 * as the selection. AddControl places each new control under the last one and hooks Click and
 * Enter so that clicking or focusing it selects it. RemoveControl, MoveUp and MoveDown keep the
 * stacking by rewriting Top values along with the order of the internal list. SelectedControl
 * swaps colors between the old and new selection and raises SelectedControlChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace CarControl.Controls
{
    public class ItemsControl : UserControl
    {
        #region Events

        public event EventHandler SelectedControlChanged;

        #endregion

        #region Properties

        public IReadOnlyList<Control> Items => _controls;

        public Control SelectedControl
        {
            get => _selectedControl;
            set
            {
                if (!ReferenceEquals(_selectedControl, value))
                {
                    if (_selectedControl != null)
                    {
                        // The previous selection gets this control's BackColor and ForeColor back,
                        // not whatever colors it had before it was selected.
                        _selectedControl.BackColor = this.BackColor;
                        _selectedControl.ForeColor = this.ForeColor;
                    }

                    _selectedControl = value;

                    if (_selectedControl != null)
                    {
                        _selectedControl.BackColor = SystemColors.Highlight;
                        _selectedControl.ForeColor = SystemColors.HighlightText;
                    }

                    // Raised only when the reference changes; assigning the same control again
                    // does nothing.
                    SelectedControlChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        #endregion

        #region Constructors

        public ItemsControl()
        {
            InitializeComponent();

            _controls = new List<Control>();

            this.AutoScroll = true;
            this.BackColor = SystemColors.Window;
            this.BorderStyle = BorderStyle.FixedSingle;
        }

        #endregion

        #region Public methods

        public void AddControl(Control control)
        {
            Dalledor.Verify.Argument.IsNotNull(control, nameof(control));

            control.Anchor = AnchorStyles.Top|AnchorStyles.Left|AnchorStyles.Right;
            control.Width = this.ClientSize.Width;
            // Stacks under the last control in the list. Example: with controls of heights 20 and
            // 30, the third is placed at Top 50.
            control.Top = _controls.Count == 0 ? 0 : _controls[_controls.Count-1].Bottom;
            _controls.Add(control);
            SetupClickHandler(control);
            // Enter is hooked as well, so moving focus into the control with the keyboard selects
            // it just as a click does.
            control.Enter += OnControlClick;

            this.Controls.Add(control);
        }
        public void RemoveControl(Control control)
        {
            Dalledor.Verify.Argument.IsNotNull(control, nameof(control));

            var index = _controls.IndexOf(control);

            if (index >= 0)
            {
                // The selection is cleared first, so its colors are restored and
                // SelectedControlChanged fires before the control leaves.
                if (ReferenceEquals(SelectedControl, control))
                {
                    SelectedControl = null;
                }

                // Click and Enter stay hooked, but OnControlClick ignores a control with no
                // parent, so a removed control can no longer change the selection.
                control.Parent = null;

                var top = control.Top;
                
                // Each later control moves up by the removed control's height. Example: heights
                // 20, 30 and 40 at tops 0, 20 and 50; removing the first puts the others at 0 and
                // 30.
                for (int i = index+1; i < _controls.Count; i++)
                {
                    _controls[i].Top = top;
                    top += _controls[i].Height;
                }

                _controls.RemoveAt(index);
            }
        }
        public void MoveUp(Control control)
        {
            Dalledor.Verify.Argument.IsNotNull(control, nameof(control));

            var index = _controls.IndexOf(control);

            if (index > 0)
            {
                var controlAbove = _controls[index-1];

                // The pair swaps places: the moved control takes the upper Top and the other goes
                // directly below it. Example: A (height 20) at 0 and B (height 30) at 20;
                // MoveUp(B) puts B at 0 and A at 30.
                control.Top = controlAbove.Top;
                controlAbove.Top = control.Bottom;

                _controls[index - 1] = control;
                _controls[index] = controlAbove;
            }
        }
        public void MoveDown(Control control)
        {
            Dalledor.Verify.Argument.IsNotNull(control, nameof(control));

            var index = _controls.IndexOf(control);

            if (index >= 0 && index < _controls.Count-1)
            {
                var controlBelow = _controls[index+1];

                // This is the mirror of MoveUp: the control below takes the upper Top, and this
                // control is placed at its new Bottom.
                controlBelow.Top = control.Top;
                control.Top = controlBelow.Bottom;

                _controls[index + 1] = control;
                _controls[index] = controlBelow;
            }
        }
        public void Clear()
        {
            for (int i = 0; i < _controls.Count; i++)
            {
                // Disposing a child also takes it out of this control's Controls; the list is
                // emptied afterwards.
                _controls[i].Dispose();
            }

            _controls.Clear();
        }

        #endregion

        #region Private methods

        private void SetupClickHandler(Control control)
        {
            control.Click += OnControlClick;
        }

        private void OnControlClick(object sender, EventArgs e)
        {
            var control = (Control)sender;

            if (control.Parent == null)
            {
                return;
            }

            // Climbs from the sender to the ancestor that is a direct child of this control, and
            // that child becomes the selection.
            while(control != null && !ReferenceEquals(control.Parent, this))
            {
                control = control.Parent;
            }

            this.SelectedControl = control;
        }
        #endregion
        #region Base

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Fields

        private readonly List<Control> _controls;

        private Control _selectedControl;

        private IContainer components;

        #endregion

        #region Private methods

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion
    }
}
