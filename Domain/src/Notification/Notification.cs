/*
 * Enumerations for notification kinds, message severity and whether a notification list entry was
 * added or removed.
 */
namespace Domain.Notification
{
    public enum NotifyType
    {
        /// <summary>
        /// None is -1, so NoInternet is 0 and each later member counts up from there.
        /// </summary>
        None = -1,
        NoInternet,
        ProxyAuthenticationRequired,
        ConnectingToCloud,
        UpdateAvailable,
        UpdateFailed,
        UpdateSucceeded,
        AppRunning,
        LicenseRemaining,
        LicenseExpired,
        RealTimeOff,
        Detection,
        ScanCompleted,
        ProtectionStarted,
        TrialFinished,
        TrialRemaining,
        FeedbackSending,
        FeedbackSent,
        TrialLicense
    }

    public enum MsgType
    {
        /// <summary>
        /// Unknown is -1, so Success is 0.
        /// </summary>
        Unknown = -1,
        Success,
        Information,
        Warning,
        Error,
        Custom
    }

    public enum NotifyListModifiedAct
    {
        Add,
        Remove
    }
}
