using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace GmpSampleSim
{
    /// <summary>
    /// Lists payment applications, loyalty services or payment types and keeps the chosen entry.
    /// OK with no row selected leaves every selection at its default (null or 0).
    /// </summary>
    public partial class PaymentAppForm : Form
    {
        public ST_PAYMENT_APPLICATION_INFO pstPaymentApplicationInfoSelected;
        public ST_LOYALTY_SERVICE_INFO pstLoyaltyServiceInfoSelected;
        public ST_LOYALTY_SERVICE_INFO[] m_stLoyaltyServiceInfo;
        public uint m_paymentType;
        public string taksitSayisi = "0";
        public int m_mode;

        // The entry behind each row of listBox1, in the same order.
        private List<object> m_rows = new List<object>();

        public PaymentAppForm(byte count, ST_PAYMENT_APPLICATION_INFO[] apps)
        {
            InitializeComponent();
            for (int i = 0; apps != null && i < count && i < apps.Length; i++)
                if (apps[i] != null)
                    AddRow(apps[i], String.Format("{0} - BKM {1} / App {2} / Tip {3}",
                        GMP_Tools.GetStringFromBytes(apps[i].name), apps[i].u16BKMId, apps[i].u16AppId, apps[i].AppType));
        }

        public PaymentAppForm(byte count, ST_LOYALTY_SERVICE_INFO[] services)
        {
            InitializeComponent();
            m_stLoyaltyServiceInfo = services;
            for (int i = 0; services != null && i < count && i < services.Length; i++)
                if (services[i] != null)
                    AddRow(services[i], String.Format("{0} - App {1} / Servis {2}",
                        GMP_Tools.GetStringFromBytes(services[i].name), services[i].u16AppId, services[i].ServiceId));
        }

        /// <summary>
        /// Payment type choice; every caller passes mode 1.
        /// </summary>
        public PaymentAppForm(int mode)
        {
            InitializeComponent();
            m_mode = mode;
            this.Text = "Ödeme Tipi";
            AddRow(1u, "1 - Nakit");
            AddRow(4u, "4 - Banka Kartı");
            AddRow(8u, "8 - Ödeme Uygulaması (VAS)");
        }

        private void AddRow(object entry, string text)
        {
            m_rows.Add(entry);
            listBox1.Items.Add(text);
        }

        public void IndexSec(int index)
        {
            if (index >= 0 && index < listBox1.Items.Count)
                listBox1.SelectedIndex = index;
        }

        /// <summary>
        /// Confirms as the OK button does; also used without showing the form.
        /// </summary>
        public void buttonTikla()
        {
            object entry = listBox1.SelectedIndex >= 0 ? m_rows[listBox1.SelectedIndex] : null;
            pstPaymentApplicationInfoSelected = entry as ST_PAYMENT_APPLICATION_INFO;
            pstLoyaltyServiceInfoSelected = entry as ST_LOYALTY_SERVICE_INFO;
            if (entry is uint)
                m_paymentType = (uint)entry;
            taksitSayisi = txtTaksit.Text;
            this.DialogResult = DialogResult.OK;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            buttonTikla();
        }
    }
}
