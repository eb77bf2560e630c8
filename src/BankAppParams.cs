using System;
using System.Windows.Forms;

namespace GmpSampleSim
{
    /// <summary>
    /// Options of a bank request; missingInput is set by OK only.
    /// </summary>
    public partial class BankAppParams : Form
    {
        public bool missingInput;

        public BankAppParams()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The bank refund passes true; the value changes nothing here.
        /// </summary>
        public BankAppParams(bool refund)
            : this()
        {
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            missingInput = chkMissingInput.Checked;
            this.DialogResult = DialogResult.OK;
        }
    }
}
