/*
 * Overall protection status; PCClean is the default value (0).
 */
namespace Domain.Models
{
    public enum ProtectionState
    {
        PCClean,
        ActionRequired,
        ScanRequired
    }
}
