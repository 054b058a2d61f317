using System;

namespace MeldeVik
{
    /// <summary>
    /// Thrown by StatusChecker and StatusItem for a bad item name or an item that is (or is not)
    /// in the checker; Item is the item concerned, where the thrower has it.
    /// </summary>
    public class StatusCheckerException : Exception
    {
        public StatusItem Item { get; private set; }

        public StatusCheckerException(string message) : base(message) { }

        public StatusCheckerException(string message, StatusItem item) : base(message)
        {
            Item = item;
        }
    }
}
