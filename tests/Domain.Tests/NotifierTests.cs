using Domain.Notification;
using System.Collections.Generic;
using Xunit;

namespace Domain.Tests
{
    public class NotifierTests
    {
        [Fact]
        public void KeepsTheListAndRaisesAnEventOnEachChange()
        {
            var changes = new List<NotifyListModifiedArgs>();
            Notifier.Init((sender, e) => changes.Add(e));

            Notifier.Add(NotifyType.UpdateAvailable);
            Notifier.Add(NotifyType.UpdateAvailable);
            Assert.Single(changes);
            Assert.Equal(NotifyType.UpdateAvailable, Assert.Single(Notifier.Notifications));

            Notifier.Add(NotifyType.ScanCompleted, addToList: false);
            Assert.Equal(2, changes.Count);
            Assert.Equal(NotifyType.ScanCompleted, changes[1].Notification);
            Assert.DoesNotContain(NotifyType.ScanCompleted, Notifier.Notifications);

            Notifier.Remove(NotifyType.UpdateAvailable);
            Assert.Equal(NotifyListModifiedAct.Remove, changes[2].Action);
            Assert.Equal(NotifyType.UpdateAvailable, changes[2].Notification);
            Assert.Empty(Notifier.Notifications);
        }
    }
}
