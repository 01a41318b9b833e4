/*
 * Event data holding one LogView.LogItem, set at construction and read-only afterwards.
 */
using System;

namespace Dalledor.Diagnostics.Logs {
    public class ExceptionIconClickEventArgs : EventArgs {
        public ExceptionIconClickEventArgs(LogView.LogItem logItem) {
            LogItem = logItem;
        }

        public LogView.LogItem LogItem { get; }
    }
}
