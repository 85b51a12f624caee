using SolsaVel.Network.DeviceBase;
using Xunit;

namespace HardwareConfig.Tests
{
    /// <summary>
    /// The MQTT client certificates of a controller's IoT card (037's ClientCertification).
    /// </summary>
    public class ClientCertificationTests
    {
        [Fact]
        public void ACloneAndItsSourceChangeApart()
        {
            var source = new ClientCertification();
            Assert.True(source.AddCertificate(1, "client", ".crt", new byte[] { 1 }).Result);

            var clone = source.Clone();
            Assert.True(clone.AddCertificate(2, "client", ".key", new byte[] { 2 }).Result);
            clone.RemoveCertificationFile(1);

            Assert.Equal(".crt", source.GetCertificationFile(1).Extension);
            Assert.Null(source.GetCertificationFile(2));
            Assert.Null(clone.GetCertificationFile(1));
            Assert.Equal(".key", clone.GetCertificationFile(2).Extension);
        }
    }
}
