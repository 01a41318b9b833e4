/*
 * A track bar and a numeric up-down box show one number side by side. Value, Minimum, Maximum and
 * Step write to both inner controls, with the track bar receiving the value cast to int (3.7
 * becomes 3), while reads come from the numeric box. Both inner controls feed one handler, which
 * copies the changed value across and raises ValueChanged, using _updateCount to ignore the echo
 * from the control it has just updated.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using Dalledor;

namespace Dalledor.Setup.Controls {


[DesignerCategory("")]
public sealed class TrackBarUpDownControl : UserControl
{
    private const int DefaultControlHeight = 21;
    private const int NumericUpDowmDefaultWidth = 65;

    private int _updateCount;
    private TrackBar? _trackBar;
    private NumericUpDown? _numericUpDown;

    public event EventHandler? ValueChanged;

    public decimal Value
    {
        get => _numericUpDown!.Value;
        set
        {
            // The setter does not suspend updates, so each inner change passes through
            // OnValueChanged and can raise ValueChanged.
            _trackBar!.Value = (int) value;
            _numericUpDown!.Value = value;
        }
    }

    public decimal Minimum
    {
        get => _numericUpDown!.Minimum;
        set
        {
            _trackBar!.Minimum = (int) value;
            _numericUpDown!.Minimum = value;
        }
    }

    public decimal Maximum
    {
        get => _numericUpDown!.Maximum;
        set
        {
            _trackBar!.Maximum = (int) value;
            _numericUpDown!.Maximum = value;
        }
    }


    public bool ThousandsSeparator
    {
        get => _numericUpDown!.ThousandsSeparator;
        set => _numericUpDown!.ThousandsSeparator = value;
    }

    public bool Hexadecimal
    {
        get => _numericUpDown!.Hexadecimal;
        set => _numericUpDown!.Hexadecimal = value;
    }

    public decimal Step
    {
        get => (int) _numericUpDown!.Increment;
        set
        {
            _numericUpDown!.Increment = value;
            _trackBar!.SmallChange = (int) value;
            _trackBar.LargeChange = (int) value;
        }
    }


    /// <summary>
    /// True when no synchronization is in progress; OnValueChanged acts only then.
    /// </summary>
    private bool IsUpdate => (_updateCount == 0);

    public TrackBarUpDownControl()
    {
        InitializeInnerControls();
        BackColor = Color.Transparent;
        _trackBar!.ValueChanged += OnValueChanged;
        // Scroll goes to the same handler, so one drag can pass through it both for Scroll and for
        // the track bar's ValueChanged.
        _trackBar.Scroll += OnValueChanged;
        _numericUpDown!.ValueChanged += OnValueChanged;
    }


    private void InitializeInnerControls()
    {
        // The track bar spans x 0 to 80 and stretches with the control; the numeric box starts at
        // x 85, is 65 wide and stays at the right edge.
        _trackBar = new()
        {
            Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
            AutoSize = false,
            Bounds = new Rectangle(0, 0, 80, DefaultControlHeight),
            TickFrequency = 0
        };

        _numericUpDown = new()
        {
            Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right,
            Location = new Point(85, 0),
            Width = NumericUpDowmDefaultWidth,
            DecimalPlaces = 0
        };

        Controls.AddRange(new Control[] { _trackBar, _numericUpDown });
    }


    private void OnValueChanged(object? sender, EventArgs args)
    {
        if (!IsUpdate)
        {
            return;
        }

        // Example: moving the track bar to 7 raises the count to 1 and sets the box to 7; the
        // box's own ValueChanged arrives while the count is 1 and returns at once. The count then
        // drops back to 0, and ValueChanged is raised once.
        SuspendUpdate();
        if (sender == _trackBar)
        {
            _numericUpDown!.Value = _trackBar!.Value;
        }
        if (sender == _numericUpDown)
        {
            _trackBar!.Value = (int) _numericUpDown!.Value;
        }
        ResumeUpdate();
        ValueChanged?.Invoke(this, args);
    }

    private void ResumeUpdate()
    {
        // Fails when resumes outnumber suspends, so the count never goes below zero.
        Verify.State.IsTrue(_updateCount > 0, "Called ResumeUpdate, but no call SuspendUpdate().");
        --_updateCount;
    }

    private void SuspendUpdate()
    {
        ++_updateCount;
    }
}
}
