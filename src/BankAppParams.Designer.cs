namespace GmpSampleSim
{
    partial class BankAppParams
    {
        private void InitializeComponent()
        {
            this.chkMissingInput = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // chkMissingInput
            // 
            this.chkMissingInput.AutoSize = true;
            this.chkMissingInput.Location = new System.Drawing.Point(12, 12);
            this.chkMissingInput.Name = "chkMissingInput";
            this.chkMissingInput.Text = "Eksik girişleri ÖKC'den iste";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(92, 44);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.Text = "Tamam";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(173, 44);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.Text = "İptal";
            // 
            // BankAppParams
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(260, 79);
            this.Controls.Add(this.chkMissingInput);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "BankAppParams";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Banka Parametreleri";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public System.Windows.Forms.CheckBox chkMissingInput;
        public System.Windows.Forms.Button btnOK;
        public System.Windows.Forms.Button btnCancel;
    }
}
