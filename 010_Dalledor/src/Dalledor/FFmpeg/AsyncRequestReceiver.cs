using System;

namespace Dalledor.FFmpeg
{
    #region AsyncRequestReceiver<T> class

    /// <summary>
    /// Receiver of asynchronous requests
    /// </summary>
    public class AsyncRequestReceiver<T>
        where T : class, IAsyncRequest
    {
        /// <summary>
        /// Gets the request that was posted asynchronously and that's about to become active
        /// </summary>
        public T Pending { get; private set; }

        /// <summary>
        /// Gets the current active request or null if none
        /// </summary>
        public T Active { get; private set; }

        #region SetActive method

        /// <summary>
        /// Replacing the active request cancels the old one; setting the same request again does
        /// nothing.
        /// </summary>
        private void SetActive(T request)
        {
            if (!ReferenceEquals(Active, request))
            {
                // the current active request is canceled by a different request
                Active?.TryNotifyCanceled();

                Active = request;
            }
        }

        #endregion

        #region SetPending method

        /// <summary>
        /// A newer post cancels the pending request it replaces, so at most one waits at a time.
        /// </summary>
        private void SetPending(T request)
        {
            if (!ReferenceEquals(Pending, request))
            {
                // request is canceled by a different request
                Pending?.TryNotifyCanceled();

                Pending = request;
            }
        }

        #endregion

        #region TryActivate method

        /// <summary>
        /// Try to activate a request.
        /// Attempts to set as active a pending request. In that case the pending request is consumed and it will be returned.
        /// Otherwise no request is active and no request is returned (no further action is required)
        /// </summary>
        public T TryActivate()
        {
            // Moves the pending request to active; SetActive cancels any request still active.
            var pending = Pending;
            if (pending != null)
            {
                SetActive(pending);
                Pending = null;

                return pending;
            }
            else
            {
                return null;
            }
        }

        #endregion

        #region Post method

        /// <summary>
        /// Post a request to this receiver
        /// </summary>
        public void Post(T request)
        {
            // Order matters: pending is stored first, then the running request is canceled,
            // leaving nothing active until TryActivate.
            SetPending(request);  // sets to pending state, that must be activated by calling TryActivate
            SetActive(null);  // cancels the current request
        }

        #endregion

        #region CancelPending method

        /// <summary>
        /// Cancels the pending request, if any.
        /// </summary>
        public void CancelPending()
        {
            SetPending(null);
        }

        #endregion

        #region TryNotifyCompleted method

        /// <summary>
        /// Method to be called when a request has been completed (successfully or not) and
        /// discards the request, allowing to execute a new one. The notification is made only
        /// if the request is the active one in this receiver. If the specified request is not
        /// the active one, the return value is <see cref="AsyncRequestCompletion.Terminated"/>
        /// indicating that no further action is required.
        /// </summary>
        public AsyncRequestCompletion TryNotifyCompleted(T request)
        {
            // Reports from stale requests are ignored and return Terminated so the caller does
            // nothing more.
            if (ReferenceEquals(Active, request))
            {
                switch (request.TryNotifyCompleted())
                {
                    case AsyncRequestCompletion.Completed:
                        Active = null;
                        return AsyncRequestCompletion.Completed;
                    case AsyncRequestCompletion.MoreRequired:
                        return AsyncRequestCompletion.MoreRequired;
                    // A request that ends itself is treated as finished, so the receiver reports
                    // Completed and frees the slot.
                    case AsyncRequestCompletion.Terminated:
                        Active = null;
                        return AsyncRequestCompletion.Completed;
                    default:
                        return AsyncRequestCompletion.Terminated;
                }
            }
            else
            {
                return AsyncRequestCompletion.Terminated;
            }
        }

        #endregion

        #region TryNotifyCanceled method

        /// <summary>
        /// Method to be called when a request has been canceled and
        /// discards the request, allowing to execute a new one.
        /// The notification is made only if the request is the active one
        /// in this receiver. Returns false if no request is active
        /// </summary>
        public bool TryNotifyCanceled()
        {
            var active = Active;
            if (active != null)
            {
                // Active is cleared before notifying, so the request's handlers see the receiver
                // already idle.
                Active = null;
                return active.TryNotifyCanceled();
            }
            else
            {
                return false;
            }
        }

        #endregion

        #region TryNotifyFailed method

        /// <summary>
        /// Method to be called when a request has failed and
        /// discards the request, allowing to execute a new one. The notification
        /// is made only if the request is the active one in this receiver.
        /// Returns false if no request is active
        /// </summary>
        public bool TryNotifyFailed(Exception exception)
        {
            var active = Active;
            if (active != null)
            {
                Active = null;
                return active.TryNotifyError(exception);
            }
            else
            {
                return false;
            }
        }

        #endregion
    }

    #endregion
}
