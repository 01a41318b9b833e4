/*
 * Adds write-back to the read-only grid controller. User edits arrive through the grid's
 * CellValuePushed event, which a derived class handles, and SaveChanges or SaveChangesAsync
 * persist them. AttachGrid wires this event together with the base CellValueNeeded and
 * CellStateChanged handlers.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;


namespace CarControl.Controls
{
    public abstract class BaseGridController<T> : BaseReadOnlyGridController<T>, IGridController<T> where T : IRowController
    {
        #region Public methods
        public abstract bool SaveChanges();
        public abstract Task<bool> SaveChangesAsync(CancellationToken cancellationToken);
        #endregion

        #region Constructors

        public BaseGridController(SynchronizationContext synchronizationContext = null) : base(synchronizationContext)
        {
        }

        #endregion

        #region Protected methods

        protected override void SetHandlers()
        {
            base.SetHandlers();

            Grid.CellValuePushed += OnCellValuePushed;
        }
        protected override void DisposingHandlers()
        {
            base.DisposingHandlers();

            // Removed here as well because AttachGrid calls DisposingHandlers before SetHandlers,
            // which keeps OnCellValuePushed from being subscribed twice.
            Grid.CellValuePushed -= OnCellValuePushed;
        }
        protected abstract void OnCellValuePushed(object sender, DataGridViewCellValueEventArgs e);

        #endregion
    }
}
