using CarControl;

using Dalledor;

using System.Threading;
using System.Threading.Tasks;
using System.Linq;


namespace CarControl.Controls
{
    /// <summary>
    /// Определяет базовый класс контроллера грида с поддержкой журнала активности с RowStatus
    /// </summary>
    public abstract class BaseGridControllerSupportActionLog<T> : BaseGridController<T> where T : IChangeTrackingRowController
    {
        #region Properties

        public RowStatusActionLogWriter ActionLogWriter { get; }

        #endregion

        #region Constructors

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="actionLogWriter">Ссылка на интерфейс записи журнала активности</param>
        /// <param name="synchronizationContext"></param>
        public BaseGridControllerSupportActionLog(RowStatusActionLogWriter actionLogWriter, SynchronizationContext synchronizationContext = null) : base(synchronizationContext)
        {
            Verify.Argument.IsNotNull(actionLogWriter, nameof(actionLogWriter));

            ActionLogWriter = actionLogWriter;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Сохранить изменения
        /// </summary>
        /// <returns></returns>
        public override bool SaveChanges()
        {
            // Passes the whole collection to the writer. Choosing which rows changed is left to
            // the writer through each row's tracking state.
            return ActionLogWriter.Write(this.Collection.OfType<IChangeTrackingRowController>());
        }

        /// <summary>
        /// Сохранить изменения асинхронно
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public override async Task<bool> SaveChangesAsync(CancellationToken cancellationToken)
        {
            // ConfigureAwait(false) means the continuation may run off the UI thread, so callers
            // must marshal back before touching the grid.
            return await ActionLogWriter.WriteAsync(this.Collection.OfType<IChangeTrackingRowController>(), cancellationToken).ConfigureAwait(false);
        }

        #endregion
    }
}
