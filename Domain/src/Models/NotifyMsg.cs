using System.Drawing;
using Domain.Notification;

namespace Domain.Models
{
    /// <summary>
    /// Defines notification message.
    /// </summary>
    public class NotifyMsg
    {
        /// <summary>
        /// This is drawing color of notification bar.
        /// </summary>
        public Color BarBackColor { get; set; }

        /// <summary>
        /// This is drawing font color of notification bar.
        /// </summary>
        public Color BarForeColor { get; set; }

        /// <summary>
        /// This is drawing icon of notification bar.
        /// </summary>
        public Bitmap BarIcon { get; set; }

        /// <summary>
        /// Message localization key.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Message parameters. Can be utilized by ITranslator.
        /// </summary>
        public string[] MessageParams { get; set; }

        /// <summary>
        /// Indicator that shows whether this notification should be shown in notification bar.
        /// </summary>
        public bool ShownInBar { get; set; }

        /// <summary>
        /// Indicator that shows whether system tray icon should flashing.
        /// </summary>
        public bool ShowInTray { get; set; }

        /// <summary>
        /// Message type. like Error, Warning, etc.
        /// </summary>
        public MsgType MessageType { get; set; }

        /// <summary>
        /// Notification type. Application need to understand notification type.
        /// </summary>
        public NotifyType NotificationType { get; set; }

        /// <summary>
        /// Notification count for the same type of notification.
        /// </summary>
        public int NotificationCount { get; set; }
    }
}
