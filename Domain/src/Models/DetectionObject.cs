namespace Domain.Models
{
    public class DetectionObject
    {
        public uint Id { get; set; }
        public string MD5 { get; set; }
        public string Status { get; set; }
        public string Object { get; set; }
        public string Publisher { get; set; }
        public long Size { get; set; }
        public string Detection { get; set; }
        public string Action { get; set; }
        public string CleanResult { get; set; }
        public string FileType { get; set; }
        public string DetectionSource { get; set; }
    }
}
