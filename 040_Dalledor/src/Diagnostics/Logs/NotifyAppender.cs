namespace Dalledor.Diagnostics.Logs
{
    using System.Drawing;
    using System.Drawing.Text;

    /// <summary>
    /// Предоставляет аппендер, выводящий лог в виде всплывающих в углу экрана сообщений.
    /// </summary>
    public class NotifyAppender : Appender
    {
        /// <summary>
        /// Created once in the constructor and reused for every event. OnClose sets it to null, and
        /// Append and Font assume it still exists.
        /// </summary>
        private NotifyForm _notifyForm;
        /// <summary>
        /// The shorter overloads default these to SystemDefault effects and BottomRight.
        /// </summary>
        private readonly ShowHideMethod _showMethod;
        private readonly ShowHideMethod _hideMethod;
        private readonly NotifyPosition _position;
        private readonly object _sync = new object();

        /// <summary>
        /// Создание нового аппендера, выводящего всплывающие уведомления.
        /// </summary>
        /// <param name="notifyTimeout"> Показывает, сколько времени будет показываться каждое уведомление. </param>
        /// <param name="showMethod"> Определяет эффект разворачивающихся уведомлений. </param>
        /// <param name="hideMethod"> Определяет эффект сворачивающихся уведомлений. </param>
        /// <param name="notifyPosition"> Определяет, в каком углу будут появляться уведомления. </param>
        public NotifyAppender(int notifyTimeout, ShowHideMethod showMethod, ShowHideMethod hideMethod, NotifyPosition notifyPosition)
        {
            // NotifyTimeout is get-only, so this is the one place it is set, and every overload
            // funnels here.
            NotifyTimeout = notifyTimeout;
            _showMethod = showMethod;
            _hideMethod = hideMethod;
            _position = notifyPosition;
            // The form is built and prepared up front rather than on the first event.
            _notifyForm = new NotifyForm(showMethod, hideMethod, notifyPosition);
            _notifyForm.Prepare();
        }

        /// <summary>
        /// Создание нового аппендера, выводящего всплывающие уведомления.
        /// </summary>
        /// <param name="notifyTimeout"> Показывает, сколько времени будет показываться каждое уведомление. </param>
        /// <param name="showHideMethod"> Определяет эффект разворачивающихся и сворачивающихся уведомлений. </param>
        /// <param name="notifyPosition"> Определяет, в каком углу будут появляться уведомления. </param>
        public NotifyAppender(int notifyTimeout, ShowHideMethod showHideMethod, NotifyPosition notifyPosition)
            : this(notifyTimeout, showHideMethod, showHideMethod, notifyPosition)
        {
        }

        /// <summary>
        /// Создание нового аппендера, выводящего всплывающие уведомления.
        /// </summary>
        /// <param name="notifyTimeout"> Показывает, сколько времени будет показываться каждое уведомление. </param>
        /// <param name="notifyPosition"> Определяет, в каком углу будут появляться уведомления. </param>
        public NotifyAppender(int notifyTimeout, NotifyPosition notifyPosition)
            : this(notifyTimeout, ShowHideMethod.SystemDefault, ShowHideMethod.SystemDefault, notifyPosition)
        {
        }

        /// <summary>
        /// Создание нового аппендера, выводящего всплывающие уведомления.
        /// </summary>
        /// <param name="notifyTimeout"> Показывает, сколько времени будет показываться каждое уведомление. </param>
        /// <param name="showHideMethod"> Определяет эффект разворачивающихся и сворачивающихся уведомлений. </param>
        public NotifyAppender(int notifyTimeout, ShowHideMethod showHideMethod)
            : this(notifyTimeout, showHideMethod, showHideMethod, NotifyPosition.BottomRight)
        {
        }

        /// <summary>
        /// Создание нового аппендера, выводящего всплывающие уведомления.
        /// </summary>
        /// <param name="notifyTimeout"> Показывает, сколько времени будет показываться каждое уведомление. </param>
        public NotifyAppender(int notifyTimeout)
            : this(notifyTimeout, ShowHideMethod.SystemDefault, ShowHideMethod.SystemDefault, NotifyPosition.BottomRight)
        {
        }

        /// <summary>
        /// Создание нового аппендера, выводящего всплывающие уведомления.
        /// </summary>
        public NotifyAppender()
            : this(5000, ShowHideMethod.SystemDefault, ShowHideMethod.SystemDefault, NotifyPosition.BottomRight)
        {
        }

        /// <summary>
        /// Используемые шрифт.
        /// </summary>
        public Font Font
        {
            // Forwards to the form, so it works only before OnClose.
            get { return _notifyForm.Font; }
            set { _notifyForm.Font = value; }
        }

        /// <summary>
        /// Время показа всплывающих уведомлений.
        /// </summary>
        public int NotifyTimeout { get; }

        /// <summary>
        /// Отобразить новое уведомление, соотвествующее переданному событию.
        /// </summary>
        protected override void Append(LogEvent logEvent) => _notifyForm.Update(logEvent, NotifyTimeout);

        /// <summary>
        /// Закрыть аппендер.
        /// </summary>
        protected override void OnClose()
        {
            // The null check makes a second close a no-op.
            if (_notifyForm != null)
            {
                // Closed before disposal, then dropped so the form is not touched again.
                _notifyForm.Close();
                _notifyForm.Dispose();
                _notifyForm = null;
            }
        }
    }
}
