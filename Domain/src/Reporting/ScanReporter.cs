/*
 * Stores scan reports as JSON files named "<Id>.json" in a single directory and reads them back as
 * summary rows, raw bytes, single reports or summed statistics. One shared instance is created
 * through GetInstance; the constructor creates the directory when it does not exist. Every public
 * method catches its own exceptions, logs them and returns an empty, partial, null or false result
 * instead of throwing, so callers must check the return value to detect failure.
 */
using Common.Extensions;
using Common.Helpers;
using Common.Logging;
using Domain.Models;
using Domain.Rebrands;
using Newtonsoft.Json;
using SDK;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Domain.Reporting
{
    public class ScanReporter
    {
        /// <summary>
        /// Guards creation of the shared instance only; the file operations themselves run without
        /// locking.
        /// </summary>
        private static readonly object _lock = new object();
        private static ScanReporter _scanReporter = null;
        private readonly string reportDirectoryPath;


        private ScanReporter(string reportDirectoryPath)
        {
            if (reportDirectoryPath.IsNullOrEmpty())
            {
                Logger.Error("Report files directory cannot be null or empty.");
            }

            if (!Directory.Exists(reportDirectoryPath))
            {
                try
                {
                    Logger.Info("Creating initial scan report directory... Directory: {0}", reportDirectoryPath);
                    Directory.CreateDirectory(reportDirectoryPath);
                }
                catch (Exception e)
                {
                    Logger.Error(e, "Failed to create scan report directory. Directory: {0}", reportDirectoryPath);
                }
            }

            this.reportDirectoryPath = reportDirectoryPath;
        }


        /// <summary>
        /// Double-checked locking so only one instance is built even under concurrent first calls.
        /// The path passed on the first call is kept for good; later arguments are ignored.
        /// </summary>
        public static ScanReporter GetInstance(string reportDirectoryPath)
        {
            if (_scanReporter == null)
            {
                lock (_lock)
                {
                    if (_scanReporter == null)
                    {
                        _scanReporter = new ScanReporter(reportDirectoryPath);
                    }
                }
            }

            return _scanReporter;
        }


        public ScanReport CreateNewScanReport()
        {
            return new ScanReport();
        }

        /// <summary>
        /// The file name comes from scanReport.Id, so a report with an existing Id is written to
        /// that same path. Any failure is only logged, and the caller cannot tell it happened.
        /// </summary>
        public void GenerateReport(ScanReport scanReport)
        {

            Logger.Info("Generating scan report... ReportId: {0}", scanReport.Id);

            try
            {
                string reportFilePath = Path.Combine(reportDirectoryPath, scanReport.Id + ".json");
                Logger.Debug("Scan report file path: {0}", reportFilePath);

                using (var fileStream = Common.Helpers.Utils.CreateFile(reportFilePath))
                using (var streamWriter = new StreamWriter(fileStream))
                {
                    var reportSerializer = new JsonSerializer();

                    reportSerializer.Serialize(streamWriter, scanReport);
                }

                Logger.Info("Scan report generated");
            }
            catch (Exception e)
            {
                Logger.Error(e, "An error occured while generating a scan report");
            }
        }


        /// <summary>
        /// Every file in the directory is parsed as a ScanReport. An exception on one file stops
        /// the loop and returns the rows gathered so far. Result reads "Harmful objects detected"
        /// when DetectionObjects has any entries, otherwise "Clean".
        /// </summary>
        public List<ScanReportRow> GetScanReports()
        {
            Logger.Info("Getting scan reports...");

            var reports = new List<ScanReportRow>();
            string currentReportFilePath = string.Empty;

            try
            {
                var scanReportFiles = Directory.GetFiles(reportDirectoryPath);

                foreach (var scanReportFile in scanReportFiles)
                {
                    using (var streamReader = new StreamReader(scanReportFile))
                    {
                        currentReportFilePath = scanReportFile;

                        var reportSerializer = new JsonSerializer();
                        var scanReport = (ScanReport)reportSerializer.Deserialize(streamReader, typeof(ScanReport));

                        var scanReportRow = new ScanReportRow
                        {
                            Id = scanReport.Id,
                            DateTime = scanReport.ReportDate.ToString(),
                            Type = GetScanTypeString(scanReport.ScanInfo.ScanType),
                            Result = GetScanResultString(scanReport.DetectionObjects.Count)
                        };

                        reports.Add(scanReportRow);
                    }

                }
            }
            catch (Exception e)
            {
                Logger.Error(e, "An error occured while reading scan reports. Path: {0}", currentReportFilePath);
            }

            return reports;
        }

        /// <summary>
        /// Returns null when takeCount is not given, when the directory holds no files, or on
        /// error. Otherwise it returns the raw bytes of the newest files by last write time, e.g.
        /// takeCount 3 with 5 files returns the 3 most recently written. A count above the number
        /// of files returns all of them.
        /// </summary>
        public List<byte[]> GetLatestScanReports(int? takeCount = null)
        {
            if (takeCount == null)
            {
                Logger.Info("Scan report take count is not specified. Returning empty list...");

                return null;
            }

            Logger.Info("Getting latest scan reports...");

            List<byte[]> scanReports = new List<byte[]>();

            try
            {
                var di = new DirectoryInfo(reportDirectoryPath);
                var files = di.GetFiles().OrderByDescending(t => t.LastWriteTime).ToList();

                if (files.IsNullOrEmpty())
                {
                    Logger.Info("No scan report could be found");
                    return null;
                }

                Logger.Info("Getting top {0} scan reports...", takeCount.Value);
                files = files.Take(takeCount.Value).ToList();

                foreach (var file in files)
                {
                    scanReports.Add(File.ReadAllBytes(file.FullName));
                }

                return scanReports;
            }
            catch (Exception e)
            {
                Logger.Error(e, "An error occured while reading scan reports");
            }

            return null;
        }


        /// <summary>
        /// Returns null on any failure, including a missing file or JSON that cannot be parsed.
        /// </summary>
        public ScanReport GetSingleScanReport(string reportId)
        {
            try
            {
                return JsonConvert.DeserializeObject<ScanReport>(File.ReadAllText(Path.Combine(reportDirectoryPath, reportId + ".json")));
            }
            catch (Exception e)
            {
                Logger.Error(e, "An error occured while reading scan report: {0}", reportId);
            }

            return null;
        }


        /// <summary>
        /// File.Delete does not throw when the file is absent, so an unknown id still returns true;
        /// false comes only from an empty id or an exception such as a locked file.
        /// </summary>
        public bool DeleteScanReports(string reportId)
        {
            if (reportId.IsNullOrEmpty())
            {
                Logger.Info("Report Id cannot be empty. Ignoring delete process...");

                return false;
            }

            Logger.Info("Deleting scan reports... ReportId: {0}", reportId);

            try
            {
                File.Delete(Path.Combine(reportDirectoryPath, reportId + ".json"));
                Logger.Info("Report successfully deleted: {0}", reportId);

                return true;
            }
            catch (Exception e)
            {
                Logger.Error(e, "An error occured while deleting scan report: {0}", reportId);
            }

            return false;
        }

        /// <summary>
        /// Totals are summed across all report files, with clean objects counted as scanned minus
        /// detected, e.g. 120 scanned and 3 detected adds 117 clean. An error on any file ends the
        /// loop, and the totals reached up to that point are returned.
        /// </summary>
        public ScanTelemetry GenerateScanStats()
        {
            Logger.Info("Generating scan stats...");

            var scanTelemetry = new ScanTelemetry();

            try
            {
                var scanReportFiles = Directory.GetFiles(reportDirectoryPath);

                foreach (var scanReportFile in scanReportFiles)
                {
                    using (var streamReader = new StreamReader(scanReportFile))
                    {
                        var reportSerializer = new JsonSerializer();
                        var scanReport = (ScanReport)reportSerializer.Deserialize(streamReader, typeof(ScanReport));

                        scanTelemetry.ScannedObjectCount += (int)scanReport.ScanInfo.ScannedObjects;
                        scanTelemetry.DetectedObjectCount += (int)scanReport.ScanInfo.DetectedObjects;
                        scanTelemetry.CleanObjectCount += (int)(scanReport.ScanInfo.ScannedObjects - scanReport.ScanInfo.DetectedObjects);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Warn(e, "Failed to create scan stats from scan reports");
            }

            return scanTelemetry;
        }


        /// <summary>
        /// Unlisted enum values fall back to the enum member's own name.
        /// </summary>
        private static string GetScanTypeString(SCAN_TYPE value)
        {
            switch (value)
            {
                case SCAN_TYPE.FULL:
                    return "Full Scan";
                case SCAN_TYPE.SMART:
                    return "Smart Scan";
                case SCAN_TYPE.CUSTOM:
                    return "Custom Scan";
                case SCAN_TYPE.REALTIME:
                    return "Realtime Scan";
                default:
                    return value.ToString();
            }
        }

        private static string GetScanResultString(int detectionCount)
        {
            return detectionCount > 0 ? "Harmful objects detected": "Clean";
        }
    }
}
