/*
 * Action taken on a detection; Quarantine is the default (0).
 */
namespace Domain.Models
{
    public enum DetectionAction
    {
        Quarantine,
        Delete
    }
}
