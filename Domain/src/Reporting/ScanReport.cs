/*
 * Collects the results of one scan. The constructor stamps the creation time, derives Id from it,
 * and starts with an empty ScanInfo and an empty detection list. Callers then add the scan info
 * and the detections. Later they set each detection's action and clean result by its Id, which
 * must already be in the list. Each added item is logged as JSON.
 */
using Common.Logging;
using Domain.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Reporting
{
    public class ScanReport
    {
        /// <summary>
        /// Gives the year, the two-digit day, the unpadded month, then 24-hour hours, minutes and
        /// seconds, so reports created in the same second share an Id.
        /// </summary>
        public const string ID_FORMAT = "yyyy-dd-M--HH-mm-ss";

        public string Id { get; set; }
        public DateTime ReportDate { get; set; }
        public int ReportVersion { get; set; }

        public ScanInfo ScanInfo { get; set; }

        public TimeSpan Duration { get; set; }
        public List<DetectionObject> DetectionObjects { get; set; }


        public ScanReport()
        {
            ReportDate = DateTime.Now;
            Id = ReportDate.ToString(ID_FORMAT);

            ReportVersion = 1;

            ScanInfo = new ScanInfo();
            DetectionObjects = new List<DetectionObject>();
        }

        public void AddScanInfo(ScanInfo scanInfo)
        {
            ScanInfo = scanInfo;
            Logger.Debug("ScanInfo added to report. ScanInfo: {0}", JsonConvert.SerializeObject(scanInfo));
        }

        public void AddDetection(DetectionObject detectionObject)
        {
            DetectionObjects.Add(detectionObject);
            Logger.Debug("DetectionObject added to report. DetectionObject: {0}", JsonConvert.SerializeObject(detectionObject));
        }

        public void UpdateDetectionAction(uint detectionId, string action)
        {
            Logger.Info("Updating scan action for detection... DetectionId: {0}", detectionId);

            // FirstOrDefault gives null when no detection has this Id, so the assignment throws
            // NullReferenceException.
            DetectionObjects.FirstOrDefault(d => d.Id == detectionId).Action = action;

            // Only the exact, case-sensitive text Exclude counts, and each such call adds one,
            // even when it repeats the same detection.
            if (action == "Exclude")
                ScanInfo.ExcludedObjects += 1;
        }

        public void UpdateCleanResult(uint detectionId, string result)
        {
            Logger.Info("Updating clean result for detection... DetectionId: {0}", detectionId);
            DetectionObjects.FirstOrDefault(d => d.Id == detectionId).CleanResult = result;
        }

        public void SetDuration(TimeSpan duration)
        {
            Duration = duration;
        }
    }
}
