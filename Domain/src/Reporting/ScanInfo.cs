/*
 * Plain data holder describing one scan: product, type and status, when it ran, counts of scanned,
 * detected and excluded objects, and machine details. ScanReport starts with an empty one and
 * raises ExcludedObjects by one when a detection's action is set to Exclude.
 */
using SDK;
using System;

namespace Domain.Reporting
{
    public class ScanInfo
    {
        public string ProductName { get; set; }
        public SCAN_TYPE ScanType { get; set; }
        public SCAN_STATUS ScanStatus { get; set; }
        public DateTime ScanDate { get; set; }
        public string ScanDuration { get; set; }
        public uint ScannedObjects { get; set; }
        public uint DetectedObjects { get; set; }
        public uint ExcludedObjects { get; set; }
        public bool AutoUpload { get; set; }
        public string OS { get; set; }
        public string Processor { get; set; }
        public string BIOSMode { get; set; }
        public string DomainInfo { get; set; }
        public string CUID { get; set; }


        public ScanInfo()
        {

        }
    }
}
