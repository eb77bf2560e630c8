using System;
using System.Windows.Forms;

namespace GmpSampleSim
{
    /// <summary>
    /// Chooses the kind of bank refund. The rows follow the order m_btnFunctionMessage_Click maps
    /// to subtypes (index 0..4 to 6, 4, 5, 7, 8); the first row is selected at the start.
    /// </summary>
    public partial class PaymentRefundForm : Form
    {
        public static int PaymentRefundIndex;

        public PaymentRefundForm()
        {
            InitializeComponent();
            listBox1.SelectedIndex = 0;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            PaymentRefundIndex = listBox1.SelectedIndex;
            this.DialogResult = DialogResult.OK;
        }
    }
}
