/*
 * Holds a versioned list of detections; the constructor sets version 1 and an empty list, so
 * DetectionObjects starts non-null.
 */
using Domain.Models;
using System.Collections.Generic;

namespace Domain.Reporting
{
    public class RealtimeReport
    {
        public int ReportVersion { get; set; }
        public List<DetectionObject> DetectionObjects { get; set; }


        public RealtimeReport()
        {
            ReportVersion = 1;
            DetectionObjects = new List<DetectionObject>();
        }
    }
}
