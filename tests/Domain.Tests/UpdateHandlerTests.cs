using Domain.Update;
using Domain.Utils;
using System;
using System.IO;
using System.Threading;
using Xunit;

namespace Domain.Tests
{
    public class UpdateHandlerTests
    {
        private static readonly string baseDir = AppDomain.CurrentDomain.BaseDirectory;
        private static readonly string dataDir = Path.Combine(baseDir, "data");
        private readonly string cloud = TestCloud.Start();
        private readonly UpdateHandler handler = new UpdateHandler();
        private UpdateAvailableArgs available;
        private UpdateFailedArgs failed;
        private bool notAvailable;

        public UpdateHandlerTests()
        {
            if (Directory.Exists(dataDir))
                Directory.Delete(dataDir, true);

            handler.UpdateAvailable += (sender, e) => available = e;
            handler.UpdateFailed += (sender, e) => failed = e;
            handler.UpdateNotAvailable += (sender, e) => notAvailable = true;
        }

        private Models.Update Latest(string version, bool forced = false, string token = null)
        {
            return new Models.Update
            {
                LatestVersion = version,
                Forced = forced,
                SetupUrl = cloud + "FakeSetup.exe",
                SetupToken = token ?? MD5Utils.ComputeMD5(File.ReadAllBytes(Path.Combine(baseDir, "FakeSetup.exe"))),
                Params = "/S /norestart"
            };
        }

        private static string WaitForSetupArgs(string version)
        {
            string argsFile = Path.Combine(dataDir, version + ".exe.args");
            for (int i = 0; i < 100 && !File.Exists(argsFile); i++)
                Thread.Sleep(100);

            return File.ReadAllText(argsFile);
        }

        [Fact]
        public void DownloadsAVerifiedUpdateAndTheUserRunsIt()
        {
            handler.CheckUpdate(Latest("99.0.0.0"));

            Assert.Equal("99.0.0.0", available.LatestVersion);
            Assert.Equal("/S /norestart", available.Params);
            Assert.True(File.Exists(Path.Combine(dataDir, "99.0.0.0.exe")));
            Assert.Contains("\"lVer\":\"99.0.0.0\"", File.ReadAllText(Path.Combine(dataDir, "UpdateConfig.json")));

            Assert.Equal(7, handler.Update(byUser: true));
            Assert.Equal("/S /norestart", WaitForSetupArgs("99.0.0.0"));
        }

        [Fact]
        public void NoNewerVersionIsNotAnUpdate()
        {
            handler.CheckUpdate(Latest("0.99.9.9"));

            Assert.True(notAvailable);
            Assert.Null(available);
            Assert.False(Directory.Exists(dataDir));
        }

        [Fact]
        public void AWrongMD5FailsVerificationOnDownloadAndOnDiskAndIsNotRun()
        {
            handler.CheckUpdate(Latest("99.0.0.0", forced: true, token: "0123456789abcdef0123456789abcdef"));
            Assert.True(failed.IsVerificationError);
            Assert.Equal(1, handler.Update());

            failed = null;
            handler.CheckUpdate(Latest("99.0.0.0", token: "0123456789abcdef0123456789abcdef"));
            Assert.True(failed.IsVerificationError);
            Assert.Null(available);
        }

        [Fact]
        public void OnlyAForcedUpdateRunsWithoutTheUserAndCleaningRemovesIt()
        {
            Assert.Equal(2, handler.Update());

            handler.CheckUpdate(Latest("99.0.0.0"));
            Assert.Equal(3, handler.Update());

            handler.CheckUpdate(Latest("99.0.0.1", forced: true));
            Assert.Equal(0, handler.Update());
            Assert.Equal("/S /norestart", WaitForSetupArgs("99.0.0.1"));

            Environment.CurrentDirectory = Path.GetTempPath();
            handler.CleanTempUpdateFiles();
            Assert.Equal(new[] { Path.Combine(dataDir, "99.0.0.1.exe.args") }, Directory.GetFiles(dataDir));
            Assert.Equal(2, handler.Update());
        }
    }
}
