namespace GmpSampleSim
{
    partial class BankRefundParameters
    {
        private void InitializeComponent()
        {
            this.chkLoyaltyPointToRefund = new System.Windows.Forms.CheckBox();
            this.chkCurrencyCodeOfAmountToRefund = new System.Windows.Forms.CheckBox();
            this.chkRRN = new System.Windows.Forms.CheckBox();
            this.chkOriginalMerchantId = new System.Windows.Forms.CheckBox();
            this.chkAuthorizationNumber = new System.Windows.Forms.CheckBox();
            this.chkTransactionReferenceCode = new System.Windows.Forms.CheckBox();
            this.chkOriginalTransactionType = new System.Windows.Forms.CheckBox();
            this.chkOriginalTransactionAmount = new System.Windows.Forms.CheckBox();
            this.chkOriginalInstallmentCount = new System.Windows.Forms.CheckBox();
            this.chkOriginalLoyaltyAmount = new System.Windows.Forms.CheckBox();
            this.chkOriginalTransactionDate = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // chkLoyaltyPointToRefund
            // 
            this.chkLoyaltyPointToRefund.AutoSize = true;
            this.chkLoyaltyPointToRefund.Location = new System.Drawing.Point(12, 12);
            this.chkLoyaltyPointToRefund.Name = "chkLoyaltyPointToRefund";
            this.chkLoyaltyPointToRefund.Text = "İade edilecek puan";
            // 
            // chkCurrencyCodeOfAmountToRefund
            // 
            this.chkCurrencyCodeOfAmountToRefund.AutoSize = true;
            this.chkCurrencyCodeOfAmountToRefund.Location = new System.Drawing.Point(12, 36);
            this.chkCurrencyCodeOfAmountToRefund.Name = "chkCurrencyCodeOfAmountToRefund";
            this.chkCurrencyCodeOfAmountToRefund.Text = "İade tutarının döviz kodu";
            // 
            // chkRRN
            // 
            this.chkRRN.AutoSize = true;
            this.chkRRN.Location = new System.Drawing.Point(12, 60);
            this.chkRRN.Name = "chkRRN";
            this.chkRRN.Text = "RRN";
            // 
            // chkOriginalMerchantId
            // 
            this.chkOriginalMerchantId.AutoSize = true;
            this.chkOriginalMerchantId.Location = new System.Drawing.Point(12, 84);
            this.chkOriginalMerchantId.Name = "chkOriginalMerchantId";
            this.chkOriginalMerchantId.Text = "Orijinal işyeri no";
            // 
            // chkAuthorizationNumber
            // 
            this.chkAuthorizationNumber.AutoSize = true;
            this.chkAuthorizationNumber.Location = new System.Drawing.Point(12, 108);
            this.chkAuthorizationNumber.Name = "chkAuthorizationNumber";
            this.chkAuthorizationNumber.Text = "Provizyon (onay) no";
            // 
            // chkTransactionReferenceCode
            // 
            this.chkTransactionReferenceCode.AutoSize = true;
            this.chkTransactionReferenceCode.Location = new System.Drawing.Point(12, 132);
            this.chkTransactionReferenceCode.Name = "chkTransactionReferenceCode";
            this.chkTransactionReferenceCode.Text = "İşlem referans kodu";
            // 
            // chkOriginalTransactionType
            // 
            this.chkOriginalTransactionType.AutoSize = true;
            this.chkOriginalTransactionType.Location = new System.Drawing.Point(12, 156);
            this.chkOriginalTransactionType.Name = "chkOriginalTransactionType";
            this.chkOriginalTransactionType.Text = "Orijinal işlem tipi";
            // 
            // chkOriginalTransactionAmount
            // 
            this.chkOriginalTransactionAmount.AutoSize = true;
            this.chkOriginalTransactionAmount.Location = new System.Drawing.Point(12, 180);
            this.chkOriginalTransactionAmount.Name = "chkOriginalTransactionAmount";
            this.chkOriginalTransactionAmount.Text = "Orijinal işlem tutarı";
            // 
            // chkOriginalInstallmentCount
            // 
            this.chkOriginalInstallmentCount.AutoSize = true;
            this.chkOriginalInstallmentCount.Location = new System.Drawing.Point(12, 204);
            this.chkOriginalInstallmentCount.Name = "chkOriginalInstallmentCount";
            this.chkOriginalInstallmentCount.Text = "Orijinal taksit sayısı";
            // 
            // chkOriginalLoyaltyAmount
            // 
            this.chkOriginalLoyaltyAmount.AutoSize = true;
            this.chkOriginalLoyaltyAmount.Location = new System.Drawing.Point(12, 228);
            this.chkOriginalLoyaltyAmount.Name = "chkOriginalLoyaltyAmount";
            this.chkOriginalLoyaltyAmount.Text = "Orijinal puan tutarı";
            // 
            // chkOriginalTransactionDate
            // 
            this.chkOriginalTransactionDate.AutoSize = true;
            this.chkOriginalTransactionDate.Location = new System.Drawing.Point(12, 252);
            this.chkOriginalTransactionDate.Name = "chkOriginalTransactionDate";
            this.chkOriginalTransactionDate.Text = "Orijinal işlem tarihi";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(92, 280);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.Text = "Tamam";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(173, 280);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.Text = "İptal";
            // 
            // BankRefundParameters
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(260, 315);
            this.Controls.Add(this.chkLoyaltyPointToRefund);
            this.Controls.Add(this.chkCurrencyCodeOfAmountToRefund);
            this.Controls.Add(this.chkRRN);
            this.Controls.Add(this.chkOriginalMerchantId);
            this.Controls.Add(this.chkAuthorizationNumber);
            this.Controls.Add(this.chkTransactionReferenceCode);
            this.Controls.Add(this.chkOriginalTransactionType);
            this.Controls.Add(this.chkOriginalTransactionAmount);
            this.Controls.Add(this.chkOriginalInstallmentCount);
            this.Controls.Add(this.chkOriginalLoyaltyAmount);
            this.Controls.Add(this.chkOriginalTransactionDate);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "BankRefundParameters";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "İade Parametreleri";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public System.Windows.Forms.CheckBox chkLoyaltyPointToRefund;
        public System.Windows.Forms.CheckBox chkCurrencyCodeOfAmountToRefund;
        public System.Windows.Forms.CheckBox chkRRN;
        public System.Windows.Forms.CheckBox chkOriginalMerchantId;
        public System.Windows.Forms.CheckBox chkAuthorizationNumber;
        public System.Windows.Forms.CheckBox chkTransactionReferenceCode;
        public System.Windows.Forms.CheckBox chkOriginalTransactionType;
        public System.Windows.Forms.CheckBox chkOriginalTransactionAmount;
        public System.Windows.Forms.CheckBox chkOriginalInstallmentCount;
        public System.Windows.Forms.CheckBox chkOriginalLoyaltyAmount;
        public System.Windows.Forms.CheckBox chkOriginalTransactionDate;
        public System.Windows.Forms.Button btnOK;
        public System.Windows.Forms.Button btnCancel;
    }
}
