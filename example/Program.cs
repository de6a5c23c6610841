/*
 * Drives the plug-in the way a host would: prints its metadata, calls Init, embeds its panel in a
 * form, loads args[0], saves to args[1], signs args[2] with the USB key, then shows the form.
 */
using System;
using System.Windows.Forms;

namespace Example
{
    //宿主程序的示例：example in.pdf out.pdf text
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            ICA.ICAInterface ca = new SZCA.CA();
            Console.WriteLine(ca.Name + " " + ca.Version + " " + ca.Extension + " " + ca.Icon.Size);
            ca.Init();
            Form form = new Form();
            form.Controls.Add(ca.Panel);
            // At least three arguments are needed; with none, args[0] here throws
            // IndexOutOfRangeException.
            Console.WriteLine(ca.LoadDoc(args[0]) + " " + ca.GetSealCount());
            Console.WriteLine(ca.GetSignList());
            Console.WriteLine(ca.Save(args[1]));
            ca.LO_Init();
            Console.WriteLine(ca.LO_GetCertData());
            Console.WriteLine(ca.LO_Sign(args[2]));
            Application.Run(form);
        }
    }
}
