/*
 * Holds event data for one change to a notification list, pairing an add or remove action with the
 * affected item; the two factory methods are the only way to build it.
 */
using System;

namespace Domain.Notification {
    public class NotifyListModifiedArgss : EventArgs {
        public static NotifyListModifiedArgss CreateForAdding(NotifyType addedItem) {
            return new NotifyListModifiedArgss { Action = NotifyListModifiedAct.Add, Notification = addedItem };
        }

        public static NotifyListModifiedArgss CreateForRemoval(NotifyType removedItem) {
            return new NotifyListModifiedArgss { Action = NotifyListModifiedAct.Remove, Notification = removedItem };
        }
        /// <summary>
        /// Private, so a factory always sets Action and Notification together; the private setters
        /// keep them fixed after that.
        /// </summary>
        private NotifyListModifiedArgss() {
        }

        public NotifyListModifiedAct Action { get; private set; }

        public NotifyType Notification { get; private set; }
    }
}
