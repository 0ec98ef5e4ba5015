using Domain.Models;
using Domain.Reporting;
using SDK;
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Domain.Tests
{
    public class ScanReporterTests
    {
        private static readonly string reportsDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "reports");
        private readonly ScanReporter reporter = ScanReporter.GetInstance(reportsDir);

        public ScanReporterTests()
        {
            foreach (string file in Directory.GetFiles(reportsDir))
                File.Delete(file);
        }

        private ScanReport Generate(string id, SCAN_TYPE type, uint scanned, uint detected)
        {
            ScanReport report = reporter.CreateNewScanReport();
            report.Id = id;
            report.AddScanInfo(new ScanInfo { ScanType = type, ScannedObjects = scanned, DetectedObjects = detected });
            for (uint i = 1; i <= detected; i++)
                report.AddDetection(new DetectionObject { Id = i, Object = @"C:\bad" + i + ".exe", Detection = "Trojan" });

            reporter.GenerateReport(report);
            return report;
        }

        [Fact]
        public void BuildsWritesAndReadsAReport()
        {
            ScanReport report = reporter.CreateNewScanReport();
            report.AddScanInfo(new ScanInfo { ScanType = SCAN_TYPE.FULL, ScannedObjects = 10, DetectedObjects = 1 });
            report.AddDetection(new DetectionObject { Id = 7, Object = @"C:\bad.exe", Detection = "Trojan" });
            report.UpdateDetectionAction(7, "Quarantine");
            report.UpdateCleanResult(7, "Cleaned");
            report.SetDuration(TimeSpan.FromMinutes(2));
            reporter.GenerateReport(report);

            ScanReport read = reporter.GetSingleScanReport(report.Id);
            Assert.Equal(SCAN_TYPE.FULL, read.ScanInfo.ScanType);
            Assert.Equal(TimeSpan.FromMinutes(2), read.Duration);
            DetectionObject detection = Assert.Single(read.DetectionObjects);
            Assert.Equal("Quarantine", detection.Action);
            Assert.Equal("Cleaned", detection.CleanResult);
            Assert.Equal(0u, read.ScanInfo.ExcludedObjects);

            ScanReportRow row = Assert.Single(reporter.GetScanReports());
            Assert.Equal(report.Id, row.Id);
            Assert.Equal("Full Scan", row.Type);
            Assert.Equal("Harmful objects detected", row.Result);
        }

        [Fact]
        public void ExcludeActionCountsAsExcluded()
        {
            ScanReport report = Generate("excluded", SCAN_TYPE.SMART, 5, 1);

            report.UpdateDetectionAction(1, "Exclude");

            Assert.Equal(1u, report.ScanInfo.ExcludedObjects);
        }

        [Fact]
        public void ListsReadsLatestDeletesAndSumsReports()
        {
            Generate("first", SCAN_TYPE.CUSTOM, 10, 2);
            File.SetLastWriteTime(Path.Combine(reportsDir, "first.json"), DateTime.Now.AddMinutes(-1));
            Generate("second", SCAN_TYPE.REALTIME, 4, 0);

            var rows = reporter.GetScanReports().OrderBy(r => r.Id).ToList();
            Assert.Equal(new[] { "Custom Scan", "Realtime Scan" }, rows.Select(r => r.Type));
            Assert.Equal(new[] { "Harmful objects detected", "Clean" }, rows.Select(r => r.Result));

            var latest = Assert.Single(reporter.GetLatestScanReports(1));
            Assert.Contains("\"second\"", System.Text.Encoding.UTF8.GetString(latest));
            Assert.Null(reporter.GetLatestScanReports());

            ScanTelemetry stats = reporter.GenerateScanStats();
            Assert.Equal(14, stats.ScannedObjectCount);
            Assert.Equal(2, stats.DetectedObjectCount);
            Assert.Equal(12, stats.CleanObjectCount);

            Assert.False(reporter.DeleteScanReports(""));
            Assert.True(reporter.DeleteScanReports("first"));
            Assert.Null(reporter.GetSingleScanReport("first"));
            Assert.Single(reporter.GetScanReports());
        }

        [Fact]
        public void LatestOfAnEmptyFolderIsNull()
        {
            Assert.Null(reporter.GetLatestScanReports(3));
        }
    }
}
