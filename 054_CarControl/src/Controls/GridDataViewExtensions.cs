/*
 * A button column whose cells can be switched off. A disabled cell is made read-only and paints
 * its own grey, disabled-looking button, while an enabled cell paints exactly like a normal
 * DataGridViewButtonCell. The column installs the custom cell as its CellTemplate, so each cell
 * the grid creates for it has the Enabled switch.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace CarControl.Controls
{
    /// <summary>
    /// Определяет колонку типа кнопка с поддержкой включения/выключения
    /// </summary>
    public class DataGridViewCustomButtonColumn : DataGridViewButtonColumn
    {
        #region Constructors

        public DataGridViewCustomButtonColumn()
        {
            this.CellTemplate = new DataGridViewCustomButtonCell();
        }

        #endregion Constructors
    }

    /// <summary>
    /// Определяет ячейку колонки типа кнопка
    /// </summary>
    public class DataGridViewCustomButtonCell : DataGridViewButtonCell
    {
        #region Properties

        public Boolean Enabled
        {
            get => _enabledValue;
            set
            {
                if (_enabledValue != value)
                {
                    _enabledValue = value;
                    // ReadOnly is kept as the inverse of Enabled and is written only on a real
                    // change.
                    ReadOnly = !_enabledValue;
                }
            }
        }

        #endregion Properties

        #region Constructors

        public DataGridViewCustomButtonCell()
        {
            _enabledValue = true;
        }

        #endregion Constructors

        #region Base

        public override Object Clone()
        {
            DataGridViewCustomButtonCell dataGridViewCell = (DataGridViewCustomButtonCell)base.Clone();
            // Copies Enabled onto the clone so that a disabled state set on a template reaches the
            // cells cloned from it.
            dataGridViewCell.Enabled = Enabled;
            return dataGridViewCell;
        }

        #endregion Base

        #region Protected methods

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates elementState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            if (!_enabledValue)
            {
                if (paintParts.HasFlag(DataGridViewPaintParts.Background))
                {
                    // The background uses the selection color when the element state includes
                    // Selected, so a selected disabled cell still shows as selected.
                    using (SolidBrush cellBackground = new SolidBrush(elementState.HasFlag(DataGridViewElementStates.Selected) ? cellStyle.SelectionBackColor : cellStyle.BackColor))
                    {
                        graphics.FillRectangle(cellBackground, cellBounds);
                    }
                }

                if (paintParts.HasFlag(DataGridViewPaintParts.Border))
                {
                    PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);
                }

                Rectangle buttonArea = cellBounds;
                // BorderWidths returns the left, top, right and bottom widths in X, Y, Width and
                // Height. The button area is shifted by the left and top widths and shrunk by the
                // right and bottom widths. Example: 1-pixel borders on a 100 by 22 cell at (0,0)
                // give (1,1) with size 99 by 21.
                Rectangle buttonAdjustment = BorderWidths(advancedBorderStyle);
                buttonArea.X += buttonAdjustment.X;
                buttonArea.Y += buttonAdjustment.Y;
                buttonArea.Height -= buttonAdjustment.Height;
                buttonArea.Width -= buttonAdjustment.Width;
                ButtonRenderer.DrawButton(graphics, buttonArea, System.Windows.Forms.VisualStyles.PushButtonState.Disabled);

                // A caption is drawn only for string values, in GrayText with the grid's font.
                if (formattedValue is String)
                {
                    TextRenderer.DrawText(graphics, (String)formattedValue, this.DataGridView.Font, buttonArea, SystemColors.GrayText);
                }
            }
            else
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
            }
        }

        #endregion Protected methods

        #region Fields

        private Boolean _enabledValue;

        #endregion Fields
    }
}
