using TeachMe.Application.Events;
using System;

namespace TeachMe.Application
{
    /// <summary>
    /// Shared state between a background worker and its UI: cancel and exit flags plus status
    /// notifications.
    /// </summary>
    public abstract class ThreadWorkerData
    {
        /// <summary>
        /// Invoked when background thread wants to update status information.
        /// </summary>
        public event EventHandler<StatusUpdateEventArgs> StatusUpdate = null;

        /// <summary>
        /// Invoked when thread is running and user wants to exit procedure.
        /// </summary>
        public event EventHandler<EventArgs> ThreadExit = null;

        /// <summary>
        /// Indicates whether user wants to cancel the running procedure or not.
        /// </summary>
        public bool Canceled { get; private set; }

        /// <summary>
        /// Indicates whether user wants to exit or not.
        /// </summary>
        public bool Exiting { get; private set; }

        /// <summary>
        /// Performs event manually.
        /// </summary>
        /// <param name="e"></param>
        protected void InvokeThreadExit(EventArgs e)
        {
            // Copying the delegate first prevents a race where the last handler unsubscribes
            // between the null check and the call.
            var copy = ThreadExit;
            if (copy != null)
            {
                copy(this, e);
            }
        }

        /// <summary>
        /// Performs event manually.
        /// </summary>
        /// <param name="e"></param>
        protected void InvokeStatusUpdate(StatusUpdateEventArgs e)
        {
            var copy = StatusUpdate;
            if (copy != null)
            {
                copy(this, e);
            }
        }

        /// <summary>
        /// Indicates that user wants to cancel the running procedure.
        /// </summary>
        public void Cancel()
        {
            // Only sets a flag; the worker must poll Canceled itself.
            Canceled = true;
        }

        /// <summary>
        /// Indicates that user wants to exit.
        /// </summary>
        public void Exit()
        {
            // Sets the flag before raising ThreadExit, so handlers already see Exiting as true.
            Exiting = true;
            InvokeThreadExit(EventArgs.Empty);
        }

        /// <summary>
        /// Parent should be informed in hardly.
        /// </summary>
        /// <param name="value"></param>
        public void UpdateStatus(string value)
        {
            // Handlers run on the calling thread, usually the worker, so UI handlers must marshal
            // to the UI thread.
            InvokeStatusUpdate(new StatusUpdateEventArgs { StatusText = value });
        }
    }
}
