using System;
using System.Windows.Forms;

namespace GmpSampleSim
{
    /// <summary>
    /// Asks the supervisor password. m_PASS is set only by OK, so Cancel or closing the window
    /// leaves it "" and the callers skip the protected call.
    /// </summary>
    public partial class PassForm : Form
    {
        public string m_PASS = "";

        public PassForm()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            m_PASS = textBox1.Text;
            this.DialogResult = DialogResult.OK;
        }
    }
}
