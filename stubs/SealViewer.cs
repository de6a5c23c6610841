// Stand-in for the seal viewer ActiveX control: it draws nothing, but reads the seals of a PDF with PdfPig.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using UglyToad.PdfPig;
using UglyToad.PdfPig.AcroForms;
using UglyToad.PdfPig.AcroForms.Fields;
using UglyToad.PdfPig.Tokens;

namespace SZCA
{
    public class SealViewer : Control
    {
        private byte[] doc;
        private List<string[]> seals = new List<string[]>();

        public void SZCA_SetToolButtomShowHide(int button, int show)
        {
        }

        public int SZCA_LoadDoc(string path)
        {
            try
            {
                byte[] bytes = File.ReadAllBytes(path);
                List<string[]> list = new List<string[]>();
                using (PdfDocument pdf = PdfDocument.Open(bytes))
                {
                    AcroForm form;
                    IToken v;
                    foreach (AcroSignatureField field in pdf.TryGetForm(out form) ? form.Fields.OfType<AcroSignatureField>() : new AcroSignatureField[0])
                    {
                        if (field.Dictionary.TryGet(NameToken.V, out v))
                        {
                            IndirectReferenceToken reference = v as IndirectReferenceToken;
                            DictionaryToken sig = (DictionaryToken)(reference == null ? v : pdf.Structure.GetObject(reference.Data).Data);
                            SignedCms cms = new SignedCms();
                            cms.Decode(((HexToken)sig.Data["Contents"]).Bytes.ToArray());
                            X509Certificate2 cert = cms.SignerInfos[0].Certificate;
                            list.Add(new string[] { field.Information.PartialName, Regex.Match(cert.Subject, @"\bO=([^,]*)").Groups[1].Value, cert.GetNameInfo(X509NameType.SimpleName, false), cert.SerialNumber, Convert.ToBase64String(cert.RawData), ((StringToken)sig.Data["M"]).Data });
                        }
                    }
                }
                doc = bytes;
                seals = list;
                return 0;
            }
            catch (Exception)
            {
                return 1;
            }
        }

        public int SZCA_GetSealCount()
        {
            return seals.Count;
        }

        public string SZCA_getSealInfoEx(int i, int type)
        {
            return seals[i][type - 1];
        }

        public int SZCA_DocSaveAs(string path)
        {
            try
            {
                File.WriteAllBytes(path, doc);
                return 0;
            }
            catch (Exception)
            {
                return 1;
            }
        }
    }
}
