/*
 * Carries an error message, an arbitrary payload and volatile cancel-request and
 * cancel-acknowledge flags.
 */
using System;

namespace UAV.Controls
{
    public class ProgressWorkerEventArgs : EventArgs
    {
        public string ErrorMessage;
        public volatile bool CancelRequested;
        public volatile bool CancelAcknowledged;
        public object Message;
    }
}
