/*
 * Keeps one process-wide list of NotifyType values and republishes its changes as
 * NotificationListChanged events that carry NotifyListModifiedArgs. Init must run first. It hooks
 * the collection's CollectionChanged handler, which turns each single add or remove into an adding
 * or removal event, and then it subscribes the caller's handler. Add and Remove go through the
 * shared collection so that those events fire. Add with addToList false raises an adding event
 * without storing anything. Readers get a copied snapshot through Notifications.
 */
using Common.Logging;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Domain.Notification
{
    public class Notifier
    {
        /// <summary>
        /// Shared by every caller, and holds each value at most once because Add skips values
        /// already present.
        /// </summary>
        private static readonly ObservableCollection<NotifyType> notifications = new ObservableCollection<NotifyType>();

        #region Publics

        public static event EventHandler<NotifyListModifiedArgs> NotificationListChanged;

        /// <summary>
        /// Each call attaches the collection handler again, so calling Init twice makes every later
        /// change raise NotificationListChanged twice.
        /// </summary>
        public static void Init(EventHandler<NotifyListModifiedArgs> NotificationListChangedEventHandler)
        {
            notifications.CollectionChanged += Notifications_CollectionChanged;

            // A null handler still leaves the collection hook above in place; only the
            // subscription and the info log are skipped.
            if (NotificationListChangedEventHandler == null)
            {
                Logger.Warn("NotificationListChangedEventHandler cannot be null");
                return;
            }
            NotificationListChanged += NotificationListChangedEventHandler;
            Logger.Info("Notifier has been initialized.");
        }

        public static ReadOnlyCollection<NotifyType> Notifications
        {
            // Copies the list on each read, so callers can't change the stored list, and later Add
            // or Remove calls don't alter a snapshot already taken.
            get { return new ReadOnlyCollection<NotifyType>(notifications.ToList()); }
        }

        public static void Add(NotifyType notification, bool addToList = true)
        {
            // Here the event fires directly, so the value never appears in Notifications, and a
            // later Remove of it raises nothing.
            if (!addToList)
            {
                OnNotificationListChanged(notifications, NotifyListModifiedArgs.CreateForAdding(notification));
                return;
            }
            //ÖNEMLİ NOT: KOLEKSİYONA NOTIFICATION EKLEMELERKEN .ADD() KULLANMAK YERİNE DAİMA BU FONKSİYONU KULLAN.
            if (!notifications.Any(n => n == notification))
                notifications.Add(notification);
        }

        /// <summary>
        /// Removing a value that isn't in the list changes nothing and raises no event.
        /// </summary>
        public static void Remove(NotifyType notification)
        {
            //ÖNEMLİ NOT: KOLEKSİYONDAN ÇIKARMALARKEN .REMOVE() KULLANMAK YERİNE DAİMA BU FONKSİYONU KULLAN.
            notifications.Remove(notification);
        }

        #endregion

        #region Events
        private static void Notifications_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    {
                        // Only the first item is read, which fits the one-at-a-time Add and Remove
                        // used here; the value is turned into text and parsed back into
                        // NotifyType.
                        var addedAction = (NotifyType)Enum.Parse(typeof(NotifyType), e.NewItems[0].ToString());
                        OnNotificationListChanged(sender, NotifyListModifiedArgs.CreateForAdding(addedAction));
                        break;
                    }
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    {
                        var removedAction = (NotifyType)Enum.Parse(typeof(NotifyType), e.OldItems[0].ToString());
                        OnNotificationListChanged(sender, NotifyListModifiedArgs.CreateForRemoval(removedAction));
                        break;
                    }
                // Replace, Move and Reset are only logged; subscribers hear nothing about them.
                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    Logger.Warn("Even though we don't replace any notification items, Replace action was called. NotificationCount: {0}", notifications.Count);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                    Logger.Warn("Even though we don't move any notification items, Move action was called. NotificationCount: {0}", notifications.Count);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    Logger.Warn("Even though we don't reset any notification items, Reset action was called. NotificationCount: {0}", notifications.Count);
                    break;
            }
        }

        private static void OnNotificationListChanged(object sender, NotifyListModifiedArgs e)
        {
            // With no subscribers, the null-conditional call does nothing.
            NotificationListChanged?.Invoke(sender, e);
        }
        #endregion
    }
}
