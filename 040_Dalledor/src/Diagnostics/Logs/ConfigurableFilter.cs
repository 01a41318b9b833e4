using System;

namespace Dalledor.Diagnostics.Logs;

/// <summary>
/// Filter to filter LogEvents and Log items.
/// </summary>
public sealed class ConfigurableFilter : BaseFilter
{
    /// <summary>Occurs when filter changed.</summary>
    public event EventHandler? Changed;

    private bool _fatal;
    private bool _warning;
    private bool _debug;
    private bool _error;
    private bool _info;
    private bool _trace;

    private bool _allowAllLoggers;
    private string[] _allowedLoggers;

    /// <summary>
    /// Initializes a new instance of the <see cref="ConfigurableFilter"/> class.
    /// </summary>
    public ConfigurableFilter()
    {
        // By default every level, every logger and every timestamp passes.
        _fatal = true;
        _warning = true;
        _debug = true;
        _error = true;
        _info = true;
        _trace = true;
        
        _allowAllLoggers = true;
        // Used only when AllowAllLoggers is false. The default list matches only the logger named
        // "root".
        _allowedLoggers = new string[] { "root" };

        _minDate = DateTimeOffset.MinValue;
        _maxDate = DateTimeOffset.MaxValue;
    }

    private void OnChanged()
    {
        // Raised only when a value really changes. Setters that get the same value skip it.
        Changed?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Filter for LogEvents interface.
    /// </summary>
    /// <returns>Result of the filter.</returns>
    public override FilterResult Filter(LogEvent item)
    {
        Verify.Argument.IsNotNull(item, nameof(item));

        // The logger-name check runs first, so a name mismatch denies before the date or level is
        // looked at.
        if (!_allowAllLoggers)
        {
            bool allowed = false;
            foreach (string name in _allowedLoggers)
            {
                // An empty pattern would make pos -1, and indexing with it throws.
                int pos = name.Length - 1;
                if (name[pos] != '*') // exact name
                {
                    if (item.LoggerName == name)
                    {
                        allowed = true;
                        break;
                    }
                }
                else if (item.LoggerName.StartsWith(name[..pos]))
                {
                    allowed = true;
                    break;
                }
            }

            // No pattern matched, so the event is denied.
            if (!allowed)
            {
                return FilterResult.Deny;
            }
        }

        // Filter by date.
        if (item.Timestamp < _minDate)
        {
            return FilterResult.Deny;
        }
        if (item.Timestamp > _maxDate)
        {
            return FilterResult.Deny;
        }

        // Filter by level.
        if (item.Level == Level.Fatal)
        {
            if (!_fatal)
            {
                return FilterResult.Deny;
            }
        }
        else if (item.Level == Level.Error)
        {
            if (!_error)
            {
                return FilterResult.Deny;
            }
        }
        else if (item.Level == Level.Warn)
        {
            if (!_warning)
            {
                return FilterResult.Deny;
            }
        }
        else if (item.Level == Level.Info)
        {
            if (!_info)
            {
                return FilterResult.Deny;
            }
        }
        else if (item.Level == Level.Debug)
        {
            if (!_debug)
            {
                return FilterResult.Deny;
            }
        }
        else if (item.Level == Level.Trace)
        {
            if (!_trace)
            {
                return FilterResult.Deny;
            }
        }

        // Passing every check gives Neutral, not Allow, so later filters still decide.
        return FilterResult.Neutral;
    }

    private DateTimeOffset _minDate;
    
    /// <summary>
    /// Gets or sets filter minimun date.
    /// </summary>
    public DateTimeOffset MinDate 
    { 
        get { return _minDate; }
        set
        { 
            // An equal value returns early so that Changed is not raised.
            if (_minDate == value)
                return;
            _minDate = value; 
            OnChanged();
        }
    }
    
    private DateTimeOffset _maxDate;
    
    /// <summary>
    /// Gets or sets filter maximum date.
    /// </summary>
    public DateTimeOffset MaxDate 
    {
        get { return _maxDate; }
        set
        {
            // An equal value returns early so that Changed is not raised.
            if (_maxDate == value)
                return;
            _maxDate = value; 
            OnChanged();
        }
    }

    /// <summary>
    /// All flag setters share this helper, so Changed fires once per real change.
    /// </summary>
    private void UpdateFlag(ref bool field, bool value)
    {
        if (field == value)
            return;
        
        field = value;
        OnChanged();
    }
    
    /// <summary>
    /// Gets or sets allow flag for all loggers val indicates whether to use <see cref="AllowedLoggers"/> withs specified collection of loggers. 
    /// </summary>
    public bool AllowAllLoggers 
    {
        get { return _allowAllLoggers; }
        set
        { 
            UpdateFlag(ref _allowAllLoggers, value);
        }
    }
    
    /// <summary>
    /// Gets or sets collection of allowed loggers names to filter. Default is root logger.
    /// </summary>
    public string[] AllowedLoggers 
    {
        get { return _allowedLoggers; }
        set
        {
            Verify.Argument.IsNotNull(value, nameof(value));
            
            // Compares by reference, so assigning a new array with the same names still raises
            // Changed.
            if (_allowedLoggers == value)
                return;
            // The array is kept as given, not copied, so changing its elements later changes
            // filtering without raising Changed.
            _allowedLoggers = value; 
            OnChanged();
        }
    }
    
    /// <summary>
    /// Gets or sets whether to allow or deny all fatal log items.
    /// </summary>
    public bool Fatal 
    {
        get { return _fatal; }
        set
        {
            UpdateFlag(ref _fatal, value); 
        }
    }
    
    /// <summary>
    /// Gets or sets whether to allow or deny all error log items.
    /// </summary>
    public bool Error 
    {
        get { return _error; } 
        set
        {
            UpdateFlag(ref _error, value);
        }
    }
    
    /// <summary>
    /// Gets or sets whether to allow or deny all warning log items.
    /// </summary>
    public bool Warning
    {
        get { return _warning; } 
        set
        {
            UpdateFlag(ref _warning, value);
        }
    }
    
    /// <summary>
    /// Gets or sets whether to allow or deny all debug log items.
    /// </summary>
    public bool Debug
    {
        get { return _debug; } 
        set
        {
            UpdateFlag(ref _debug, value); 
        }
    }
    
    /// <summary>
    /// Gets or sets whether to allow or deny all trace log items.
    /// </summary>
    public bool Trace
    {
        get { return _trace; } 
        set
        {
            UpdateFlag(ref _trace, value); 
        }
    }

    /// <summary>
    /// Gets or sets whether to allow or deny all info log items.
    /// </summary>
    public bool Info
    {
        get { return _info; } 
        set
        {
            UpdateFlag(ref _info, value); 
        }
    }
}
