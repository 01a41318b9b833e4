/*
 * Edits one parameter/value string pair through two editable combo boxes: one offers every
 * OpenVinoParameter member and the other every OpenVinoValue member, and both still accept typed
 * text. Value reads the raw text of both boxes. Writing Value either selects a matching list item
 * or puts the string in as free text. Every text or selection change in either box is forwarded as
 * a Modified event, so the owner learns of edits without polling.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Recar2.Controls
{
    public partial class SetupOpenVinoParameter : UserControl
    {
        private readonly BindingList<Item<OpenVinoParameter>> _parameters;

        private readonly BindingList<Item<OpenVinoValue>> _values;

        public event EventHandler Modified;

        private void OnModified()
        {
            Modified?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The getter returns whatever each box shows, so typed text that matches no list item
        /// comes back unchanged.
        /// </summary>
        public KeyValuePair<string, string> Value
        {
            get => new KeyValuePair<string, string>(_cmbParameter.Text, _cmbValue.Text);

            set
            {
                // A key equal to an item's Value selects that item; any other key is written as
                // free text. Either path raises the box's change events, so one assignment can
                // fire Modified more than once.
                var parameter = _parameters.FirstOrDefault(x => string.Equals(x.Value, value.Key));
                if (parameter != null)
                {
                    _cmbParameter.SelectedItem = parameter;
                }
                else
                {
                    _cmbParameter.Text = value.Key;
                }

                var fillValue = _values.FirstOrDefault(x => string.Equals(x.Value, value.Value));
                if (fillValue != null)
                {
                    _cmbValue.SelectedItem = fillValue;
                }
                else
                {
                    _cmbValue.Text = value.Value;
                }
            }
        }

        public SetupOpenVinoParameter()
        {
            InitializeComponent();

            // Locks the designer size (374 x 46) as the smallest size the control can be resized
            // to.
            MinimumSize = Size;

            _parameters = new BindingList<Item<OpenVinoParameter>>();

            foreach (OpenVinoParameter parameter in Enum.GetValues(typeof(OpenVinoParameter)))
            {
                _parameters.Add(new Item<OpenVinoParameter>(parameter));
            }

            // Handlers are attached only after DataSource is set, so the selection made while
            // binding does not raise Modified.
            _cmbParameter.DataSource = _parameters;
            _cmbParameter.SelectedIndexChanged += _cmbParameter_SelectedIndexChanged;
            _cmbParameter.TextChanged += _cmbParameter_TextChanged;

            _values = new BindingList<Item<OpenVinoValue>>();

            foreach (OpenVinoValue value in Enum.GetValues(typeof(OpenVinoValue)))
            {
                _values.Add(new Item<OpenVinoValue>(value));
            }

            _cmbValue.DataSource = _values;
            _cmbValue.SelectedIndexChanged += _cmbValue_SelectedIndexChanged;
            _cmbValue.TextChanged += _cmbValue_TextChanged;
        }

        private void _cmbValue_TextChanged(object sender, EventArgs e)
        {
            OnModified();
        }

        private void _cmbValue_SelectedIndexChanged(object sender, EventArgs e)
        {
            OnModified();
        }

        private void _cmbParameter_TextChanged(object sender, EventArgs e)
        {
            OnModified();
        }

        private void _cmbParameter_SelectedIndexChanged(object sender, EventArgs e)
        {
            OnModified();
        }
    }
}
