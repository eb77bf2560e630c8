namespace GmpSampleSim
{
    partial class Test
    {
        private void InitializeComponent()
        {
            this.btnDeptSale = new System.Windows.Forms.Button();
            this.btnDeptSaleTax = new System.Windows.Forms.Button();
            this.txtAmount = new System.Windows.Forms.TextBox();
            this.btnPayment = new System.Windows.Forms.Button();
            this.lblResult = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnDeptSale
            // 
            this.btnDeptSale.Location = new System.Drawing.Point(12, 12);
            this.btnDeptSale.Name = "btnDeptSale";
            this.btnDeptSale.Size = new System.Drawing.Size(256, 23);
            this.btnDeptSale.Text = "DepartmentSaleTest(1)";
            this.btnDeptSale.Click += new System.EventHandler(this.btnDeptSale_Click);
            // 
            // btnDeptSaleTax
            // 
            this.btnDeptSaleTax.Location = new System.Drawing.Point(12, 41);
            this.btnDeptSaleTax.Name = "btnDeptSaleTax";
            this.btnDeptSaleTax.Size = new System.Drawing.Size(256, 23);
            this.btnDeptSaleTax.Text = "DepartmentSaleForTaxTest(1)";
            this.btnDeptSaleTax.Click += new System.EventHandler(this.btnDeptSaleTax_Click);
            // 
            // txtAmount
            // 
            this.txtAmount.Location = new System.Drawing.Point(12, 72);
            this.txtAmount.Name = "txtAmount";
            this.txtAmount.Size = new System.Drawing.Size(80, 20);
            // 
            // btnPayment
            // 
            this.btnPayment.Location = new System.Drawing.Point(98, 70);
            this.btnPayment.Name = "btnPayment";
            this.btnPayment.Size = new System.Drawing.Size(170, 23);
            this.btnPayment.Text = "GetPaymentTest (nakit)";
            this.btnPayment.Click += new System.EventHandler(this.btnPayment_Click);
            // 
            // lblResult
            // 
            this.lblResult.AutoSize = true;
            this.lblResult.Location = new System.Drawing.Point(12, 109);
            this.lblResult.Name = "lblResult";
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(193, 104);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.Text = "Kapat";
            // 
            // Test
            // 
            this.CancelButton = this.btnOK;
            this.ClientSize = new System.Drawing.Size(280, 139);
            this.Controls.Add(this.btnDeptSale);
            this.Controls.Add(this.btnDeptSaleTax);
            this.Controls.Add(this.txtAmount);
            this.Controls.Add(this.btnPayment);
            this.Controls.Add(this.lblResult);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "Test";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Test";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public System.Windows.Forms.Button btnDeptSale;
        public System.Windows.Forms.Button btnDeptSaleTax;
        public System.Windows.Forms.TextBox txtAmount;
        public System.Windows.Forms.Button btnPayment;
        public System.Windows.Forms.Label lblResult;
        public System.Windows.Forms.Button btnOK;
    }
}
