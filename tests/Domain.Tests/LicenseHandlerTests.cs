using Domain.Configuration;
using Domain.License;
using Xunit;

namespace Domain.Tests
{
    public class LicenseHandlerTests
    {
        private readonly LicenseHandler handler = new LicenseHandler();
        private LicenseCheckResultArgs result;

        public LicenseHandlerTests()
        {
            TestCloud.Start();
            handler.LicenseCheckCompleted += (sender, e) => result = e;
        }

        [Fact]
        public void ReportsTheLicenceManagersAnswerForTheKey()
        {
            Assert.True(handler.CheckLicense("KEY 1&2", PurchaseType.Buy, LicenseActInitiator.User));

            Assert.True(result.IsSucessful);
            Assert.Equal(LicenseActInitiator.User, result.ActionBy);
            Assert.Equal("KEY 1&2", result.LicenseResult.Key);
            Assert.Equal(LicenseState.NotFound, result.LicenseResult.Status);
        }

        [Fact]
        public void AFailedRequestIsReportedAsUnsuccessful()
        {
            AppConfig.Cloud.LicenceManagerURL = "http://127.0.0.1:1/license";

            Assert.False(handler.CheckLicense("KEY"));

            Assert.False(result.IsSucessful);
            Assert.Null(result.LicenseResult);
        }
    }
}
