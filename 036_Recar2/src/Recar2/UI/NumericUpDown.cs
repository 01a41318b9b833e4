/*
 * A numeric up-down that keeps its set back color while Value equals DefaultValue and shows
 * AltBackColor (Bisque by default) otherwise; changing the value, the default or the back color
 * recomputes the color shown.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace Recar2.UI
{
    public class NumericUpDown : System.Windows.Forms.NumericUpDown
    {
        private decimal _defaultValue;
        private Color _backColor;

        [DefaultValue(0)]
        public decimal DefaultValue
        {
            get => _defaultValue;

            set
            {
                _defaultValue = value;
                UpdateBackColor();
            }
        }

        public void SetDefault()
        {
            // Assigning Value goes through the base setter, so a DefaultValue outside
            // Minimum..Maximum throws here.
            Value = DefaultValue;
        }

        public Color AltBackColor { get; set; }
        public override Color BackColor
        {
            get => _backColor;

            set
            {
                _backColor = value;
                UpdateBackColor();
            }
        }

        public NumericUpDown()
        {
            AltBackColor = Color.Bisque;
        }

        protected override void OnValueChanged(EventArgs args)
        {
            UpdateBackColor();
            base.OnValueChanged(args);
        }

        private void UpdateBackColor()
        {
            // Example: with DefaultValue 5, Value 5 shows the stored back color and Value 6 shows
            // AltBackColor.
            base.BackColor = Value == DefaultValue ?
                _backColor :
                AltBackColor;
        }
    }
}
