/*
 * Works with a DataGridView attached through AttachGrid and exposed as Grid, updates it, and is
 * disposable.
 */
using System;
using System.Windows.Forms;

namespace CarControl.Controls
{
    public interface IVirtualGridController : IDisposable
    {
        DataGridView Grid { get; }

        void AttachGrid(DataGridView dataGridView);

        void Update();
    }
}
