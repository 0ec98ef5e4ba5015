/*
 * Kinds of cloud data, with Unknown as the default value.
 */
namespace Domain.Models
{
    public enum CloudDataType
    {
        Unknown,
        Feedback,
        ErrorReport
    }
}
