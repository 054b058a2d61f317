using System;

namespace MeldeVik
{
    /// <summary>
    /// The item that StatusChecker's ItemAdded, ItemDeleted and ItemChanged events are about.
    /// </summary>
    public class StatusCheckerEventArgs : EventArgs
    {
        public StatusItem Item { get; private set; }

        public StatusCheckerEventArgs(StatusItem item)
        {
            Item = item;
        }
    }
}
