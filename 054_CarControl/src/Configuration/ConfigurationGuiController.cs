/*
 * Holds a display name, tooltip text, icon and order number, and each setter raises its own change
 * event only when the stored value really changes, so subscribers can refresh just that piece.
 * Strings are compared by value and the icon by reference. Dispose is guarded so the virtual
 * Dispose(bool) hook, which subclasses override, runs at most once.
 */
using System;
using System.Drawing;

namespace CarControl.Configuration
{
    public class ConfigurationGuiController : IConfigurationGuiController, IDisposable
    {
        private string _displayName;
        private string _toolTipText;
        private Image _icon;

        /// <summary>
        /// Starts at -1 until a caller assigns an order; ToString shows it first, e.g. OrderId 3
        /// with DisplayName "Cameras" gives "3, Cameras".
        /// </summary>
        public int OrderId { get; set; } = -1;

        public event EventHandler DisplayNameChanged;
        protected virtual void OnDisplayNameChanged()
        {
            DisplayNameChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler IconChanged;
        protected virtual void OnIconChanged()
        {
            IconChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler ToolTipTextChanged;
        protected virtual void OnToolTipTextChanged()
        {
            ToolTipTextChanged?.Invoke(this, EventArgs.Empty);
        }

        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                // String inequality is by value, so assigning an equal string raises nothing.
                if (_displayName != value)
                {
                    _displayName = value;
                    OnDisplayNameChanged();
                }
            }
        }

        public string ToolTipText
        {
            get
            {
                return _toolTipText;
            }
            set
            {
                if (_toolTipText != value)
                {
                    _toolTipText = value;
                    OnToolTipTextChanged();
                }
            }
        }


        public Image Icon
        {
            get
            {
                return _icon;
            }
            set
            {
                // Comparison is by reference: assigning a different Image object with identical
                // pixels still raises IconChanged, while assigning the same object again does not.
                if (!ReferenceEquals(_icon, value))
                {
                    _icon = value;
                    OnIconChanged();
                }
            }
        }


        protected virtual void Dispose(bool disposing)
        {
        }

        private bool _isDisposed;
        public void Dispose()
        {
            if (!_isDisposed)
            {
                Dispose(true);
                _isDisposed = true;
            }
        }

        public override string ToString()
        {
            return $"{OrderId}, {DisplayName}";
        }
    }
}
