using System;
using System.Linq;
using System.Windows.Forms;

namespace GmpSampleSim
{
    /// <summary>
    /// Runs the main window's test methods on the open main window and shows the returned code.
    /// </summary>
    public partial class Test : Form
    {
        public Test()
        {
            InitializeComponent();
        }

        private static GMPForm MainWindow
        {
            get { return Application.OpenForms.OfType<GMPForm>().First(); }
        }

        private void ShowResult(int result)
        {
            lblResult.Text = "Sonuç: " + result;
        }

        private void btnDeptSale_Click(object sender, EventArgs e)
        {
            ShowResult(MainWindow.DepartmentSaleTest(1));
        }

        private void btnDeptSaleTax_Click(object sender, EventArgs e)
        {
            ShowResult(MainWindow.DepartmentSaleForTaxTest(1));
        }

        private void btnPayment_Click(object sender, EventArgs e)
        {
            // One cash request in TL; an empty or unreadable amount is sent as 0.
            uint amount;
            uint.TryParse(txtAmount.Text, out amount);
            ST_PAYMENT_REQUEST[] requests = new ST_PAYMENT_REQUEST[] {
                new ST_PAYMENT_REQUEST { typeOfPayment = 1, payAmountCurrencyCode = (ushort)ECurrency.CURRENCY_TL, payAmount = amount } };
            ShowResult(MainWindow.GetPaymentTest(requests, 1));
        }
    }
}
