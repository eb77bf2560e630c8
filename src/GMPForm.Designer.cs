using System;
using System.Drawing;
using System.Windows.Forms;

namespace GmpSampleSim
{
    partial class GMPForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the common layout properties of a control and adds it to its parent.
        /// A null text leaves the control's Text untouched (DateTimePicker, lists, grids).
        /// </summary>
        private T PlaceControl<T>(Control parent, T c, string name, string text, int x, int y, int w, int h) where T : Control
        {
            c.Name = name;
            if (text != null)
                c.Text = text;
            c.Location = new Point(x, y);
            c.Size = new Size(w, h);
            if (parent != null)
                parent.Controls.Add(c);
            return c;
        }

        /// <summary>
        /// Creates a named menu item, wires its Click handler and appends it to the parent menu.
        /// </summary>
        private ToolStripMenuItem AddMenuItem(ToolStripMenuItem parent, string name, string text, EventHandler click)
        {
            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Name = name;
            item.Text = text;
            if (click != null)
                item.Click += click;
            if (parent != null)
                parent.DropDownItems.Add(item);
            return item;
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip1 = new MenuStrip();
            this.mnu = new ContextMenuStrip(this.components);
            this.tabControl1 = new TabControl();
            this.tabPage1 = new TabPage();
            this.tabPage2 = new TabPage();
            this.tabPage3 = new TabPage();
            this.tabPage4 = new TabPage();
            this.tabPage5 = new TabPage();
            this.tabPage6 = new TabPage();
            this.tabPage7 = new TabPage();
            this.tabPage8 = new TabPage();
            this.tabPage9 = new TabPage();
            this.tabPage10 = new TabPage();
            this.tabPage11 = new TabPage();
            this.groupBox16 = new GroupBox();
            this.groupBox17 = new GroupBox();
            this.groupBox9 = new GroupBox();
            this.groupBox12 = new GroupBox();
            this.groupBox13 = new GroupBox();
            this.groupBox14 = new GroupBox();
            this.groupBox8 = new GroupBox();
            this.grpBitmapType = new GroupBox();
            this.grpMode = new GroupBox();
            this.dataGridView1 = new DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.menuStrip1.SuspendLayout();
            this.mnu.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.grpMode.SuspendLayout();
            this.SuspendLayout();

            //
            // menuStrip1
            //
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Dock = DockStyle.Top;
            this.mnuBaglanti = AddMenuItem(null, "mnuBaglanti", "Bağlantı", null);
            this.checkInterfacePairingStatusToolStripMenuItem = AddMenuItem(this.mnuBaglanti, "checkInterfacePairingStatusToolStripMenuItem", "Eşleşme Durumunu Kontrol Et", new EventHandler(this.checkInterfacePairingStatusToolStripMenuItem_Click));

            this.mnuFis = AddMenuItem(null, "mnuFis", "Fiş", null);
            this.m_openHandleMenuItem = AddMenuItem(this.mnuFis, "m_openHandleMenuItem", "İşlem Başlat (Handle Aç)", new EventHandler(this.m_openHandleMenuItem_Click));
            this.ticketHeader_001 = AddMenuItem(this.mnuFis, "ticketHeader_001", "Satış Fişi Başlığı", new EventHandler(this.ticketHeader_001_Click));
            this.m_OptionFlagsMenuItem = AddMenuItem(this.mnuFis, "m_OptionFlagsMenuItem", "Option Flags", new EventHandler(this.m_OptionFlagsMenuItem_Click));
            this.m_printBeforeMfMenuItem = AddMenuItem(this.mnuFis, "m_printBeforeMfMenuItem", "Print Before MF", new EventHandler(this.m_printBeforeMfMenuItem_Click));
            this.m_printMfMenuItem = AddMenuItem(this.mnuFis, "m_printMfMenuItem", "Print MF", new EventHandler(this.m_printMfMenuItem_Click));
            this.m_closeHandleMenuItem = AddMenuItem(this.mnuFis, "m_closeHandleMenuItem", "İşlemi Kapat (Handle Kapat)", new EventHandler(this.m_closeHandleMenuItem_Click));
            this.mnuFis.DropDownItems.Add(new ToolStripSeparator());
            this.m_jumpToECRSinglePaymentMenuItem = AddMenuItem(this.mnuFis, "m_jumpToECRSinglePaymentMenuItem", "JumpToECR (Tek Ödeme)", new EventHandler(this.m_jumpToECRSinglePaymentMenuItem_Click));
            this.m_taxFreeTicketMenuItem = AddMenuItem(this.mnuFis, "m_taxFreeTicketMenuItem", "Tax Free Fişi", new EventHandler(this.m_taxFreeTicketMenuItem_Click));
            this.m_ParkingEntryMenuItem = AddMenuItem(this.mnuFis, "m_ParkingEntryMenuItem", "Otopark Giriş Fişi", new EventHandler(this.m_ParkingEntryMenuItem_Click));

            this.mnuIslemler = AddMenuItem(null, "mnuIslemler", "İşlemler", null);
            this.m_CustomerAdvantageMenuItem = AddMenuItem(this.mnuIslemler, "m_CustomerAdvantageMenuItem", "Müşteri Avans", new EventHandler(this.m_CustomerAdvantageMenuItem_Click));
            this.m_cashAdvantageMenuItem = AddMenuItem(this.mnuIslemler, "m_cashAdvantageMenuItem", "Kasa Avans", new EventHandler(this.m_cashAdvantageMenuItem_Click));
            this.m_cashPaymentMenuItem = AddMenuItem(this.mnuIslemler, "m_cashPaymentMenuItem", "Kasa Ödeme", new EventHandler(this.m_cashPaymentMenuItem_Click));
            this.cariHesapToolStripMenuItem = AddMenuItem(this.mnuIslemler, "cariHesapToolStripMenuItem", "Cari Hesap", new EventHandler(this.cariHesapToolStripMenuItem_Click));
            this.m_matrahsizMenuItem = AddMenuItem(this.mnuIslemler, "m_matrahsizMenuItem", "Matrahsız Satış", new EventHandler(this.m_matrahsizMenuItem_Click));
            this.mnuIslemler.DropDownItems.Add(new ToolStripSeparator());
            this.m_pluReadMenuItem = AddMenuItem(this.mnuIslemler, "m_pluReadMenuItem", "PLU Oku", new EventHandler(this.m_pluReadMenuItem_Click));
            this.m_SalePluToolStripMenuItem = AddMenuItem(this.mnuIslemler, "m_SalePluToolStripMenuItem", "PLU Satış", new EventHandler(this.m_SalePluToolStripMenuItem_Click));
            this.m_readCardMenuItem = AddMenuItem(this.mnuIslemler, "m_readCardMenuItem", "Kart Oku", new EventHandler(this.m_readCardMenuItem_Click));
            this.mnuIslemler.DropDownItems.Add(new ToolStripSeparator());
            this.m_getUniqueIDMenuItem = AddMenuItem(this.mnuIslemler, "m_getUniqueIDMenuItem", "Unique ID Al", new EventHandler(this.m_getUniqueIDMenuItem_Click));
            this.m_setUniqueIDMenuItem = AddMenuItem(this.mnuIslemler, "m_setUniqueIDMenuItem", "Unique ID Listesi", new EventHandler(this.m_setUniqueIDMenuItem_Click));

            this.mnuTablolar = AddMenuItem(null, "mnuTablolar", "Tablolar", null);
            this.m_getSetTicketHeaderMenuItem = AddMenuItem(this.mnuTablolar, "m_getSetTicketHeaderMenuItem", "Fiş Başlığı Oku / Yaz", new EventHandler(this.m_getSetTicketHeaderMenuItem_Click));
            this.m_TaxAndDeptMenuItem = AddMenuItem(this.mnuTablolar, "m_TaxAndDeptMenuItem", "KDV / Departman", new EventHandler(this.m_TaxAndDeptMenuItem_Click));
            this.m_currencyTableMenuItem = AddMenuItem(this.mnuTablolar, "m_currencyTableMenuItem", "Döviz Tablosu", new EventHandler(this.m_currencyTableMenuItem_Click));
            this.m_cashierTableMenuItem = AddMenuItem(this.mnuTablolar, "m_cashierTableMenuItem", "Kasiyer Tablosu", new EventHandler(this.m_cashierTableMenuItem_Click));
            this.m_userMessageMenuItem = AddMenuItem(this.mnuTablolar, "m_userMessageMenuItem", "Kullanıcı Mesajı", new EventHandler(this.m_userMessageMenuItem_Click));

            this.mnuRaporlar = AddMenuItem(null, "mnuRaporlar", "Raporlar / Fonksiyon", null);
            this.m_functionMessageMenuItem = AddMenuItem(this.mnuRaporlar, "m_functionMessageMenuItem", "Fonksiyonlar", new EventHandler(this.m_functionMessageMenuItem_Click));
            this.m_transactionsMenuItem = AddMenuItem(this.mnuRaporlar, "m_transactionsMenuItem", "İşlem Kayıtları", new EventHandler(this.m_transactionsMenuItem_Click));
            this.m_ekuInfoMenuItem = AddMenuItem(this.mnuRaporlar, "m_ekuInfoMenuItem", "EKÜ Bilgisi", new EventHandler(this.m_ekuInfoMenuItem_Click));

            this.mnuHandleList = AddMenuItem(null, "mnuHandleList", "Handle List", null);
            this.m_btnStatus01 = AddMenuItem(this.mnuHandleList, "m_btnStatus01", "01 Açık", new EventHandler(this.m_btnStatus_Click));
            this.m_btnStatus02 = AddMenuItem(this.mnuHandleList, "m_btnStatus02", "02 Arka plan", new EventHandler(this.m_btnStatus_Click));
            this.m_btnStatus03 = AddMenuItem(this.mnuHandleList, "m_btnStatus03", "03 Ön plan", new EventHandler(this.m_btnStatus_Click));
            this.m_btnStatus04 = AddMenuItem(this.mnuHandleList, "m_btnStatus04", "04 Ödenmemiş", new EventHandler(this.m_btnStatus_Click));
            this.m_btnStatus05 = AddMenuItem(this.mnuHandleList, "m_btnStatus05", "05 Ödenmiş", new EventHandler(this.m_btnStatus_Click));
            this.menuStrip1.Items.AddRange(new ToolStripItem[] {
                this.mnuBaglanti, this.mnuFis, this.mnuIslemler, this.mnuTablolar, this.mnuRaporlar, this.mnuHandleList });

            //
            // mnu (handle tree context menu)
            //
            this.mnu.Name = "mnu";
            this.mnuSwitchToForeground = AddMenuItem(null, "mnuSwitchToForeground", "Ön Plana Al", new EventHandler(this.SwitchBackgroundToForeground_Click));
            this.mnu.Items.Add(this.mnuSwitchToForeground);

            //
            // tabControl1
            //
            PlaceControl(this, this.tabControl1, "tabControl1", null, 4, 28, 720, 490);
            this.tabControl1.Padding = new Point(2, 3);
            this.tabControl1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Right;
            this.tabControl1.TabPages.AddRange(new TabPage[] {
                this.tabPage1, this.tabPage2, this.tabPage3, this.tabPage4, this.tabPage5, this.tabPage6,
                this.tabPage7, this.tabPage8, this.tabPage9, this.tabPage10, this.tabPage11 });
            this.tabPage1.Name = "tabPage1"; this.tabPage1.Text = "İşlem";
            this.tabPage2.Name = "tabPage2"; this.tabPage2.Text = "Cari Hesap";
            this.tabPage3.Name = "tabPage3"; this.tabPage3.Text = "Satış";
            this.tabPage4.Name = "tabPage4"; this.tabPage4.Text = "Unique ID";
            this.tabPage5.Name = "tabPage5"; this.tabPage5.Text = "İşlemler";
            this.tabPage6.Name = "tabPage6"; this.tabPage6.Text = "Batch";
            this.tabPage7.Name = "tabPage7"; this.tabPage7.Text = "JumpToECR";
            this.tabPage8.Name = "tabPage8"; this.tabPage8.Text = "Kullanıcı Mesajı";
            this.tabPage9.Name = "tabPage9"; this.tabPage9.Text = "Fonksiyon";
            this.tabPage10.Name = "tabPage10"; this.tabPage10.Text = "KDV / Departman";
            this.tabPage11.Name = "tabPage11"; this.tabPage11.Text = "Bitmap";

            //
            // tabPage1 - İşlem
            //
            this.m_listTransaction = PlaceControl(this.tabPage1, new ListBox(), "m_listTransaction", null, 0, 0, 100, 100);
            this.m_listTransaction.Dock = DockStyle.Fill;
            this.m_listTransaction.HorizontalScrollbar = true;
            this.m_listTransaction.Font = new Font(FontFamily.GenericMonospace, 9F);

            //
            // tabPage2 - Cari Hesap
            //
            PlaceControl(this.tabPage2, new Label(), "lblCariHesapCustName", "Müşteri Adı", 12, 18, 110, 20);
            this.m_txtCariHesapCustName = PlaceControl(this.tabPage2, new TextBox(), "m_txtCariHesapCustName", "", 130, 15, 260, 23);
            PlaceControl(this.tabPage2, new Label(), "lblCariHesapTCKN", "TCKN", 12, 50, 110, 20);
            this.m_txtCariHesapTCKN = PlaceControl(this.tabPage2, new TextBox(), "m_txtCariHesapTCKN", "", 130, 47, 260, 23);
            PlaceControl(this.tabPage2, new Label(), "lblCariHesapVKN", "VKN", 12, 82, 110, 20);
            this.m_txtCariHesapVKN = PlaceControl(this.tabPage2, new TextBox(), "m_txtCariHesapVKN", "", 130, 79, 260, 23);
            PlaceControl(this.tabPage2, new Label(), "lblCariHesapDokumanNo", "Döküman No", 12, 114, 110, 20);
            this.m_txtCariHesapDokumanNo = PlaceControl(this.tabPage2, new TextBox(), "m_txtCariHesapDokumanNo", "", 130, 111, 260, 23);
            PlaceControl(this.tabPage2, new Label(), "lblCariHesapDate", "Döküman Tarihi", 12, 146, 110, 20);
            this.m_dateCariHesapDate = PlaceControl(this.tabPage2, new DateTimePicker(), "m_dateCariHesapDate", null, 130, 143, 160, 23);
            this.m_dateCariHesapDate.Format = DateTimePickerFormat.Short;
            this.m_btnSendCariHesap = PlaceControl(this.tabPage2, new Button(), "m_btnSendCariHesap", "Cari Hesap Gönder", 130, 182, 180, 30);
            this.m_btnSendCariHesap.Click += new EventHandler(this.m_btnSendCariHesap_Click);

            //
            // tabPage3 - Satış
            //
            PlaceControl(this.tabPage3, this.groupBox16, "groupBox16", "Kampanya", 8, 6, 340, 130);
            this.m_chcSaleWithoutCampaign = PlaceControl(this.groupBox16, new CheckBox(), "m_chcSaleWithoutCampaign", "Kampanyasız satış", 10, 24, 310, 22);

            PlaceControl(this.tabPage3, this.groupBox17, "groupBox17", "Kampanya", 8, 6, 340, 130);
            this.groupBox17.Visible = false;
            this.groupBox17.VisibleChanged += new EventHandler(this.groupBox17_VisibleChanged);
            this.m_lblKampanya = PlaceControl(this.groupBox17, new Label(), "m_lblKampanya", "", 10, 22, 320, 100);

            PlaceControl(this.tabPage3, new Label(), "lblPluBarcode", "Barkod", 18, 149, 65, 20);
            this.m_txtPluBarcode = PlaceControl(this.tabPage3, new TextBox(), "m_txtPluBarcode", "", 88, 146, 245, 23);
            this.m_txtPluBarcode.KeyPress += new KeyPressEventHandler(this.m_txtPluBarcode_KeyPress);
            this.m_chcTaxFreeActive = PlaceControl(this.tabPage3, new CheckBox(), "m_chcTaxFreeActive", "Tax Free Aktif", 18, 178, 310, 22);
            this.m_chcTaxFreeActive2 = PlaceControl(this.tabPage3, new CheckBox(), "m_chcTaxFreeActive2", "Tax Free Aktif 2", 18, 204, 310, 22);

            this.chkBanka = PlaceControl(this.tabPage3, new CheckBox(), "chkBanka", "Banka Seç", 360, 6, 340, 22);
            this.m_chcManualPanEntryNotAllowed = PlaceControl(this.tabPage3, new CheckBox(), "m_chcManualPanEntryNotAllowed", "Manuel PAN girişine izin verme", 360, 30, 340, 22);
            this.m_chcLoyaltyPointNotSupported = PlaceControl(this.tabPage3, new CheckBox(), "m_chcLoyaltyPointNotSupported", "Puan kullanımı desteklenmiyor", 360, 54, 340, 22);
            this.m_chcAllInputFromEcr = PlaceControl(this.tabPage3, new CheckBox(), "m_chcAllInputFromEcr", "Tüm girişler ÖKC'den", 360, 78, 340, 22);
            this.m_chcDoNotAskForMissingLoyaltyPoint = PlaceControl(this.tabPage3, new CheckBox(), "m_chcDoNotAskForMissingLoyaltyPoint", "Eksik puanı sorma", 360, 102, 340, 22);
            this.m_chcAuthorisationForInvoicePayment = PlaceControl(this.tabPage3, new CheckBox(), "m_chcAuthorisationForInvoicePayment", "Fatura ödemesi için provizyon", 360, 126, 340, 22);

            this.m_btnPaymentCash = PlaceControl(this, new Button(), "m_btnPaymentCash", "NAKİT", 732, 242, 114, 30);
            this.m_btnPaymentCash.Click += new EventHandler(this.m_btnPaymentCash_Click);
            this.m_btnOtherPayment_034 = PlaceControl(this, new Button(), "m_btnOtherPayment_034", "Diğer Ödeme", 856, 242, 114, 30);
            this.m_btnOtherPayment_034.Click += new EventHandler(this.m_btnOtherPayment_034_Click);
            this.m_btn_049 = PlaceControl(this, new Button(), "m_btn_049", "Faturalı Ödeme", 980, 242, 114, 30);
            this.m_btn_049.Click += new EventHandler(this.m_btn_049_Click);
            this.m_btnReloadTransaction = PlaceControl(this.tabPage3, new Button(), "m_btnReloadTransaction", "İşlemi Yeniden Yükle", 530, 182, 172, 30);
            this.m_btnReloadTransaction.Click += new EventHandler(this.m_btnReloadTransaction_Click);
            this.m_btn_053 = PlaceControl(this, new Button(), "m_btn_053", "Satır İndirim", 732, 276, 114, 30);
            this.m_btn_053.Click += new EventHandler(this.m_btn_053_Click);
            this.m_btn_032 = PlaceControl(this, new Button(), "m_btn_032", "Toplam İndirim", 856, 276, 114, 30);
            this.m_btn_032.Click += new EventHandler(this.m_btn_032_Click);
            this.m_btnMusteriSorgu = PlaceControl(this.tabPage3, new Button(), "m_btnMusteriSorgu", "Müşteri Sorgu", 356, 216, 168, 30);
            this.m_btnMusteriSorgu.Click += new EventHandler(this.m_btnMusteriSorgu_Click);
            this.m_btnLoyaltyIslem = PlaceControl(this.tabPage3, new Button(), "m_btnLoyaltyIslem", "Loyalty İşlem", 530, 216, 172, 30);
            this.m_btnLoyaltyIslem.Click += new EventHandler(this.m_btnLoyaltyIslem_Click);
            this.button2 = PlaceControl(this.tabPage3, new Button(), "button2", "Test", 8, 250, 168, 30);
            this.button2.Click += new EventHandler(this.button2_Click);

            PlaceControl(this.tabPage3, new Label(), "lblBankErrorMessage", "Banka Hata Mesajları", 8, 288, 300, 18);
            this.m_lstBankErrorMessage = PlaceControl(this.tabPage3, new ListBox(), "m_lstBankErrorMessage", null, 8, 308, 694, 148);
            this.m_lstBankErrorMessage.HorizontalScrollbar = true;

            //
            // tabPage4 - Unique ID
            //
            this.m_lstUniqueID = PlaceControl(this.tabPage4, new ListBox(), "m_lstUniqueID", null, 8, 8, 694, 300);
            this.m_lstUniqueID.HorizontalScrollbar = true;
            PlaceControl(this.tabPage4, new Label(), "lblServiceBranchCode", "Şube Kodu", 8, 321, 90, 20);
            this.m_txtServiceBranchCode = PlaceControl(this.tabPage4, new TextBox(), "m_txtServiceBranchCode", "", 100, 318, 160, 23);
            this.m_btnServiceComplete = PlaceControl(this.tabPage4, new Button(), "m_btnServiceComplete", "Servisten Unique ID Al", 270, 315, 200, 30);
            this.m_btnServiceComplete.Click += new EventHandler(this.m_btnServiceComplete_Click);
            this.label2 = PlaceControl(this.tabPage4, new Label(), "label2", "", 8, 355, 694, 40);

            //
            // tabPage5 - İşlemler (one group box visible at a time, all at the same spot)
            //
            // groupBox9 - matrahsız
            PlaceControl(this.tabPage5, this.groupBox9, "groupBox9", "Matrahsız", 8, 8, 480, 300);
            this.groupBox9.Visible = false;
            this.m_rbMatrahsiz1 = PlaceControl(this.groupBox9, new RadioButton(), "m_rbMatrahsiz1", "MATRAHSIZ_TYPE_ILAC", 12, 24, 400, 24);
            this.m_rbMatrahsiz2 = PlaceControl(this.groupBox9, new RadioButton(), "m_rbMatrahsiz2", "MATRAHSIZ_TYPE_MUAYANE", 12, 52, 400, 24);
            this.m_rbMatrahsiz3 = PlaceControl(this.groupBox9, new RadioButton(), "m_rbMatrahsiz3", "MATRAHSIZ_TYPE_MUAYANE_RECETE", 12, 80, 400, 24);
            this.m_rbMatrahsiz4 = PlaceControl(this.groupBox9, new RadioButton(), "m_rbMatrahsiz4", "MATRAHSIZ_TYPE_INVOICE_COLLECTION", 12, 108, 400, 24);
            foreach (RadioButton rb in new RadioButton[] { this.m_rbMatrahsiz1, this.m_rbMatrahsiz2, this.m_rbMatrahsiz3, this.m_rbMatrahsiz4 })
                rb.CheckedChanged += new EventHandler(this.m_rbMatrahsizOption_CheckedChanged);
            PlaceControl(this.groupBox9, new Label(), "lblMatrahsizOptionSum", "Tip:", 12, 145, 40, 20);
            this.m_lblMatrahsizOptionSum = PlaceControl(this.groupBox9, new Label(), "m_lblMatrahsizOptionSum", "0", 55, 145, 60, 20);
            this.m_btnCompleteMatrahsiz = PlaceControl(this.groupBox9, new Button(), "m_btnCompleteMatrahsiz", "Matrahsız Satış", 12, 175, 170, 30);
            this.m_btnCompleteMatrahsiz.Click += new EventHandler(this.m_btnCompleteMatrahsiz_Click);

            // groupBox12 - adjustment (discount / increase)
            PlaceControl(this.tabPage5, this.groupBox12, "groupBox12", "İndirim / Artırım", 8, 8, 480, 300);
            this.groupBox12.Visible = false;
            PlaceControl(this.groupBox12, new Label(), "lblItemOrderNo", "Satır No", 12, 31, 80, 20);
            this.m_txtItemOrderNo = PlaceControl(this.groupBox12, new TextBox(), "m_txtItemOrderNo", "", 95, 28, 100, 23);
            this.m_btnJustOneItem = PlaceControl(this.groupBox12, new Button(), "m_btnJustOneItem", "Uygula", 205, 25, 110, 30);
            this.m_btnJustOneItem.Click += new EventHandler(this.m_btnJustOneItem_Click);

            // groupBox13 - other payment
            PlaceControl(this.tabPage5, this.groupBox13, "groupBox13", "Diğer Ödeme", 8, 8, 480, 300);
            this.groupBox13.Visible = false;
            this.radioButton34 = PlaceControl(this.groupBox13, new RadioButton(), "radioButton34", "HEDİYE ÇEKİ", 12, 24, 250, 24);
            this.radioButton34.Tag = "2";
            this.radioButton35 = PlaceControl(this.groupBox13, new RadioButton(), "radioButton35", "YEMEK ÇEKİ", 12, 52, 250, 24);
            this.radioButton35.Tag = "3";
            this.radioButton36 = PlaceControl(this.groupBox13, new RadioButton(), "radioButton36", "AÇIK HESAP", 12, 80, 250, 24);
            this.radioButton36.Tag = "12";
            this.m_btnCompleteOtherPayment = PlaceControl(this.groupBox13, new Button(), "m_btnCompleteOtherPayment", "Ödemeyi Tamamla", 12, 115, 170, 30);
            this.m_btnCompleteOtherPayment.Click += new EventHandler(this.m_btnCompleteOtherPayment_Click);

            // groupBox14 - invoice
            PlaceControl(this.tabPage5, this.groupBox14, "groupBox14", "Fatura", 8, 8, 480, 300);
            this.groupBox14.Visible = false;
            PlaceControl(this.groupBox14, new Label(), "lblInvoiceType", "Fatura Tipi", 12, 27, 100, 20);
            this.m_cmbInvoiceType = PlaceControl(this.groupBox14, new ComboBox(), "m_cmbInvoiceType", null, 120, 24, 200, 23);
            this.m_cmbInvoiceType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.m_cmbInvoiceType.Items.AddRange(new object[] { "Kağıt Fatura", "E-Fatura", "E-Arşiv" });
            this.m_cmbInvoiceType.SelectedIndex = 0;
            PlaceControl(this.groupBox14, new Label(), "lblTCK_No", "TCKN", 12, 57, 100, 20);
            this.m_txtTCK_No = PlaceControl(this.groupBox14, new TextBox(), "m_txtTCK_No", "", 120, 54, 200, 23);
            PlaceControl(this.groupBox14, new Label(), "lblVKN", "VKN", 12, 87, 100, 20);
            this.m_txtVKN = PlaceControl(this.groupBox14, new TextBox(), "m_txtVKN", "", 120, 84, 200, 23);
            PlaceControl(this.groupBox14, new Label(), "lblInvoiceNo", "Fatura No", 12, 117, 100, 20);
            this.m_txtInvoiceNo = PlaceControl(this.groupBox14, new TextBox(), "m_txtInvoiceNo", "", 120, 114, 200, 23);
            PlaceControl(this.groupBox14, new Label(), "lblInvoiceAmount", "Fatura Tutarı", 12, 147, 100, 20);
            this.m_txtInvoiceAmount = PlaceControl(this.groupBox14, new TextBox(), "m_txtInvoiceAmount", "", 120, 144, 200, 23);
            PlaceControl(this.groupBox14, new Label(), "lblInvoiceDate", "Fatura Tarihi", 12, 177, 100, 20);
            this.m_dateInvoiceDate = PlaceControl(this.groupBox14, new DateTimePicker(), "m_dateInvoiceDate", null, 120, 174, 160, 23);
            this.m_dateInvoiceDate.Format = DateTimePickerFormat.Short;
            this.m_chcIrsaliye = PlaceControl(this.groupBox14, new CheckBox(), "m_chcIrsaliye", "İrsaliye", 120, 206, 150, 22);
            this.m_btnSendInvoice = PlaceControl(this.groupBox14, new Button(), "m_btnSendInvoice", "Fatura Gönder", 120, 240, 170, 30);
            this.m_btnSendInvoice.Click += new EventHandler(this.m_btnSendInvoice_Click);

            //
            // tabPage6 - Batch
            //
            this.m_listBatchCommand = PlaceControl(this.tabPage6, new ListBox(), "m_listBatchCommand", null, 8, 8, 694, 400);
            this.m_listBatchCommand.HorizontalScrollbar = true;
            this.m_btnSendOnCable = PlaceControl(this.tabPage6, new Button(), "m_btnSendOnCable", "Gönder", 8, 416, 160, 30);
            this.m_btnSendOnCable.Click += new EventHandler(this.m_btnSendOnCable_Click);

            //
            // tabPage7 - JumpToECR options (the check box Text is what the handler switches on)
            //
            this.m_chcJumpOption01 = PlaceControl(this.tabPage7, new CheckBox(), "m_chcJumpOption01", "GMP3_OPTION_RETURN_AFTER_SINGLE_PAYMENT", 8, 6, 440, 22);
            this.m_chcJumpOption02 = PlaceControl(this.tabPage7, new CheckBox(), "m_chcJumpOption02", "GMP3_OPTION_RETURN_AFTER_COMPLETE_PAYMENT", 8, 28, 440, 22);
            this.m_chcJumpOption03 = PlaceControl(this.tabPage7, new CheckBox(), "m_chcJumpOption03", "GMP3_OPTION_DONT_ALLOW_NEW_ITEM", 8, 50, 440, 22);
            this.m_chcJumpOption04 = PlaceControl(this.tabPage7, new CheckBox(), "m_chcJumpOption04", "GMP3_OPTION_DONT_ALLOW_VOID_ITEM", 8, 72, 440, 22);
            this.m_chcJumpOption05 = PlaceControl(this.tabPage7, new CheckBox(), "m_chcJumpOption05", "GMP3_OPTION_DONT_ALLOW_VOID_PAYMENT", 8, 94, 440, 22);
            this.m_chcJumpOption06 = PlaceControl(this.tabPage7, new CheckBox(), "m_chcJumpOption06", "GMP3_OPTION_CONTINUE_IN_OFFLINE_MODE", 8, 116, 440, 22);
            this.m_chcJumpOption07 = PlaceControl(this.tabPage7, new CheckBox(), "m_chcJumpOption07", "GMP3_OPTION_DONT_SEND_TRANSACTION_RESULT", 8, 138, 440, 22);
            this.m_chcJumpOption08 = PlaceControl(this.tabPage7, new CheckBox(), "m_chcJumpOption08", "GMP3_OPTION_DONT_ALLOW_NEW_PAYMENT_CASH_TL", 8, 160, 440, 22);
            this.m_chcJumpOption09 = PlaceControl(this.tabPage7, new CheckBox(), "m_chcJumpOption09", "GMP3_OPTION_DONT_ALLOW_NEW_PAYMENT_CASH_EXCHANGE", 8, 182, 440, 22);
            this.m_chcJumpOption10 = PlaceControl(this.tabPage7, new CheckBox(), "m_chcJumpOption10", "GMP3_OPTION_DONT_ALLOW_NEW_PAYMENT_BANKCARD", 8, 204, 440, 22);
            this.m_chcJumpOption11 = PlaceControl(this.tabPage7, new CheckBox(), "m_chcJumpOption11", "GMP3_OPTION_DONT_ALLOW_NEW_PAYMENT_YEMEKCEKI", 8, 226, 440, 22);
            this.m_chcJumpOption12 = PlaceControl(this.tabPage7, new CheckBox(), "m_chcJumpOption12", "GMP3_OPTION_DONT_ALLOW_NEW_PAYMENT_MOBILE", 8, 248, 440, 22);
            this.m_chcJumpOption13 = PlaceControl(this.tabPage7, new CheckBox(), "m_chcJumpOption13", "GMP3_OPTION_DONT_ALLOW_NEW_PAYMENT_HEDIYECEKI", 8, 270, 440, 22);
            this.m_chcJumpOption14 = PlaceControl(this.tabPage7, new CheckBox(), "m_chcJumpOption14", "GMP3_OPTION_DONT_ALLOW_NEW_PAYMENT_IKRAM", 8, 292, 440, 22);
            this.m_chcJumpOption15 = PlaceControl(this.tabPage7, new CheckBox(), "m_chcJumpOption15", "GMP3_OPTION_DONT_ALLOW_NEW_PAYMENT_ODEMESIZ", 8, 314, 440, 22);
            this.m_chcJumpOption16 = PlaceControl(this.tabPage7, new CheckBox(), "m_chcJumpOption16", "GMP3_OPTION_DONT_ALLOW_NEW_PAYMENT_KAPORA", 8, 336, 440, 22);
            this.m_chcJumpOption17 = PlaceControl(this.tabPage7, new CheckBox(), "m_chcJumpOption17", "GMP3_OPTION_DONT_ALLOW_NEW_PAYMENT_PUAN", 8, 358, 440, 22);
            this.m_chcJumpOption18 = PlaceControl(this.tabPage7, new CheckBox(), "m_chcJumpOption18", "GMP3_OPTION_DONT_ALLOW_NEW_PAYMENT", 8, 380, 440, 22);
            foreach (CheckBox cb in new CheckBox[] {
                this.m_chcJumpOption01, this.m_chcJumpOption02, this.m_chcJumpOption03, this.m_chcJumpOption04, this.m_chcJumpOption05, this.m_chcJumpOption06,
                this.m_chcJumpOption07, this.m_chcJumpOption08, this.m_chcJumpOption09, this.m_chcJumpOption10, this.m_chcJumpOption11, this.m_chcJumpOption12,
                this.m_chcJumpOption13, this.m_chcJumpOption14, this.m_chcJumpOption15, this.m_chcJumpOption16, this.m_chcJumpOption17, this.m_chcJumpOption18 })
            {
                cb.AutoSize = true;
                cb.CheckedChanged += new EventHandler(this.m_chcJumpToEcrOptions_CheckedChanged);
            }
            PlaceControl(this.tabPage7, new Label(), "lblOptionSum", "Seçenek Toplamı:", 490, 10, 120, 20);
            this.m_lblOptionSum = PlaceControl(this.tabPage7, new Label(), "m_lblOptionSum", "0", 612, 10, 90, 20);
            this.m_btnCompleteJumpToEcr = PlaceControl(this.tabPage7, new Button(), "m_btnCompleteJumpToEcr", "JumpToECR Gönder", 490, 40, 200, 30);
            this.m_btnCompleteJumpToEcr.Click += new EventHandler(this.m_btnCompleteJumpToEcr_Click);

            //
            // tabPage8 - Kullanıcı Mesajı
            //
            this.m_lstUserMessage = PlaceControl(this.tabPage8, new ListBox(), "m_lstUserMessage", null, 0, 0, 100, 100);
            this.m_lstUserMessage.Dock = DockStyle.Fill;
            this.m_lstUserMessage.SelectionMode = SelectionMode.MultiExtended;
            this.m_lstUserMessage.Items.AddRange(new object[] { "TEŞEKKÜR EDERİZ", "YİNE BEKLERİZ", "İYİ GÜNLER" });
            this.m_lstUserMessage.SelectedIndexChanged += new EventHandler(this.m_lstUserMessage_SelectedIndexChanged);

            //
            // tabPage9 - Fonksiyon (groupBox8 must hold RadioButtons only; the last two
            // characters of each name are the FunctionFlags value)
            //
            PlaceControl(this.tabPage9, this.groupBox8, "groupBox8", "Fonksiyon", 8, 6, 420, 262);
            this.m_rbFunction01 = PlaceControl(this.groupBox8, new RadioButton(), "m_rbFunction01", "PARAMETRE YÜKLE", 10, 20, 200, 24);
            this.m_rbFunction02 = PlaceControl(this.groupBox8, new RadioButton(), "m_rbFunction02", "Z RAPOR", 10, 45, 200, 24);
            this.m_rbFunction03 = PlaceControl(this.groupBox8, new RadioButton(), "m_rbFunction03", "X RAPOR", 10, 70, 200, 24);
            this.m_rbFunction03.Checked = true;
            this.m_rbFunction04 = PlaceControl(this.groupBox8, new RadioButton(), "m_rbFunction04", "MALİ RAPOR", 10, 95, 200, 24);
            this.m_rbFunction05 = PlaceControl(this.groupBox8, new RadioButton(), "m_rbFunction05", "EKÜ RAPOR", 10, 120, 200, 24);
            this.m_rbFunction06 = PlaceControl(this.groupBox8, new RadioButton(), "m_rbFunction06", "MALİ KÜMÜLATİF", 10, 145, 200, 24);
            this.m_rbFunction07 = PlaceControl(this.groupBox8, new RadioButton(), "m_rbFunction07", "Z RAPOR GÖNDER", 10, 170, 200, 24);
            this.m_rbFunction12 = PlaceControl(this.groupBox8, new RadioButton(), "m_rbFunction12", "ÇEKMECE AÇ", 10, 195, 200, 24);
            this.m_rbFunction15 = PlaceControl(this.groupBox8, new RadioButton(), "m_rbFunction15", "BANKA GÜN SONU", 10, 220, 200, 24);
            this.m_rbFunction16 = PlaceControl(this.groupBox8, new RadioButton(), "m_rbFunction16", "BANKA PARAMETRE YÜKLE", 215, 20, 200, 24);
            this.m_rbFunction17 = PlaceControl(this.groupBox8, new RadioButton(), "m_rbFunction17", "BANKA İADE", 215, 45, 200, 24);
            this.m_rbFunction19 = PlaceControl(this.groupBox8, new RadioButton(), "m_rbFunction19", "EKÜ SON FİŞ KOPYA", 215, 70, 200, 24);
            this.m_rbFunction20 = PlaceControl(this.groupBox8, new RadioButton(), "m_rbFunction20", "EKÜ SON KOPYA", 215, 95, 200, 24);
            this.m_rbFunction22 = PlaceControl(this.groupBox8, new RadioButton(), "m_rbFunction22", "EKÜ İKİ TARİH ARASI", 215, 120, 200, 24);
            this.m_rbFunction23 = PlaceControl(this.groupBox8, new RadioButton(), "m_rbFunction23", "EKÜ FİŞTEN FİŞE", 215, 145, 200, 24);
            this.m_rbFunction25 = PlaceControl(this.groupBox8, new RadioButton(), "m_rbFunction25", "EKÜ DETAY", 215, 170, 200, 24);
            this.m_rbFunction28 = PlaceControl(this.groupBox8, new RadioButton(), "m_rbFunction28", "BANKA İPTAL", 215, 195, 200, 24);
            this.m_rbFunction36 = PlaceControl(this.groupBox8, new RadioButton(), "m_rbFunction36", "VAS ÖDEME İPTAL", 215, 220, 200, 24);

            PlaceControl(this.tabPage9, new Label(), "lblZNoStart", "Z No Başlangıç", 438, 15, 105, 20);
            this.m_ZNo_Start = PlaceControl(this.tabPage9, new TextBox(), "m_ZNo_Start", "", 548, 12, 150, 23);
            PlaceControl(this.tabPage9, new Label(), "lblZNoFinish", "Z No Bitiş", 438, 45, 105, 20);
            this.m_ZNo_Finish = PlaceControl(this.tabPage9, new TextBox(), "m_ZNo_Finish", "", 548, 42, 150, 23);
            PlaceControl(this.tabPage9, new Label(), "lblFNoStart", "F No Başlangıç", 438, 75, 105, 20);
            this.m_FNo_Start = PlaceControl(this.tabPage9, new TextBox(), "m_FNo_Start", "", 548, 72, 150, 23);
            PlaceControl(this.tabPage9, new Label(), "lblFNoFinish", "F No Bitiş", 438, 105, 105, 20);
            this.m_FNo_Finish = PlaceControl(this.tabPage9, new TextBox(), "m_FNo_Finish", "", 548, 102, 150, 23);
            PlaceControl(this.tabPage9, new Label(), "lblEkuNo", "EKÜ No", 438, 135, 105, 20);
            this.m_EkuNo = PlaceControl(this.tabPage9, new TextBox(), "m_EkuNo", "", 548, 132, 150, 23);
            this.checkBox1 = PlaceControl(this.tabPage9, new CheckBox(), "checkBox1", "Tarih Aralığı", 438, 165, 200, 22);
            this.checkBox1.CheckedChanged += new EventHandler(this.checkBox1_CheckedChanged);
            PlaceControl(this.tabPage9, new Label(), "lblDateStart", "Başlangıç", 438, 195, 105, 20);
            this.m_Date_Start = PlaceControl(this.tabPage9, new DateTimePicker(), "m_Date_Start", null, 548, 192, 150, 23);
            PlaceControl(this.tabPage9, new Label(), "lblDateFinish", "Bitiş", 438, 225, 105, 20);
            this.m_Date_Finish = PlaceControl(this.tabPage9, new DateTimePicker(), "m_Date_Finish", null, 548, 222, 150, 23);
            foreach (DateTimePicker dtp in new DateTimePicker[] { this.m_Date_Start, this.m_Date_Finish })
            {
                dtp.Format = DateTimePickerFormat.Custom;
                dtp.CustomFormat = "dd.MM.yyyy HH:mm";
                dtp.Enabled = false;
            }
            this.m_btnFunctionMessage = PlaceControl(this.tabPage9, new Button(), "m_btnFunctionMessage", "Fonksiyonu Çalıştır", 8, 280, 200, 32);
            this.m_btnFunctionMessage.Click += new EventHandler(this.m_btnFunctionMessage_Click);

            //
            // tabPage10 - KDV / Departman
            //
            this.m_listTax = PlaceControl(this.tabPage10, new ListView(), "m_listTax", null, 8, 8, 190, 400);
            this.m_listTax.View = View.Details;
            this.m_listTax.FullRowSelect = true;
            this.m_listTax.Columns.Add("No", 50);
            this.m_listTax.Columns.Add("Oran", 110);
            PlaceControl(this.tabPage10, this.dataGridView1, "dataGridView1", null, 206, 8, 496, 400);
            this.dataGridView1.AllowUserToAddRows = false;
            this.m_btnTaxAndDeptComplete = PlaceControl(this.tabPage10, new Button(), "m_btnTaxAndDeptComplete", "Departmanları Kaydet", 206, 416, 200, 30);
            this.m_btnTaxAndDeptComplete.Click += new EventHandler(this.m_btnTaxAndDeptComplete_Click);

            //
            // tabPage11 - Bitmap
            //
            this.m_ListBitmapFiles = PlaceControl(this.tabPage11, new ListBox(), "m_ListBitmapFiles", null, 8, 8, 420, 400);
            this.m_ListBitmapFiles.HorizontalScrollbar = true;
            PlaceControl(this.tabPage11, this.grpBitmapType, "grpBitmapType", "Dosya Tipi", 440, 8, 260, 52);
            this.radioButton17 = PlaceControl(this.grpBitmapType, new RadioButton(), "radioButton17", "Bitmap", 12, 20, 150, 24);
            this.radioButton17.Checked = true;
            this.m_btnGetBitmapFiles = PlaceControl(this.tabPage11, new Button(), "m_btnGetBitmapFiles", "Dosyaları Listele", 440, 70, 260, 30);
            this.m_btnGetBitmapFiles.Click += new EventHandler(this.m_btnGetBitmapFiles_Click);
            this.m_btnDownloadBitmapFiles = PlaceControl(this.tabPage11, new Button(), "m_btnDownloadBitmapFiles", "Dosya Yükle", 440, 106, 260, 30);
            this.m_btnDownloadBitmapFiles.Click += new EventHandler(this.m_btnDownloadBitmapFiles_Click);
            this.m_btnRemoveBitmapFiles = PlaceControl(this.tabPage11, new Button(), "m_btnRemoveBitmapFiles", "Dosya Sil", 440, 142, 260, 30);
            this.m_btnRemoveBitmapFiles.Click += new EventHandler(this.m_btnRemoveBitmapFiles_Click);

            //
            // Right-hand panel (always visible)
            //
            this.m_btnStartPairing = PlaceControl(this, new Button(), "m_btnStartPairing", "Eşleşme Başlat", 732, 30, 170, 30);
            this.m_btnStartPairing.Click += new EventHandler(this.m_btnStartPairing_Click);
            this.btnCancelReceipt = PlaceControl(this, new Button(), "btnCancelReceipt", "Fiş İptal", 908, 30, 90, 30);
            this.btnCancelReceipt.Click += new EventHandler(this.btnCancelReceipt_Click);
            this.btnClose = PlaceControl(this, new Button(), "btnClose", "Kapat", 1004, 30, 90, 30);
            this.btnClose.Click += new EventHandler(this.btnClose_Click);

            PlaceControl(this, new Label(), "lblInputData", "Tutar / Barkod", 732, 71, 100, 20);
            this.m_txtInputData = PlaceControl(this, new TextBox(), "m_txtInputData", "", 835, 68, 140, 23);
            this.m_comboBoxCurrency = PlaceControl(this, new ComboBox(), "m_comboBoxCurrency", null, 980, 68, 114, 23);
            this.m_comboBoxCurrency.DropDownStyle = ComboBoxStyle.DropDownList;

            PlaceControl(this, this.grpMode, "grpMode", "Mod", 732, 96, 200, 48);
            this.m_rbSingleMode = PlaceControl(this.grpMode, new RadioButton(), "m_rbSingleMode", "Tekli", 10, 18, 80, 24);
            this.m_rbSingleMode.Checked = true;
            this.m_rbBatchMode = PlaceControl(this.grpMode, new RadioButton(), "m_rbBatchMode", "Batch", 100, 18, 90, 24);
            PlaceControl(this, new Label(), "lblFisTip", "Fiş Tipi", 940, 100, 150, 18);
            this.cmbFisTip = PlaceControl(this, new ComboBox(), "cmbFisTip", null, 940, 120, 154, 23);
            this.cmbFisTip.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbFisTip.Items.AddRange(new object[] { "Net Fiyat", "Brüt Fiyat + İndirim" });
            this.cmbFisTip.SelectedIndex = 0;

            PlaceControl(this, new Label(), "lblCurrentTransactionHandle", "Handle", 732, 153, 55, 20);
            this.m_lblCurrentTransactionHandle = PlaceControl(this, new Label(), "m_lblCurrentTransactionHandle", "0", 790, 150, 76, 22);
            this.m_lblCurrentTransactionHandle.BorderStyle = BorderStyle.Fixed3D;
            this.m_lblCurrentTransactionHandle.DoubleClick += new EventHandler(this.m_lblCurrentTransactionHandle_DoubleClick);
            this.chkBackground = PlaceControl(this, new CheckBox(), "chkBackground", "Arka Plan", 868, 150, 96, 22);
            this.chkBackground.CheckedChanged += new EventHandler(this.chkBackground_CheckedChanged);
            this.m_lblProcDate = PlaceControl(this, new Label(), "m_lblProcDate", "", 966, 153, 62, 20);
            this.m_lblProcTime = PlaceControl(this, new Label(), "m_lblProcTime", "", 1030, 153, 64, 20);
            this.m_lblErrorCode = PlaceControl(this, new Label(), "m_lblErrorCode", "", 732, 178, 362, 40);
            this.m_lblErrorCode.BorderStyle = BorderStyle.Fixed3D;
            this.m_lblErrorCode.ForeColor = Color.DarkRed;
            this.progressBar1 = PlaceControl(this, new ProgressBar(), "progressBar1", null, 732, 222, 362, 16);
            this.progressBar1.Visible = false;

            PlaceControl(this, new Label(), "lblHandleList", "Handle Listesi (sağ tık: Ön Plana Al)", 732, 312, 362, 18);
            this.m_treeHandleList = PlaceControl(this, new TreeView(), "m_treeHandleList", null, 732, 332, 362, 186);
            this.m_treeHandleList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            this.m_treeHandleList.NodeMouseClick += new TreeNodeMouseClickEventHandler(this.m_treeHandleList_NodeMouseClick);
            foreach (Control c in new Control[] { this.m_btnStartPairing, this.btnCancelReceipt, this.btnClose, this.m_txtInputData,
                this.m_comboBoxCurrency, this.grpMode, this.cmbFisTip, this.m_lblCurrentTransactionHandle, this.chkBackground, this.m_lblProcDate,
                this.m_lblProcTime, this.m_lblErrorCode, this.progressBar1, this.m_btnPaymentCash, this.m_btnOtherPayment_034,
                this.m_btn_049, this.m_btn_053, this.m_btn_032 })
                c.Anchor = AnchorStyles.Top | AnchorStyles.Right;

            //
            // Bottom area: result display and log
            //
            this.textBox1 = PlaceControl(this, new TextBox(), "textBox1", "", 4, 524, 540, 192);
            this.textBox1.Multiline = true;
            this.textBox1.ReadOnly = true;
            this.textBox1.ScrollBars = ScrollBars.Vertical;
            this.textBox1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblLog1 = PlaceControl(this, new ListView(), "lblLog1", null, 550, 524, 460, 192);
            this.lblLog1.View = View.List;
            this.lblLog1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.btnClear = PlaceControl(this, new Button(), "btnClear", "Temizle", 1016, 524, 78, 30);
            this.btnClear.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClear.Click += new EventHandler(this.btnClear_Click);

            //
            // GMPForm
            //
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(1100, 720);
            this.MinimumSize = new Size(1000, 600);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "GMPForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "GmpSampleSim";
            this.Load += new EventHandler(this.GMPForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.mnu.ResumeLayout(false);
            this.grpMode.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        // Menus
        public MenuStrip menuStrip1;
        public ToolStripMenuItem mnuBaglanti;
        public ToolStripMenuItem mnuFis;
        public ToolStripMenuItem mnuIslemler;
        public ToolStripMenuItem mnuTablolar;
        public ToolStripMenuItem mnuRaporlar;
        public ToolStripMenuItem mnuHandleList;
        public ToolStripMenuItem checkInterfacePairingStatusToolStripMenuItem;
        public ToolStripMenuItem m_openHandleMenuItem;
        public ToolStripMenuItem ticketHeader_001;
        public ToolStripMenuItem m_OptionFlagsMenuItem;
        public ToolStripMenuItem m_printBeforeMfMenuItem;
        public ToolStripMenuItem m_printMfMenuItem;
        public ToolStripMenuItem m_closeHandleMenuItem;
        public ToolStripMenuItem m_jumpToECRSinglePaymentMenuItem;
        public ToolStripMenuItem m_taxFreeTicketMenuItem;
        public ToolStripMenuItem m_ParkingEntryMenuItem;
        public ToolStripMenuItem m_CustomerAdvantageMenuItem;
        public ToolStripMenuItem m_cashAdvantageMenuItem;
        public ToolStripMenuItem m_cashPaymentMenuItem;
        public ToolStripMenuItem cariHesapToolStripMenuItem;
        public ToolStripMenuItem m_matrahsizMenuItem;
        public ToolStripMenuItem m_pluReadMenuItem;
        public ToolStripMenuItem m_SalePluToolStripMenuItem;
        public ToolStripMenuItem m_getSetTicketHeaderMenuItem;
        public ToolStripMenuItem m_userMessageMenuItem;
        public ToolStripMenuItem m_readCardMenuItem;
        public ToolStripMenuItem m_getUniqueIDMenuItem;
        public ToolStripMenuItem m_setUniqueIDMenuItem;
        public ToolStripMenuItem m_functionMessageMenuItem;
        public ToolStripMenuItem m_TaxAndDeptMenuItem;
        public ToolStripMenuItem m_currencyTableMenuItem;
        public ToolStripMenuItem m_cashierTableMenuItem;
        public ToolStripMenuItem m_transactionsMenuItem;
        public ToolStripMenuItem m_ekuInfoMenuItem;
        public ToolStripMenuItem m_btnStatus01;
        public ToolStripMenuItem m_btnStatus02;
        public ToolStripMenuItem m_btnStatus03;
        public ToolStripMenuItem m_btnStatus04;
        public ToolStripMenuItem m_btnStatus05;
        public ContextMenuStrip mnu;
        public ToolStripMenuItem mnuSwitchToForeground;

        // Always visible
        public Button m_btnStartPairing;
        public TextBox m_txtInputData;
        public ComboBox m_comboBoxCurrency;
        public GroupBox grpMode;
        public RadioButton m_rbSingleMode;
        public RadioButton m_rbBatchMode;
        public TextBox textBox1;
        public Label m_lblErrorCode;
        public Label m_lblProcDate;
        public Label m_lblProcTime;
        public ProgressBar progressBar1;
        public Label m_lblCurrentTransactionHandle;
        public TreeView m_treeHandleList;
        public ListView lblLog1;
        public Button btnClear;
        public Button btnClose;
        public Button btnCancelReceipt;
        public CheckBox chkBackground;
        public ComboBox cmbFisTip;

        // Tabs
        public TabControl tabControl1;
        public TabPage tabPage1;
        public TabPage tabPage2;
        public TabPage tabPage3;
        public TabPage tabPage4;
        public TabPage tabPage5;
        public TabPage tabPage6;
        public TabPage tabPage7;
        public TabPage tabPage8;
        public TabPage tabPage9;
        public TabPage tabPage10;
        public TabPage tabPage11;

        // tabPage1
        public ListBox m_listTransaction;

        // tabPage2
        public TextBox m_txtCariHesapCustName;
        public TextBox m_txtCariHesapTCKN;
        public TextBox m_txtCariHesapVKN;
        public TextBox m_txtCariHesapDokumanNo;
        public DateTimePicker m_dateCariHesapDate;
        public Button m_btnSendCariHesap;

        // tabPage3
        public GroupBox groupBox16;
        public GroupBox groupBox17;
        public Label m_lblKampanya;
        public TextBox m_txtPluBarcode;
        public CheckBox m_chcTaxFreeActive;
        public CheckBox m_chcTaxFreeActive2;
        public CheckBox chkBanka;
        public CheckBox m_chcManualPanEntryNotAllowed;
        public CheckBox m_chcLoyaltyPointNotSupported;
        public CheckBox m_chcAllInputFromEcr;
        public CheckBox m_chcDoNotAskForMissingLoyaltyPoint;
        public CheckBox m_chcAuthorisationForInvoicePayment;
        public CheckBox m_chcSaleWithoutCampaign;
        public Button m_btnPaymentCash;
        public Button m_btnReloadTransaction;
        public Button m_btnMusteriSorgu;
        public Button m_btnLoyaltyIslem;
        public Button m_btn_049;
        public Button m_btn_053;
        public Button m_btn_032;
        public Button m_btnOtherPayment_034;
        public Button button2;
        public ListBox m_lstBankErrorMessage;

        // tabPage4
        public ListBox m_lstUniqueID;
        public TextBox m_txtServiceBranchCode;
        public Button m_btnServiceComplete;
        public Label label2;

        // tabPage5
        public GroupBox groupBox9;
        public RadioButton m_rbMatrahsiz1;
        public RadioButton m_rbMatrahsiz2;
        public RadioButton m_rbMatrahsiz3;
        public RadioButton m_rbMatrahsiz4;
        public Label m_lblMatrahsizOptionSum;
        public Button m_btnCompleteMatrahsiz;
        public GroupBox groupBox12;
        public TextBox m_txtItemOrderNo;
        public Button m_btnJustOneItem;
        public GroupBox groupBox13;
        public RadioButton radioButton34;
        public RadioButton radioButton35;
        public RadioButton radioButton36;
        public Button m_btnCompleteOtherPayment;
        public GroupBox groupBox14;
        public ComboBox m_cmbInvoiceType;
        public TextBox m_txtTCK_No;
        public TextBox m_txtVKN;
        public TextBox m_txtInvoiceNo;
        public TextBox m_txtInvoiceAmount;
        public DateTimePicker m_dateInvoiceDate;
        public CheckBox m_chcIrsaliye;
        public Button m_btnSendInvoice;

        // tabPage6
        public ListBox m_listBatchCommand;
        public Button m_btnSendOnCable;

        // tabPage7
        public CheckBox m_chcJumpOption01;
        public CheckBox m_chcJumpOption02;
        public CheckBox m_chcJumpOption03;
        public CheckBox m_chcJumpOption04;
        public CheckBox m_chcJumpOption05;
        public CheckBox m_chcJumpOption06;
        public CheckBox m_chcJumpOption07;
        public CheckBox m_chcJumpOption08;
        public CheckBox m_chcJumpOption09;
        public CheckBox m_chcJumpOption10;
        public CheckBox m_chcJumpOption11;
        public CheckBox m_chcJumpOption12;
        public CheckBox m_chcJumpOption13;
        public CheckBox m_chcJumpOption14;
        public CheckBox m_chcJumpOption15;
        public CheckBox m_chcJumpOption16;
        public CheckBox m_chcJumpOption17;
        public CheckBox m_chcJumpOption18;
        public Label m_lblOptionSum;
        public Button m_btnCompleteJumpToEcr;

        // tabPage8
        public ListBox m_lstUserMessage;

        // tabPage9
        public GroupBox groupBox8;
        public RadioButton m_rbFunction01;
        public RadioButton m_rbFunction02;
        public RadioButton m_rbFunction03;
        public RadioButton m_rbFunction04;
        public RadioButton m_rbFunction05;
        public RadioButton m_rbFunction06;
        public RadioButton m_rbFunction07;
        public RadioButton m_rbFunction12;
        public RadioButton m_rbFunction15;
        public RadioButton m_rbFunction16;
        public RadioButton m_rbFunction17;
        public RadioButton m_rbFunction19;
        public RadioButton m_rbFunction20;
        public RadioButton m_rbFunction22;
        public RadioButton m_rbFunction23;
        public RadioButton m_rbFunction25;
        public RadioButton m_rbFunction28;
        public RadioButton m_rbFunction36;
        public TextBox m_ZNo_Start;
        public TextBox m_ZNo_Finish;
        public TextBox m_FNo_Start;
        public TextBox m_FNo_Finish;
        public TextBox m_EkuNo;
        public DateTimePicker m_Date_Start;
        public DateTimePicker m_Date_Finish;
        public CheckBox checkBox1;
        public Button m_btnFunctionMessage;

        // tabPage10
        public ListView m_listTax;
        public DataGridView dataGridView1;
        public Button m_btnTaxAndDeptComplete;

        // tabPage11
        public ListBox m_ListBitmapFiles;
        public GroupBox grpBitmapType;
        public RadioButton radioButton17;
        public Button m_btnGetBitmapFiles;
        public Button m_btnDownloadBitmapFiles;
        public Button m_btnRemoveBitmapFiles;
    }
}
