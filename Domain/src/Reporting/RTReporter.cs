/*
 * Declares an empty reporter class with only a parameterless constructor.
 */
namespace Domain.Reporting
{
    public class RTReporter
    {
        public RTReporter()
        {
        }
    }
}
