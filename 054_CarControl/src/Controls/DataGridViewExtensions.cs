/*
 * Two setup helpers for a DataGridView: one turns on double buffering, the other scales row and
 * header heights to the current DPI.
 */
using System.Windows.Forms;


namespace CarControl.Controls
{
    public static class DataGridViewExtensions
    {
        public static void EnableDoubleBuffering(this DataGridView dataGridView)
        {
            Dalledor.Verify.Argument.IsNotNull(dataGridView, nameof(dataGridView));

            // DoubleBuffered is a protected Control property, so it is set through reflection with
            // NonPublic, Instance and SetProperty.
            typeof(DataGridView).InvokeMember("DoubleBuffered",
                                              System.Reflection.BindingFlags.NonPublic
                                              | System.Reflection.BindingFlags.Instance
                                              | System.Reflection.BindingFlags.SetProperty, null,
                                              dataGridView, new object[] { true });
        }
        public static void RescaleToDpi(this DataGridView dataGridView)
        {
            Dalledor.Verify.Argument.IsNotNull(dataGridView, nameof(dataGridView));

            // RowTemplate only affects rows created afterwards, so calling this after rows exist
            // leaves those rows at their old height. Each height passes through
            // DpiConverter.DefaultToCurrent.RescaleY.
            dataGridView.RowTemplate.Height = Dalledor.Framework.DpiConverter.DefaultToCurrent.RescaleY(dataGridView.RowTemplate.Height);
            dataGridView.RowTemplate.MinimumHeight = Dalledor.Framework.DpiConverter.DefaultToCurrent.RescaleY(dataGridView.RowTemplate.MinimumHeight);
            dataGridView.ColumnHeadersHeight = Dalledor.Framework.DpiConverter.DefaultToCurrent.RescaleY(dataGridView.ColumnHeadersHeight);
        }
    }
}
