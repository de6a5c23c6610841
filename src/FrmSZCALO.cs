/*
 * A form that gives a KeyControl a parent window.
 */
using System.Windows.Forms;

namespace SZCA
{
    public class FrmSZCALO : Form
    {
        public KeyControl szca = new KeyControl();

        public FrmSZCALO()
        {
            Controls.Add(szca);
        }
    }
}
