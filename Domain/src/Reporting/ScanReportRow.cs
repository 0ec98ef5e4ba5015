/*
 * Holds one report summary row as four strings: Id, date, type and result.
 */
namespace Domain.Reporting
{
    public class ScanReportRow
    {
        public string Id { get; set; }
        public string DateTime { get; set; }
        public string Type { get; set; }
        public string Result { get; set; }
    }
}
