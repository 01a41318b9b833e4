/*
 * A check box that shows its normal back color while Checked equals DefaultChecked and switches to
 * AltBackColor (Bisque unless changed) whenever the two differ.
 */
namespace Recar2.UI
{
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;

    public class CheckBox : System.Windows.Forms.CheckBox
    {
        private bool _defaultChecked;
        private Color _backColor;

        [DefaultValue(false)]
        public bool DefaultChecked
        {
            get => _defaultChecked;

            set
            {
                _defaultChecked = value;
                UpdateBackColor();
            }
        }

        public void SetDefault()
        {
            Checked = DefaultChecked;
        }

        public Color AltBackColor { get; set; }
        /// <summary>
        /// The getter returns the stored color rather than the one shown, so reading BackColor
        /// never yields AltBackColor.
        /// </summary>
        public override Color BackColor
        {
            get => _backColor;

            set
            {
                _backColor = value;
                UpdateBackColor();
            }
        }

        public CheckBox()
        {
            AltBackColor = Color.Bisque;
        }

        protected override void OnCheckedChanged(EventArgs args)
        {
            // Recolors before the base raises CheckedChanged, so handlers already see the updated
            // color.
            UpdateBackColor();
            base.OnCheckedChanged(args);
        }

        private void UpdateBackColor()
        {
            base.BackColor = Checked == DefaultChecked ?
                _backColor :
                AltBackColor;
        }
    }
}
