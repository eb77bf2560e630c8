/*
 * Dialog whose eleven public flags mirror its eleven check boxes; the caller shows it and reads
 * the flags once it has closed. All flags start false and change only when OK is pressed, which
 * copies every box in one step. Cancel closes with DialogResult.Cancel and leaves the flags as
 * they were. The bkmId constructor changes only the window title.
 */
using System;
using System.Windows.Forms;

namespace GmpSampleSim
{
    /// <summary>
    /// Chooses which data of the original transaction the bank refund asks for; each ticked box
    /// makes the refund path prompt for one field. The flags are set by OK only.
    /// </summary>
    public partial class BankRefundParameters : Form
    {
        /// <summary>
        /// Each flag pairs with the check box of the same name after the underscore; a new option
        /// needs a field, a box and a copy line in btnOK_Click.
        /// </summary>
        public bool _LoyaltyPointToRefund;
        public bool _CurrencyCodeOfAmountToRefund;
        public bool _RRN;
        public bool _OriginalMerchantId;
        public bool _AuthorizationNumber;
        public bool _TransactionReferenceCode;
        public bool _OriginalTransactionType;
        public bool _OriginalTransactionAmount;
        public bool _OriginalInstallmentCount;
        public bool _OriginalLoyaltyAmount;
        public bool _OriginalTransactionDate;

        public BankRefundParameters()
        {
            InitializeComponent();
        }

        public BankRefundParameters(ushort bkmId)
            : this()
        {
            // The id is shown in decimal, so an id of 62 gives the title "İade Parametreleri (BKM
            // ID 62)".
            this.Text = String.Format("İade Parametreleri (BKM ID {0})", bkmId);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            _LoyaltyPointToRefund = chkLoyaltyPointToRefund.Checked;
            _CurrencyCodeOfAmountToRefund = chkCurrencyCodeOfAmountToRefund.Checked;
            _RRN = chkRRN.Checked;
            _OriginalMerchantId = chkOriginalMerchantId.Checked;
            _AuthorizationNumber = chkAuthorizationNumber.Checked;
            _TransactionReferenceCode = chkTransactionReferenceCode.Checked;
            _OriginalTransactionType = chkOriginalTransactionType.Checked;
            _OriginalTransactionAmount = chkOriginalTransactionAmount.Checked;
            _OriginalInstallmentCount = chkOriginalInstallmentCount.Checked;
            _OriginalLoyaltyAmount = chkOriginalLoyaltyAmount.Checked;
            _OriginalTransactionDate = chkOriginalTransactionDate.Checked;
            // The flags are copied before the result is set because setting DialogResult closes a
            // form shown with ShowDialog.
            this.DialogResult = DialogResult.OK;
        }
    }
}
