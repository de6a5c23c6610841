/*
 * xUnit tests of CA through the host interface, using fixture files in the working directory:
 * sealed.pdf with two seals, plain.pdf with none, and usbkey.pfx with an empty password. They
 * cover the metadata, the panel built by Init, the seal details and JSON list, saving a copy, and
 * USB-key signing chosen by the SZCA_USBKEY variable.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Xunit;

namespace SZCA
{
    public class CATests
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so every test starts with a fresh CA
        /// that has not been initialised.
        /// </summary>
        private ICA.ICAInterface ca = new CA();

        [Fact]
        public void DescribesItselfToTheHost()
        {
            Assert.Equal("SZCA", ca.Id);
            Assert.Equal("深圳CA签章", ca.Name);
            Assert.Equal(".pdf", ca.Extension);
            Assert.Equal("20190115", ca.Version);
            Assert.Equal(16, ca.Icon.Width);
        }

        [Fact]
        public void InitGivesPanelHoldingViewer()
        {
            ca.Init();
            Assert.IsType<SealViewer>(Assert.Single(ca.Panel.Controls));
        }

        [Fact]
        public void ReadsSealsWithEscapedList()
        {
            ca.Init();
            Assert.True(ca.LoadDoc("sealed.pdf"));
            Assert.Equal(2, ca.GetSealCount());
            // Index 1 is the second seal. Joining the values checks their order: name, company,
            // certificate name, serial, Base64 certificate, sealing time.
            var info = ca.GetSignInfo(1);
            var cert = new X509Certificate2("usbkey.pfx", "");
            Assert.Equal("seal\\2|SC|SZCA Test|" + cert.SerialNumber + "|" + Convert.ToBase64String(cert.RawData) + "|" + info["盖章时间"], string.Join("|", info.Values));
            // The time is read back from info, so only its PDF date prefix is actually checked.
            Assert.StartsWith("D:2026", info["盖章时间"]);
            string json = ca.GetSignList();
            // The seal names seal"1 and seal\2 must come out JSON-escaped, as \" and \\.
            Assert.StartsWith("[{\"印章名称\":\"seal\\\"1\",\"公司名称\":\"SC\",\"证书名称\":\"SZCA Test\",", json);
            Assert.Contains("\"},{\"印章名称\":\"seal\\\\2\",", json);
        }

        [Fact]
        public void UnsignedOrMissingDocument()
        {
            ca.Init();
            Assert.False(ca.LoadDoc("missing.pdf"));
            Assert.True(ca.LoadDoc("plain.pdf"));
            Assert.Equal("[]", ca.GetSignList());
        }

        [Fact]
        public void SavesCopyWithSameSeals()
        {
            ca.Init();
            ca.LoadDoc("sealed.pdf");
            string json = ca.GetSignList();
            Assert.True(ca.Save("copy.pdf"));
            Assert.True(ca.LoadDoc("copy.pdf"));
            Assert.Equal(json, ca.GetSignList());
            // Saving into a directory that does not exist is expected to return false rather than
            // throw.
            Assert.False(ca.Save("none/copy.pdf"));
        }

        [Fact]
        public void SignsWithUsbKey()
        {
            Environment.SetEnvironmentVariable("SZCA_USBKEY", "missing.pfx");
            // Assert.Throws matches the exact type, so a subclass of Exception thrown here would
            // fail the test.
            Assert.Throws<Exception>(() => ca.LO_Init());
            Environment.SetEnvironmentVariable("SZCA_USBKEY", "usbkey.pfx");
            ca.LO_Init();
            var cert = new X509Certificate2(Convert.FromBase64String(ca.LO_GetCertData()));
            Assert.True(cert.GetRSAPublicKey().VerifyData(Encoding.UTF8.GetBytes("text"), Convert.FromBase64String(ca.LO_Sign("text")), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
            File.WriteAllBytes("cert.cer", cert.RawData);
            Environment.SetEnvironmentVariable("SZCA_USBKEY", "cert.cer");
            ca.LO_Init();
            // The .cer file holds only the public certificate, so there is no private key and
            // signing is expected to throw.
            Assert.Throws<Exception>(() => ca.LO_Sign("text"));
        }
    }
}
