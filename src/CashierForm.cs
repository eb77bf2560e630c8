/*
 * On load, this form asks the device for its cashier table with the interface and timeout shared
 * on GMPForm. It lists each returned entry, or shows the error text when the call returns
 * non-zero.
 */
using System;
using System.Windows.Forms;

namespace GmpSampleSim
{
    /// <summary>
    /// Shows the ECR's cashier table as "index - name".
    /// </summary>
    public partial class CashierForm : Form
    {
        public CashierForm()
        {
            InitializeComponent();
        }

        private void CashierForm_Load(object sender, EventArgs e)
        {
            ST_CASHIER[] stCashier = new ST_CASHIER[10];
            int numberOfCashier = 0;

            uint result = Json_GMPSmartDLL.FP3_GetCashierTable(GMPForm.CurrentInterface, ref stCashier, ref numberOfCashier, GMPForm.TIMEOUT);
            if (result != 0)
            {
                lblError.Text = ErrorClass.DisplayErrorMessage(result);
                return;
            }

            // The loop stops at the smaller of the reported count and the array length, so a count
            // of 12 with ten slots lists ten entries.
            for (int i = 0; stCashier != null && i < numberOfCashier && i < stCashier.Length; i++)
                if (stCashier[i] != null)
                    listBox1.Items.Add(String.Format("{0} - {1}", stCashier[i].index, stCashier[i].name));
        }
    }
}
