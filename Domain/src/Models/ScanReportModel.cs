using Domain.Reporting;

namespace Domain.Models
{
    public class ScanReportModel: ScanReport
    {
        public string EMail { get; set; }
    }
}
