using System;

namespace Domain.Notification
{
    /// <summary>
    /// Notification list modify arguments
    /// </summary>
    public class NotifyListModifiedArgs : EventArgs
    {
        /// <summary>
        /// Create <see cref="NotifyListModifiedArgs"/> instance for Add Action.
        /// </summary>
        /// <param name="addedItem">Added NotifyType</param>
        /// <returns><see cref="NotifyListModifiedArgs"/> instance.</returns>
        public static NotifyListModifiedArgs CreateForAdding(NotifyType addedItem)
        {
            return new NotifyListModifiedArgs
            {
                Action = NotifyListModifiedAct.Add,
                Notification = addedItem
            };
        }

        /// <summary>
        /// Create <see cref="NotifyListModifiedArgs"/> instance for Remove Action.
        /// </summary>
        /// <param name="removedItem">Removed NotifyType</param>
        /// <returns><see cref="NotifyListModifiedArgs"/> instance.</returns>
        public static NotifyListModifiedArgs CreateForRemoval(NotifyType removedItem)
        {
            return new NotifyListModifiedArgs
            {
                Action = NotifyListModifiedAct.Remove,
                Notification = removedItem
            };
        }

        private NotifyListModifiedArgs() { }

        /// <summary>
        /// Action applied to the list item.
        /// </summary>
        public NotifyListModifiedAct Action { get; private set; }

        /// <summary>
        /// Item of notification list.
        /// </summary>
        public NotifyType Notification { get; private set; }
    }
}
