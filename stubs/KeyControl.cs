// Stand-in for the USB key ActiveX control: the key is the PKCS#12 file, empty password, named by SZCA_USBKEY.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;

namespace SZCA
{
    public class KeyControl : Control
    {
        private X509Certificate2 cert;
        private string filter = "";

        public void AxInit()
        {
            cert = null;
        }

        public void AxSetCSP(string csp)
        {
        }

        public void AxSetCertFilterStr(string filter)
        {
            this.filter = filter;
        }

        public int AxSetKeyStoreP1()
        {
            string path = Environment.GetEnvironmentVariable("SZCA_USBKEY");
            if (!File.Exists(path))
            {
                return 0;
            }
            X509Certificate2Collection certs = new X509Certificate2Collection();
            certs.Import(path, "", X509KeyStorageFlags.Exportable);
            X509Certificate2[] passed = certs.Cast<X509Certificate2>().Where(c => filter.Split(';').All(p => p == "#" || c.Issuer.Contains(p))).ToArray();
            cert = passed.FirstOrDefault();
            return passed.Length;
        }

        public string AxSignP1(string data)
        {
            RSA rsa = cert.GetRSAPrivateKey();
            return rsa == null ? "" : Convert.ToBase64String(rsa.SignData(Encoding.UTF8.GetBytes(data), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
        }

        public string AxGetCertDataP1()
        {
            return Convert.ToBase64String(cert.RawData);
        }
    }
}
