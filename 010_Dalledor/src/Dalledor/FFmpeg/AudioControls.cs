/*
 * Holds playback volume, pan and mute state, and raises Changed after any of them actually
 * changes. The Volume and Pan setters check the range through Verify before assigning. Setting a
 * value equal to the current one raises nothing, because each setter compares first.
 */
using System;

namespace Dalledor.FFmpeg;

public class AudioControls
{
    private float _volume; // 0.0 = Min, 1.0 = Max
    private float _pan; // -1.0 = Left, 0.0 = Center, 1.0 = Right
    private bool _isMuted;

    public event EventHandler Changed;

    protected virtual void OnChanged(EventArgs e)
    {
        Changed?.Invoke(this, e);
    }

    /// <summary>
    /// The defaults are full volume, centered pan and unmuted.
    /// </summary>
    public AudioControls()
    {
        _volume = 1.0f;
        _pan = 0.0f;
        _isMuted = false;
    }

    public float Volume
    {
        get => _volume;
        set
        {
            // The range check comes before the comparison, so an out-of-range value is refused
            // even when it would change nothing.
            Verify.Argument.IsInRange(0.0f, value, 1.0f, nameof(value));

            if (_volume != value)
            {
                _volume = value;
                OnChanged(EventArgs.Empty);
            }
        }
    }

    public float Pan
    {
        get => _pan;
        set
        {
            Verify.Argument.IsInRange(-1.0f, value, 1.0f, nameof(value));

            if (_pan != value)
            {
                _pan = value;
                OnChanged(EventArgs.Empty);
            }
        }
    }

    public bool IsMuted
    {
        get => _isMuted;
        set
        {
            if (_isMuted != value)
            {
                _isMuted = value;
                OnChanged(EventArgs.Empty);
            }
        }
    }
}
