/*
 * Adds selection to a grid controller: a selected row index and an event for its changes.
 */
using System;

namespace CarControl.Controls
{
    public interface IGridControllerAbilitySelect
    {
        event EventHandler SelectedControllerChanged;
        int SelectedRowIndex { get; }
    }
}
