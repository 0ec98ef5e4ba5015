/*
 * Enumerations for license status, license kind, who started a license action, notification kind
 * and purchase kind.
 */
namespace Domain.License
{
    /// <summary>
    /// Its default value is Unknown.
    /// </summary>
    public enum LicenseState
    {
        Unknown,
        NotFound,
        Activated,
        Expired,
        Suspended,
        InvalidProduct,
        CapacityFull,
        MissingOrCorruptedCUID
    }

    public enum LicenseType
    {
        Unknown,
        Regular,
        Subscription,
        Recurring,
        Trial
    }

    public enum LicenseActInitiator
    {
        /// <summary>
        /// None is -1, so System is 0 and User is 1.
        /// </summary>
        None = -1,
        System,
        User
    }

    public enum LicenseNotifyType
    {
        None = 0,
        Expired = 1,
        Remaining = 2
    }

    public enum PurchaseType
    {
        None,
        Buy,
        Renew
    }
}
