/*
 * A form holding a SealViewer inside a Panel, both docked to fill, so the viewer can be moved into
 * another window together with the panel.
 */
using System.Windows.Forms;

namespace SZCA
{
    public class FrmSZCA : Form
    {
        //宿主程序把panel放进自己的窗口
        public Panel panel = new Panel();
        public SealViewer szca = new SealViewer();

        public FrmSZCA()
        {
            panel.Dock = DockStyle.Fill;
            szca.Dock = DockStyle.Fill;
            panel.Controls.Add(szca);
            Controls.Add(panel);
        }
    }
}
