using Domain.License;
using Domain.Models;
using Domain.Rebrands;
using Domain.Reporting;
using SDK;
using System;
using System.Diagnostics;

namespace Example
{
    /// <summary>
    /// Uses the Domain library as the product's program does: the brand, a licence check against the cloud, a scan report.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Trace.Listeners.Add(new ConsoleTraceListener());

            Console.WriteLine("Product: {0}", RebrandManager.BrandInfo.FullProductName);

            var licenseHandler = new LicenseHandler();
            licenseHandler.LicenseCheckCompleted += (sender, e) => Console.WriteLine("Licence check: request succeeded: {0}, key: {1}, status: {2}",
                                                                                     e.IsSucessful, e.LicenseResult?.Key, e.LicenseResult?.Status);
            licenseHandler.CheckLicense(args.Length > 0 ? args[0] : "DEMO-KEY");

            ScanReporter reporter = ScanReporter.GetInstance(RebrandManager.Paths.ReportFilesDir);
            ScanReport report = reporter.CreateNewScanReport();
            report.AddScanInfo(new ScanInfo { ScanType = SCAN_TYPE.SMART, ScannedObjects = 120, DetectedObjects = 1 });
            report.AddDetection(new DetectionObject { Id = 1, Object = "/home/user/eicar.com", Detection = "EICAR-Test-File" });
            reporter.GenerateReport(report);

            foreach (ScanReportRow row in reporter.GetScanReports())
                Console.WriteLine("Scan report {0}: {1}, {2}, {3}", row.Id, row.DateTime, row.Type, row.Result);
        }
    }
}
