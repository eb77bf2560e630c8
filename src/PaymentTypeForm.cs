using System;
using System.Windows.Forms;

namespace GmpSampleSim
{
    /// <summary>
    /// Chooses the bank payment subtype; the row index is the subtype DoCreditPayment sends.
    /// </summary>
    public partial class PaymentTypeForm : Form
    {
        public static int PaymentTypeIndex;

        public PaymentTypeForm()
        {
            InitializeComponent();
        }

        public void indexSec()
        {
            listBox1.SelectedIndex = 0;
        }

        /// <summary>
        /// Confirms as the OK button does; also used without showing the form.
        /// </summary>
        public void buttonTikla()
        {
            PaymentTypeIndex = listBox1.SelectedIndex;
            this.DialogResult = DialogResult.OK;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            buttonTikla();
        }
    }
}
