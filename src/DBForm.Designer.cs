namespace GmpSampleSim
{
    partial class DBForm
    {
        private void InitializeComponent()
        {
            this.listView1 = new System.Windows.Forms.ListView();
            this.lblError = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.Columns.Add("Z No", 50);
            this.listView1.Columns.Add("F No", 50);
            this.listView1.Columns.Add("Tip", 90);
            this.listView1.Columns.Add("Tutar", 70);
            this.listView1.Columns.Add("Unique ID", 330);
            this.listView1.Columns.Add("Tarih", 110);
            this.listView1.FullRowSelect = true;
            this.listView1.Location = new System.Drawing.Point(12, 12);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(716, 300);
            this.listView1.View = System.Windows.Forms.View.Details;
            // 
            // lblError
            // 
            this.lblError.AutoSize = true;
            this.lblError.Location = new System.Drawing.Point(12, 325);
            this.lblError.Name = "lblError";
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(653, 320);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.Text = "Kapat";
            // 
            // DBForm
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnOK;
            this.ClientSize = new System.Drawing.Size(740, 355);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.lblError);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "DBForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "İşlemler";
            this.Load += new System.EventHandler(this.DBForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public System.Windows.Forms.ListView listView1;
        public System.Windows.Forms.Label lblError;
        public System.Windows.Forms.Button btnOK;
    }
}
