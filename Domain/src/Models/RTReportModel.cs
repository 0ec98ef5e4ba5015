using Domain.Reporting;

namespace Domain.Models
{
    public class RTReportModel: RealtimeReport
    {
        public string EMail { get; set; }
    }
}
