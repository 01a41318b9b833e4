/*
 * Drives a DataGridView that pulls its cell values from a row collection. A derived class builds
 * the columns, answers CellValueNeeded and loads rows in Reload or ReloadAsync, while this class
 * keeps the selected row index and controller in step with the grid's selection in both
 * directions. The expected order is construction, AttachGrid once, then loading and Update to size
 * the grid to the collection; Dispose unhooks handlers, disposes the grid and empties the
 * collection. With a SynchronizationContext, the collection is the locking variant and grid work
 * and events go through that context; without one everything runs on the caller's thread.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Threading.Tasks;

using Dalledor.Framework;


namespace CarControl.Controls
{
    public abstract class BaseReadOnlyGridController<T> : IRefreshableGridController<T>,
                                                          IGridControllerAbilitySelect<T>
                                                              where T : IRowController
    {
        #region Public properties

        public event EventHandler SelectedControllerChanged;

        #region ISynchronizationContext

        public SynchronizationContext SynchronizationContext { get; protected set; }

        #endregion ISynchronizationContext

        #region IGridController

        public DataGridView Grid { get; protected set; }

        #endregion IGridController

        #region ICollectionController

        IRowCollection IRefreshableGridController.Collection => Collection;
        IRowCollection<T> IRefreshableGridController<T>.Collection => Collection;
        public BaseRowCollection<T> Collection { get; protected set; }

        #endregion ICollectionController

        #region IGridControllerAbilitySelect<T>

        /// <summary>
        /// Setting from code goes through SetSelectedRowIndex with isOutside true, so the grid's
        /// selection is moved to match; an index at or above Count becomes -1.
        /// </summary>
        public virtual Int32 SelectedRowIndex { get => _selectedRowIndex; set => SetSelectedRowIndex(value, true); }
        public virtual T SelectedController
        {
            // Whenever the index is negative, callers get default even if the field still holds an
            // earlier controller.
            get => (SelectedRowIndex < 0) ? default : _selectedController;
            set
            {
                if (value is null)
                {
                    SetSelectedController(-1, true);
                }
                else
                {
                    // IndexOf here is the reference-equality extension from
                    // RowCollectionExtensions, so a controller that is not in the collection
                    // yields -1 and clears the selection.
                    SetSelectedController(Collection.IndexOf(value), true);
                }
            }
        }

        #endregion IGridControllerAbilitySelect<T>

        #region IDisposable

        public Boolean IsDisposed { get; protected set; }

        #endregion IDisposable

        #endregion Public properties

        #region Public methods

        public BaseReadOnlyGridController(SynchronizationContext synchronizationContext = null)
        {
            _selectedRowIndex = -1;

            SynchronizationContext = synchronizationContext;

            // Must run in the constructor because it creates Collection and the three invoke
            // delegates that Update and the selection setters call.
            ConfigurationForSynchronizationContext();
        }

        #region IDisposable

        public virtual void Dispose()
        {
            if (IsDisposed)
            {
                return;
            }

            if (Grid != null)
            {
                // From AttachGrid on, the grid belongs to this controller and is disposed here
                // after its handlers are removed.
                DisposingHandlers();
                Grid.Dispose();
                Grid = null;
            }

            // Neither collection type raises Removed events on Clear.
            Collection.Clear();

            IsDisposed = true;
        }

        #endregion IDisposable

        #region IGridController

        public virtual void AttachGrid(DataGridView dataGridView)
        {
            Dalledor.Verify.Argument.IsNotNull(dataGridView, nameof(dataGridView));

            if (Grid == null)
            {
                Grid = dataGridView;
            }
            else
            {
                throw new InvalidOperationException("DataGridView already attached");
            }

            // Removing before adding means SetHandlers never leaves a handler subscribed twice;
            // removing a handler that was never added does nothing.
            DisposingHandlers();
            // Columns are built before the handlers are hooked, so events raised while columns are
            // created do not reach the derived class.
            BuildColumns();
            SetHandlers();
        }

        #endregion IGridController

        #region ICollectionController

        public abstract void Reload();
        public abstract Task ReloadAsync(CancellationToken cancellationToken);

        #endregion ICollectionController

        public virtual void Update()
        {
            // Requires AttachGrid first. With a SynchronizationContext the row rebuild uses Send,
            // so this call blocks until the context has run UpdateRows.
            Dalledor.Verify.Argument.IsNotNull(this.Grid, nameof(this.Grid));

            _updateSynchInvoke();
        }

        #endregion Public methods

        #region Protected methods

        protected virtual void SetHandlers()
        {
            Grid.CellValueNeeded += OnCellValueNeeded;
            Grid.CellStateChanged += OnCellStateChanged;
        }

        protected virtual void DisposingHandlers()
        {
            Grid.CellValueNeeded -= OnCellValueNeeded;
            Grid.CellStateChanged -= OnCellStateChanged;
        }

        protected abstract void BuildColumns();
        protected abstract void OnCellValueNeeded(Object sender, DataGridViewCellValueEventArgs e);
        protected virtual void OnCellStateChanged(Object sender, DataGridViewCellStateChangedEventArgs e)
        {
            // The grid also reports the cell that loses its selection (ClearSelection does so on
            // .NET); only the cell that gains it is taken, so the old row is not selected again.
            if (e.StateChanged == DataGridViewElementStates.Selected && e.Cell.Selected)
            {
                // Both calls pass isOutside false so the selection is not pushed back into the
                // grid that just reported it. SetSelectedController already writes the index, so
                // the second call normally finds nothing to change.
                SetSelectedController(e.Cell.RowIndex, false);
                SetSelectedRowIndex(e.Cell.RowIndex, false);
            }
        }

        #endregion Protected methods

        #region Private methodss/methods

        private void SelectedControllerChangedInvoke()
        {
            // Without an attached, live grid the event is dropped, so subscribers hear nothing
            // before AttachGrid or after Dispose.
            if (Grid is null || Grid.IsDisposed)
            {
                return;
            }

            SelectedControllerChanged?.Invoke(this, EventArgs.Empty);
        }
        private void SetSelectedRowIndex(Int32 rowIndex, Boolean isOutside = false)
        {
            Int32 value = -1;

            // Example: with 5 rows, 7 becomes -1 and 3 stays 3. The grid and the event are touched
            // only on a real change.
            if (rowIndex < Collection.Count)
            {
                value = rowIndex;
            }

            if (_selectedRowIndex != value)
            {
                _selectedRowIndex = value;

                if (isOutside)
                {
                    _setSelectedGridRowInvoke();
                }

                _selectedControllerChangedInvoke();
            }
        }
        private void SetSelectedController(Int32 rowIndex, Boolean isOutside = false)
        {
            Int32 index = -1;

            if (rowIndex >= 0 && rowIndex < Collection.Count)
            {
                index = rowIndex;
            }

            T controller = (index == -1) ? default : Collection[index];

            // The change test compares the hash codes of the old and new controller, with null
            // standing for no controller. Equal hashes leave the index, the grid and the event
            // untouched.
            if (_selectedController?.GetHashCode() != controller?.GetHashCode())
            {
                _selectedController = controller;
                _selectedRowIndex = index;

                if (isOutside)
                {
                    _setSelectedGridRowInvoke();
                }

                _selectedControllerChangedInvoke();
            }
        }
        private void SetSelectedGridRow()
        {
            if (Grid is null || Grid.IsDisposed)
            {
                return;
            }

            // Clearing first leaves at most one selected cell; with no selected row the grid ends
            // with no selection.
            Grid.ClearSelection();

            if (_selectedRowIndex >= 0)
            {
                // Keeps the user's current column, or the first column when there is no current
                // cell. Example: current cell in column 2 and selected row 4 give Grid[2, 4].
                Int32 columnIndex = (Grid.CurrentCell is null) ? 0 : Grid.CurrentCell.ColumnIndex;
                DataGridViewCell cell = Grid[columnIndex, _selectedRowIndex];

                // Setting CurrentCell raises CellStateChanged, which re-enters
                // SetSelectedController with the same row and finds no change, so there is no
                // loop. A cell in edit mode is left as it is.
                if (!cell.Selected && !cell.IsInEditMode)
                {
                    Grid.CurrentCell = cell;
                    cell.Selected = true;
                }
            }
        }
        private void UpdateRows()
        {
            if (Grid is null || Grid.IsDisposed)
            {
                return;
            }

            Grid.Rows.Clear();
            // After Clear, any rows the grid keeps, such as the new-row placeholder, are counted
            // on top of one row per item. Example: 10 items and one leftover row give RowCount 11.
            Grid.RowCount = Collection.Count + Grid.RowCount;
        }
        private void ConfigurationForSynchronizationContext()
        {
            if (SynchronizationContext is null)
            {
                // Without a context the three delegates call the methods directly on the calling
                // thread.
                Collection = new BaseUnsafeRowCollection<T>();

                _selectedControllerChangedInvoke = new Action(SelectedControllerChangedInvoke);
                _setSelectedGridRowInvoke = new Action(SetSelectedGridRow);
                _updateSynchInvoke = new Action(UpdateRows);
            }
            else
            {
                Collection = new BaseRowSafeCollection<T>(SynchronizationContext);

                // Selection and event work is queued with Post to run later on the context's
                // thread, unlike the row rebuild, which waits.
                _selectedControllerChangedInvoke = () => SynchronizationContext.Post((x) => { SelectedControllerChangedInvoke(); }, null);
                _setSelectedGridRowInvoke = () => SynchronizationContext.Post((x) => { SetSelectedGridRow(); }, null);
                _updateSynchInvoke = () => SynchronizationContext.Send((x) => { UpdateRows(); }, null);
            }
        }

        #endregion Private methodss/methods

        #region Fields

        private Int32 _selectedRowIndex;
        private T _selectedController;
        private Action _selectedControllerChangedInvoke;
        private Action _setSelectedGridRowInvoke;
        private Action _updateSynchInvoke;

        #endregion Fields
    }
}
