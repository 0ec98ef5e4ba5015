using Common.Helpers;
using Domain.Models;
using Newtonsoft.Json;
using Xunit;

namespace Domain.Tests
{
    public class ClientDataTests
    {
        [Fact]
        public void WritesAndReadsTheCloudsShortFormWithBooleansAsOneOrZero()
        {
            var data = new ClientData { ComputerName = "PC1", IsDomainMember = true, IsBeta = false, DomainStatus = NetJoinStatus.NetSetupDomainName };

            string json = JsonConvert.SerializeObject(data);
            Assert.Contains("\"cn\":\"PC1\"", json);
            Assert.Contains("\"dm\":1", json);
            Assert.Contains("\"isB\":0", json);

            ClientData read = JsonConvert.DeserializeObject<ClientData>(json);
            Assert.True(read.IsDomainMember);
            Assert.False(read.IsBeta);
            Assert.Equal(NetJoinStatus.NetSetupDomainName, read.DomainStatus);
        }
    }
}
