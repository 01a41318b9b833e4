/*
 * Keeps a TrackBar and a NumericUpDown in step and exposes them as one decimal editor. Reads come
 * from the up-down control. Each setter writes both inner controls, narrowing the value to Int32
 * for the track bar. An edit in either inner control is mirrored into the other under an update
 * counter and then raised as ValueChanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dalledor.Setup.Controls
{
    /// <summary>
    /// Control that combines <see cref="TrackBar"/> and <see cref="NumericUpDown"/>.
    /// </summary>
    public sealed class TrackBarUpDownControl : UserControl
    {
        private const Int32 DefaultControlHeight = 21;
        private const Int32 NumericUpDowmDefaultWidth = 65;

        private Int32 _updateCount;

        private TrackBar _trackBar;
        private NumericUpDown _numericUpDown;

        /// <summary>
        /// Occurs when value changed.
        /// </summary>
        public event EventHandler ValueChanged;

        public Decimal Value
        {
            get { return _numericUpDown.Value; }
            set
            {
                // Both inner controls are written; the track bar gets the value truncated to
                // Int32, so 7.9 shows there as 7.
                _trackBar.Value = (Int32)value;
                _numericUpDown.Value = value;
            }
        }

        public Decimal Minimum
        {
            get { return _numericUpDown.Minimum; }
            set
            {
                _trackBar.Minimum = (Int32)value;
                _numericUpDown.Minimum = value;
            }
        }

        public Decimal Maximum
        {
            get { return _numericUpDown.Maximum; }
            set
            {
                _trackBar.Maximum = (Int32)value;
                _numericUpDown.Maximum = value;
            }
        }

        public Boolean ThousandsSeparator
        {
            get { return _numericUpDown.ThousandsSeparator; }
            set { _numericUpDown.ThousandsSeparator = value; }
        }

        public Boolean Hexadecimal
        {
            get { return _numericUpDown.Hexadecimal; }
            set { _numericUpDown.Hexadecimal = value; }
        }

        public Decimal Step
        {
            get { return (Int32)_numericUpDown.Increment; }
            set
            {
                _numericUpDown.Increment = value;
                _trackBar.SmallChange = (Int32)value;
                _trackBar.LargeChange = (Int32)value;
            }
        }

        private Boolean IsUpdate
        {
            // This is true while no update is running, that is while _updateCount is 0;
            // OnValueChanged goes on only in that state.
            get { return _updateCount == 0; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public TrackBarUpDownControl()
        {
            InitializeInnerControls();
            BackColor = Color.Transparent;

            // The track bar's ValueChanged and Scroll events and the up-down's ValueChanged event
            // all route to one handler.
            _trackBar.ValueChanged += OnValueChanged;
            _trackBar.Scroll += OnValueChanged;
            _numericUpDown.ValueChanged += OnValueChanged;
        }

        /// <summary>
        /// Initialize inner controls.
        /// </summary>
        private void InitializeInnerControls()
        {
            // The track bar starts 80 wide with no tick marks, and the up-down sits at x 85 and
            // shows no decimal places.
            _trackBar = new TrackBar
            {
                Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right,
                AutoSize = false,
                Bounds = new Rectangle(0, 0, 80, DefaultControlHeight),
                TickFrequency = 0
            };

            _numericUpDown = new NumericUpDown
            {
                Anchor = AnchorStyles.Bottom | AnchorStyles.Top | AnchorStyles.Right,
                Location = new Point(85, 0),
                Width = NumericUpDowmDefaultWidth,
                DecimalPlaces = 0            
            };

            Controls.AddRange(new Control[] { _trackBar, _numericUpDown });
        }

        /// <summary>
        /// Method that is called when value trackBar or numeric changed.  
        /// </summary>
        private void OnValueChanged(Object sender, EventArgs args)
        {
            // Mirroring one inner control into the other fires the other control's ValueChanged.
            // The counter makes that nested call return at once, so the two controls do not keep
            // feeding each other.
            if (!IsUpdate)
                return;

            SuspendUpdate();
            // For example, dragging the track bar to 40 sets the up-down to 40, and the up-down's
            // own event is ignored because the counter is 1.
            if (sender == _trackBar)
                _numericUpDown.Value = _trackBar.Value;
            if (sender == _numericUpDown)
                _trackBar.Value = (Int32)_numericUpDown.Value;
            ResumeUpdate();

            if (ValueChanged != null)
                ValueChanged(this, args);
        }

        /// <summary>
        /// Method that called before updating control. 
        /// Prevents re-entrant calling.
        /// </summary>
        private void SuspendUpdate()
        {
            _updateCount++;
        }

        /// <summary>
        /// Method that called after updating control. 
        /// Prevents re-entrant calling.
        /// </summary>
        private void ResumeUpdate()
        {
            // Verify fails when ResumeUpdate runs without a matching SuspendUpdate, which keeps
            // the counter from going below zero.
            Verify.State.IsTrue(_updateCount > 0, "Called ResumeUpdate, but no call SuspendUpdate().");
            _updateCount--;
        }
    }
}
