/*
 * Adapts a PDF seal control to the ICA.ICAInterface plugin contract, with two separate paths:
 * opening, inspecting and saving sealed PDFs through the control on FrmSZCA, and signing data with
 * a local key certificate through the control on FrmSZCALO. Init creates frm, and Panel, LoadDoc,
 * GetSealCount, Save, GetSignInfo and GetSignList all use it, so Init must run first. LO_Init
 * likewise creates frmlo for LO_Sign and LO_GetCertData. Seal details come from the control as six
 * numbered fields, which GetSignInfo gathers and GetSignList turns into a JSON array.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Forms;

using System.Drawing;

namespace SZCA
{
    public class CA : ICA.ICAInterface
    {
        //用于读取PDF文件的表单
        private FrmSZCA frm;
        //用于获取证书的表单
        private FrmSZCALO frmlo;
        public string Id
        {
            get
            {
                return "SZCA";
            }
        }
        public string Name
        {
            get
            {
                return "深圳CA签章";
            }
        }
        public string Extension
        {
            get
            {
                return ".pdf";
            }
        }
        public Image Icon
        {
            get
            {
                // The resource name is the declaring type's namespace plus "ca.bmp", which gives
                // "SZCA.ca.bmp" here.
                System.Type theClass = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
                System.IO.Stream myFile = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(string.Format("{0}.{1}", theClass.Namespace, "ca.bmp"));
                // Image.FromStream needs its stream kept open for the image's lifetime, so the
                // image is copied into a new Bitmap before the stream is closed.
                Image myIcon = new Bitmap(Image.FromStream(myFile));
                myFile.Close();
                return myIcon;
            }
        }
        public string Version
        {
            get
            {
                return "20190115";
            }
        }
        public void Init()
        {
            // The form is created only once; later Init calls reuse it but still reapply the
            // toolbar settings below.
            if (frm == null)
            {
                frm = new FrmSZCA();
            }
            frm.szca.SZCA_SetToolButtomShowHide(1, 0);
            frm.szca.SZCA_SetToolButtomShowHide(2, 0);

        }

        public Panel Panel
        {
            get
            {
                return frm.panel;
            }
        }

        public bool LoadDoc(string filePath)
        {
            // The control reports success as 0, so any other return code becomes false.
            return frm.szca.SZCA_LoadDoc(filePath) == 0;
        }

        public int GetSealCount()
        {
            return frm.szca.SZCA_GetSealCount();
        }

        public bool Save(string nFilePath)
        {
            return frm.szca.SZCA_DocSaveAs(nFilePath) == 0;
        }
        /// <summary>
        /// i is a zero-based seal index, from 0 to GetSealCount() - 1 as GetSignList uses it. Field
        /// codes 1 to 6 map to fixed keys, and GetSignList looks up those exact keys, so renaming
        /// one here breaks it.
        /// </summary>
        public Dictionary<string, string> GetSignInfo(int i)
        {
            Dictionary<string, string> signs = new Dictionary<string, string>();
            signs.Add("印章名称", frm.szca.SZCA_getSealInfoEx(i, 1));
            signs.Add("公司名称", frm.szca.SZCA_getSealInfoEx(i, 2));
            signs.Add("证书名称", frm.szca.SZCA_getSealInfoEx(i, 3));
            signs.Add("证书序列号", frm.szca.SZCA_getSealInfoEx(i, 4));
            signs.Add("证书数据", frm.szca.SZCA_getSealInfoEx(i, 5));
            signs.Add("盖章时间", frm.szca.SZCA_getSealInfoEx(i, 6));
            return signs;
        }
        public string GetSignList()
        {
            int sealCount = frm.szca.SZCA_GetSealCount();
            // Backslashes and quotes in the field values are escaped, so the JSON text stays valid.
            string retJson = "[";
            for (int i = 0; i < sealCount; i++)
            {
                Dictionary<string, string> sign = GetSignInfo(i).ToDictionary(p => p.Key, p => p.Value.Replace("\\", "\\\\").Replace("\"", "\\\""));
                retJson += "{\"印章名称\":\"" + sign["印章名称"] + "\",\"公司名称\":\"" + sign["公司名称"] + "\",\"证书名称\":\"" + sign["证书名称"] + "\",\"证书序列号\":\"" + sign["证书序列号"] + "\",\"证书数据\":\"" + sign["证书数据"] + "\",\"盖章时间\":\"" + sign["盖章时间"] + "\"}";
                // A comma is added after every entry except the last. With zero seals the loop is
                // skipped and the result is "[]".
                if (i != sealCount - 1)
                {
                    retJson += ",";
                }
            }
            retJson += "]";
            return retJson;
        }

        public bool SupportLO
        {
            get
            {
                return true;
            }
        }
        public void LO_Init()
        {
            if (frmlo == null)
            {
                frmlo = new FrmSZCALO();
            }

            //获取本地证书，需要通过插入USBKEY获取
            frmlo.szca.AxInit();

            frmlo.szca.AxSetCSP("EnterSafe ePass3003 CSP For SZCA v1.0");
            //过滤信任链
            frmlo.szca.AxSetCertFilterStr("SC;SZCA;#;#;#;");


            // This returns the number of certificates found. Zero stops initialization with a
            // message asking the user to check the certificate tool and the inserted USB key.
            int certCount = frmlo.szca.AxSetKeyStoreP1();
            if (certCount == 0)
            {

                throw new Exception("无法获取证书。\n\r尝试解决：\n\r1、请确认深圳CA证书管理工具已经启动\n\r2、请确认是否已经插入USBKEY");
            }

        }

        public string LO_Sign(string data)
        {
            string signedData = frmlo.szca.AxSignP1(data);
            // A null or empty result counts as a cancel or failure and is thrown instead of
            // returned.
            if (string.IsNullOrEmpty(signedData))
            {
                throw new Exception("用户取消，签名出错");
            }
            return signedData;
        }
        public string LO_GetCertData()
        {
            return frmlo.szca.AxGetCertDataP1();
        }

        public Dictionary<string, string> LO_GetSignInfo()
        {
            // No fields are filled, so callers always get an empty dictionary.
            Dictionary<string, string> signs = new Dictionary<string, string>();

            return signs;
        }
    }
}
