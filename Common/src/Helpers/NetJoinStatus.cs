namespace Common.Helpers
{
    /// <summary>
    /// Domain join status of the machine.
    /// </summary>
    public enum NetJoinStatus
    {
        NetSetupUnknownStatus,
        NetSetupUnjoined,
        NetSetupWorkgroupName,
        NetSetupDomainName
    }
}
