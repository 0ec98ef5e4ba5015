namespace Domain.Models
{
    public class ScanTelemetry
    {
        public int ScannedObjectCount { get; set; }
        public int DetectedObjectCount { get; set; }
        public int CleanObjectCount { get; set; }
    }
}
