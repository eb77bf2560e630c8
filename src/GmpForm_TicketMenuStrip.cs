/*
 * Menu and button handlers on the main form that drive a fiscal terminal through Json_GMPSmartDLL
 * and GMPSmartDLL calls on CurrentInterface. They show the Z report, read and write the tax and
 * department tables, list unique IDs, read and sell PLU items, run cash advance and cash payment
 * tickets, read a card, pair with the terminal, and manage bitmap files in a directory on the
 * terminal. Most handlers pass the DLL return code to HandleErrorCode, and many stop or refuse to
 * run while GetTransactionHandle reports an open transaction for the interface. Pairing and the
 * unique-ID reader open a transaction with FP3_Start, register its handle with AddTrxHandles, and
 * close it with FP3_Close. DeleteTrxHandles drops the handle only after the close succeeds. The
 * bitmap handlers share the m_FileDirBitmap byte buffer, which holds the directory name read
 * through TLV tag 0xDFEDF8; it is fetched only while its first character is '\0' and is reused
 * after that.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace GmpSampleSim
{
    public partial class GMPForm : Form
    {
        #region Z REPORT

        /// <summary>
        /// Displays the daily Z Report with the required formatting.
        /// </summary>
        /// <param name="pZReport">ST_Z_REPORT struct.</param>
        private void DisplayZReport(ST_Z_REPORT pZReport)
        {
            tabControl1.SelectedTab = tabPage1;

            // The report is written line by line into m_listTransaction through TransactionInfo,
            // so clearing first makes each call replace any earlier output instead of appending to
            // it.
            m_listTransaction.Items.Clear();

            TransactionInfo("*** Z REPORT ***");
            TransactionInfo("Z NO   : " + pZReport.ZNo.ToString());
            TransactionInfo("F NO   : " + pZReport.FNo.ToString());
            TransactionInfo("EJNO   : " + pZReport.EJNo.ToString());
            // Date elements are printed in reverse index order, separated by '/', and without zero
            // padding. For example, Date {a, b, c} is shown as "c/b/a", and a value of 5 is shown
            // as "5", not "05".
            TransactionInfo("DATE   : " + pZReport.Date[2].ToString() + "/" + pZReport.Date[1].ToString() + "/" + pZReport.Date[0].ToString());
            // Only Time[0] and Time[1] are shown, joined by ':'. They are not padded either, so 9
            // and 5 appear as "9:5".
            TransactionInfo("HOUR   : " + pZReport.Time[0].ToString() + ":" + pZReport.Time[1].ToString());

            TransactionInfo("*** COUNTERS ***");
            TransactionInfo("increaments            : " + pZReport.countOf.increaments.ToString());
            TransactionInfo("decreases              : " + pZReport.countOf.decreases.ToString());
            TransactionInfo("corrections            : " + pZReport.countOf.corrections.ToString());
            TransactionInfo("fiscalReceipts         : " + pZReport.countOf.fiscalReceipts.ToString());
            TransactionInfo("nonfiscalReceipts      : " + pZReport.countOf.nonfiscalReceipts.ToString());
            TransactionInfo("customerReceipts       : " + pZReport.countOf.customerReceipts.ToString());
            TransactionInfo("voidReceipts           : " + pZReport.countOf.voidReceipts.ToString());
            TransactionInfo("invoiceSaleReceipts    : " + pZReport.countOf.invoiceSaleReceipts.ToString());
            TransactionInfo("yemekcekiReceipts      : " + pZReport.countOf.yemekcekiReceipts.ToString());
            TransactionInfo("carParkingEntryReceipts: " + pZReport.countOf.carParkingEntryReceipts.ToString());
            TransactionInfo("fiscalReportReceipts   : " + pZReport.countOf.fiscalReportReceipts.ToString());
            TransactionInfo("tasnifDisiReceipts     : " + pZReport.countOf.tasnifDisiReceipts.ToString());
            TransactionInfo("invoiceReceipts        : " + pZReport.countOf.invoiceReceipts.ToString());
            TransactionInfo("matrahsizReceipts      : " + pZReport.countOf.matrahsizReceipts.ToString());
            TransactionInfo("serviceModeEntry       : " + pZReport.countOf.serviceModeEntry.ToString());

            TransactionInfo("*** TICKET TOTALS ***");
            // Each total is cast to uint before formatting; the cumulative totals, which outgrow
            // the uint range, are formatted whole.
            TransactionInfo("IncTotAmount        : " + formatAmount((uint)pZReport.IncTotAmount, ECurrency.CURRENCY_NONE));
            TransactionInfo("DecTotAmount        : " + formatAmount((uint)pZReport.DecTotAmount, ECurrency.CURRENCY_NONE));
            TransactionInfo("SaleVoidTotAmount   : " + formatAmount((uint)pZReport.SaleVoidTotAmount, ECurrency.CURRENCY_NONE));
            TransactionInfo("CorrectionTotAmount : " + formatAmount((uint)pZReport.CorrectionTotAmount, ECurrency.CURRENCY_NONE));
            TransactionInfo("DailyTotAmount      : " + formatAmount((uint)pZReport.DailyTotAmount, ECurrency.CURRENCY_NONE));
            TransactionInfo("DailyTotTax         : " + formatAmount((uint)pZReport.DailyTotTax, ECurrency.CURRENCY_NONE));
            TransactionInfo("CumulativeTotAmount : " + formatAmount(pZReport.CumulativeTotAmount, ECurrency.CURRENCY_NONE));
            TransactionInfo("CumulativeTotTax    : " + formatAmount(pZReport.CumulativeTotTax, ECurrency.CURRENCY_NONE));
            TransactionInfo("AvansTotalAmount    : " + formatAmount((uint)pZReport.AvansTotalAmount, ECurrency.CURRENCY_NONE));
            TransactionInfo("OdemeTotalAmount    : " + formatAmount((uint)pZReport.OdemeTotalAmount, ECurrency.CURRENCY_NONE));
            TransactionInfo("TaxRefundTotalAmount: " + formatAmount((uint)pZReport.TaxRefundTotalAmount, ECurrency.CURRENCY_NONE));
            TransactionInfo("MatrahsizTotalAmount: " + formatAmount((uint)pZReport.MatrahsizTotalAmount, ECurrency.CURRENCY_NONE));

            // Every payment total, including the other.* sub-totals, is cast to uint before
            // formatAmount, just like the ticket totals above.
            TransactionInfo("*** PAYMENT TOTALS ***");
            TransactionInfo("cashTotal           : " + formatAmount((uint)pZReport.payment.cashTotal, ECurrency.CURRENCY_NONE));
            TransactionInfo("creditTotal         : " + formatAmount((uint)pZReport.payment.creditTotal, ECurrency.CURRENCY_NONE));
            TransactionInfo("otherTotal          : " + formatAmount((uint)pZReport.payment.otherTotal, ECurrency.CURRENCY_NONE));
            TransactionInfo("other.mobil         : " + formatAmount((uint)pZReport.payment.other.mobil, ECurrency.CURRENCY_NONE));
            TransactionInfo("other.hediyeCeki    : " + formatAmount((uint)pZReport.payment.other.hediyeCeki, ECurrency.CURRENCY_NONE));
            TransactionInfo("other.ikram         : " + formatAmount((uint)pZReport.payment.other.ikram, ECurrency.CURRENCY_NONE));
            TransactionInfo("other.odemesiz      : " + formatAmount((uint)pZReport.payment.other.odemesiz, ECurrency.CURRENCY_NONE));
            TransactionInfo("other.kapora        : " + formatAmount((uint)pZReport.payment.other.kapora, ECurrency.CURRENCY_NONE));
            TransactionInfo("other.puan          : " + formatAmount((uint)pZReport.payment.other.puan, ECurrency.CURRENCY_NONE));
            TransactionInfo("other.giderPusulasi : " + formatAmount((uint)pZReport.payment.other.giderPusulasi, ECurrency.CURRENCY_NONE));

            TransactionInfo("*** DEPARTMENT TOTALS ***");
            // The loop always prints 12 departments, whether or not they are active, so department
            // must hold at least 12 entries. The printed number is 1-based (i + 1), and the name
            // goes through GMP_Tools.SetEncoding before display.
            for (int i = 0; i < 12; i++)
            {
                TransactionInfo("    DEPARTMEN " + (i + 1) + ", " + GMP_Tools.SetEncoding(pZReport.department[i].name));
                TransactionInfo("    totalAmount   = " + formatAmount((uint)pZReport.department[i].totalAmount, ECurrency.CURRENCY_NONE));
                TransactionInfo("    totalQuantity = " + pZReport.department[i].totalQuantity);
            }
        }

        #endregion

        /// <summary>
        /// Reads the tax rates and then the departments. The departments are requested only if the
        /// tax call returned 0. It fills m_listTax with the rates and binds a new DataTable of
        /// departments to dataGridView1. A failure in either call is reported and leaves the views
        /// cleared or untouched.
        /// </summary>
        private void m_TaxAndDeptMenuItem_Click(object sender, EventArgs e)
        {
            tabControl1.SelectedTab = tabPage10;

            m_listTax.Items.Clear();

            int iNumberOfActiveTax, iNumberOfActiveDept;

            // The array sizes 8 and 12 are the same capacities passed as the last argument of the
            // two DLL calls below.
            ST_TAX_RATE[] taxRate = new ST_TAX_RATE[8];
            ST_DEPARTMENT[] gmpDepartment = new ST_DEPARTMENT[12];
            iNumberOfActiveTax = 0;
            iNumberOfActiveDept = 0;

            // numberOfTotalTaxRates is a form field updated by ref. Only iNumberOfActiveTax, the
            // active count, decides how many rates are listed.
            uint ret = Json_GMPSmartDLL.FP3_GetTaxRates(CurrentInterface, ref numberOfTotalTaxRates, ref iNumberOfActiveTax, ref taxRate, 8);
            if (ret != 0)
            {
                HandleErrorCode(ret);
            }
            else
            {
                ret = Json_GMPSmartDLL.FP3_GetDepartments(CurrentInterface, ref numberOfTotalDepartments, ref iNumberOfActiveDept, ref gmpDepartment, 12);
                if (ret != 0)
                {
                    HandleErrorCode(ret);
                }
                else
                {
                    m_listTax.Items.Clear();
                    for (int i = 0; i < iNumberOfActiveTax; i++)
                    {
                        ListViewItem item = new ListViewItem(i.ToString());
                        // taxRate is held in hundredths of a percent, and the fractional part is
                        // padded to two digits. For example, 1800 becomes "%18.00" and 805 becomes
                        // "%8.05". The first column is the zero-based array index.
                        string s = string.Format("%{0}.{1}", taxRate[i].taxRate / 100, (taxRate[i].taxRate % 100).ToString().PadLeft(2, '0'));
                        item.SubItems.Add(s);
                        m_listTax.Items.Add(item);
                    }

                    //Department View

                    dataGridView1.DataSource = null;
                    // DataSource was set to null just before this, because DataGridView does not
                    // allow Rows.Clear while the grid is data-bound.
                    dataGridView1.Rows.Clear();
                    dataGridView1.Refresh();

                    // table is a form field. Its six columns, in this order, are read back by cell
                    // index 0 to 5 in m_btnTaxAndDeptComplete_Click.
                    table = new System.Data.DataTable();
                    table.Columns.Add("Tax Index");
                    table.Columns.Add("Name");
                    table.Columns.Add("Unit Type");
                    table.Columns.Add("Amount");
                    table.Columns.Add("Currency");
                    table.Columns.Add("Limit Amount");
                    // The department count from FP3_GetDepartments sets how many grid rows are built.
                    for (int i = 0; i < iNumberOfActiveDept; i++)
                    {
                        System.Data.DataRow row = table.NewRow();

                        // Every value is stored as text. The unit type and currency enums are
                        // stored as their names, and Enum.Parse turns those names back into values
                        // when the grid is saved.
                        row[0] = gmpDepartment[i].u8TaxIndex.ToString();
                        row[1] = gmpDepartment[i].szDeptName.ToString();
                        row[2] = gmpDepartment[i].iUnitType.ToString();
                        // Price and limit are shown as raw integers, not passed through
                        // formatAmount.
                        row[3] = gmpDepartment[i].u64Price.ToString();
                        row[4] = gmpDepartment[i].iCurrencyType.ToString();
                        row[5] = gmpDepartment[i].u64Limit.ToString();

                        table.Rows.Add(row);
                    }

                    dataGridView1.DataSource = table;
                    // ret is 0 at this point, so HandleErrorCode receives the success code from
                    // FP3_GetDepartments.
                    HandleErrorCode(ret);
                }
            }
        }

        private void m_functionMessageMenuItem_Click(object sender, EventArgs e)
        {
            tabControl1.SelectedTab = tabPage9;
        }

        /// <summary>
        /// Builds 12 departments from the grid rows and asks for a password. If one is given, it
        /// sends them with FP3_SetDepartments, and after a successful write it reads them back
        /// through GetDepartments.
        /// </summary>
        private void m_btnTaxAndDeptComplete_Click(object sender, EventArgs e)
        {
            ST_DEPARTMENT[] gmpDepartment = new ST_DEPARTMENT[12];
            for (int i = 0; i < gmpDepartment.Length; i++)
            {
                gmpDepartment[i] = new ST_DEPARTMENT();
            }

            for (int i = 0; i < 12; i++)
            {
                // The loop counts down from row 11 to row 0, and each row goes to the array entry
                // with the same index. The grid must have at least 12 rows. A null, non-numeric or
                // out-of-range cell, or an enum name that does not parse (matched
                // case-insensitively), throws here, before the password dialog is shown.
                gmpDepartment[11 - i].u8TaxIndex = Convert.ToByte(dataGridView1.Rows[11 - i].Cells[0].Value);
                gmpDepartment[11 - i].szDeptName = dataGridView1.Rows[11 - i].Cells[1].Value.ToString();
                gmpDepartment[11 - i].iUnitType = (EItemUnitTypes)Enum.Parse(typeof(EItemUnitTypes), dataGridView1.Rows[11 - i].Cells[2].Value.ToString(), true);
                gmpDepartment[11 - i].u64Price = Convert.ToUInt64(dataGridView1.Rows[11 - i].Cells[3].Value);
                gmpDepartment[11 - i].iCurrencyType = (ECurrency)Enum.Parse(typeof(ECurrency), dataGridView1.Rows[11 - i].Cells[4].Value.ToString(), true);
                gmpDepartment[11 - i].u64Limit = Convert.ToUInt64(dataGridView1.Rows[11 - i].Cells[5].Value);
            }

            // PassForm is modal, and its m_PASS field is read only after the dialog closes.
            PassForm form = new PassForm();
            form.ShowDialog();

            // A blank password leaves ret at 0xF00B, so the departments are not sent and
            // HandleErrorCode reports that code instead.
            uint ret = 0xF00B;
            if (form.m_PASS != "")
            {
                ret = Json_GMPSmartDLL.FP3_SetDepartments(CurrentInterface, ref gmpDepartment, 12, form.m_PASS);
            }

            // After a successful write the departments are re-read, and the return code of that
            // read is what gets reported.
            if (ret == 0)
                ret = GetDepartments();

            HandleErrorCode(ret);
        }

        private void m_userMessageMenuItem_Click(object sender, EventArgs e)
        {
            tabControl1.SelectedTab = tabPage8;
        }

        /// <summary>
        /// Pages through the unique-ID list on the terminal and adds each entry to m_lstUniqueID as
        /// a hex string. Whatever the last call returned is reported at the end.
        /// </summary>
        private void m_setUniqueIDMenuItem_Click(object sender, EventArgs e)
        {
            tabControl1.SelectedTab = tabPage4;
            m_lstUniqueID.Items.Clear();

            uint ret = 0;
            ushort u16TotalRecordNumber = 0;
            ushort u16RequestedRecordNumber = 0;
            ushort u16ReceivedRecordNumber = 0;
            // Every element of the 256-entry buffer is created before the buffer is passed by ref.
            // Its length is also passed as the page size.
            ST_UNIQUE_ID[] uniqueIdList = new ST_UNIQUE_ID[256];

            for (int j = 0; j < uniqueIdList.Length; j++)
            {
                uniqueIdList[j] = new ST_UNIQUE_ID();
            }

            u16RequestedRecordNumber = 0;

            do
            {
                // Requests up to the 256 entries of the buffer, starting at the number of records
                // already received. The loop ends once that count reaches the total the terminal
                // reports, or on the first non-zero return.
                ret = Json_GMPSmartDLL.FP3_FunctionGetUniqueIdList(CurrentInterface, ref uniqueIdList, Convert.ToUInt16(uniqueIdList.Length), u16RequestedRecordNumber, ref u16TotalRecordNumber, ref u16ReceivedRecordNumber, 50000);

                if (ret != 0)
                    break;

                for (int i = 0; i < u16ReceivedRecordNumber; i++)
                {
                    string uniqueIdText = "";
                    // Each ID is printed as 24 bytes of two-digit uppercase hex, 48 characters in
                    // all. For example, the bytes 0x0A, 0xFF begin the text "0AFF".
                    for (int j = 0; j < 24; j++)
                    {
                        uniqueIdText += uniqueIdList[i].uniqueId[j].ToString("X2");
                    }

                    m_lstUniqueID.Items.Add(uniqueIdText);
                }
                // The count just received is added to the running offset, and that offset becomes
                // the start index of the next request.
                u16RequestedRecordNumber += u16ReceivedRecordNumber;
            } while (u16RequestedRecordNumber < u16TotalRecordNumber);

            HandleErrorCode(ret);
        }

        /// <summary>
        /// Runs only when no transaction is open. It starts a transaction to get a unique ID, shows
        /// that ID in textBox1, and then closes the transaction.
        /// </summary>
        private void m_getUniqueIDMenuItem_Click(object sender, EventArgs e)
        {
            if (GetTransactionHandle(CurrentInterface) == 0)
            {
                uint ret;

                ulong trHandle = 0;

                // The stored unique ID is cleared first, so the array fetched next is the one just
                // cleared for this interface.
                ClearTransactionUniqueId(CurrentInterface);

                /***** FP3_Start ****/
                byte[] tempUniqueId = GetUniqueIdByInterface(CurrentInterface);

                // tempUniqueId is passed as the 24-byte ID buffer. After a successful start, the
                // same array is stored back as the interface's ID.
                ret = GMPSmartDLL.FP3_Start(CurrentInterface, ref trHandle, isBackground, tempUniqueId, 24, null, 0, null, 0, TIMEOUT);

                if (ret == 0)
                {
                    /***** Transaction Unique Id Update *****/
                    SetUniqueIdByInterface(CurrentInterface, tempUniqueId);
                }

                // The handle in trHandle is registered for the interface before ret is checked.
                AddTrxHandles(CurrentInterface, trHandle, isBackground);

                if (ret == 0)
                {
                    textBox1.Text = "UNIQUE ID: ";
                    // The ID is fetched again from the per-interface store and printed byte by
                    // byte as two-digit hex after "UNIQUE ID: ".
                    tempUniqueId = GetUniqueIdByInterface(CurrentInterface);
                    for (int i = 0; i < tempUniqueId.Length; i++)
                    {
                        textBox1.Text = textBox1.Text + tempUniqueId[i].ToString("X2");
                    }

                    ulong trHandleTemp = GetTransactionHandle(CurrentInterface);
                    // The transaction registered above is closed. Its handle is removed only when
                    // FP3_Close returns 0.
                    ret = GMPSmartDLL.FP3_Close(CurrentInterface, trHandleTemp, TIMEOUT);

                    if (ret == 0)
                        DeleteTrxHandles(CurrentInterface, trHandleTemp);
                }

                HandleErrorCode(ret);
            }
        }

        private void m_currencyTableMenuItem_Click(object sender, EventArgs e)
        {
            GetCurrency();
        }

        private void m_cashierTableMenuItem_Click(object sender, EventArgs e)
        {
            CashierForm form = new CashierForm();

            form.ShowDialog();
        }

        /// <summary>
        /// Looks up the PLU whose barcode is typed in m_txtInputData. It does nothing while a
        /// transaction is open or the input is empty.
        /// </summary>
        private void m_pluReadMenuItem_Click(object sender, EventArgs e)
        {
            uint ret;

            ulong trHandle = GetTransactionHandle(CurrentInterface);
            if (trHandle != 0)
            {
                return;
            }

            if (m_txtInputData.Text.Length == 0)
                return;

            ST_PLU_RECORD pluRecord = new ST_PLU_RECORD();
            ST_PLU_GROUP_RECORD[] pluGroup = new ST_PLU_GROUP_RECORD[4];
            int pluGroupCount = pluGroup.Length;
            m_listTransaction.Items.Clear();
            byte[] bBarcode = new byte[20];
            ConvertAscToBcdArray(m_txtInputData.Text, ref bBarcode, 20);
            // pluGroup holds 4 entries, and pluGroupCount passes that capacity to the DLL.
            ret = Json_GMPSmartDLL.FP3_GetPLU(CurrentInterface, m_txtInputData.Text, ref pluRecord, ref pluGroup, pluGroupCount, TIMEOUT);
            if (ret == 0)
            {
                // Results are shown only on success, on the first tab, with each label padded to
                // 30 characters.
                tabControl1.SelectedIndex = 0;
                m_listTransaction.Items.Add("     " + Localization.PluItemSearch + "     ");
                m_listTransaction.Items.Add("________________________");
                m_listTransaction.Items.Add(string.Format(Localization.Barcode.PadRight(30) + ": {0}", pluRecord.barcode));
                m_listTransaction.Items.Add(string.Format(Localization.Name.PadRight(30) + ": {0}", pluRecord.name));
                m_listTransaction.Items.Add(string.Format(Localization.DepartmentIndex.PadRight(30) + ": {0}", pluRecord.deptIndex));
                m_listTransaction.Items.Add(string.Format(Localization.UnitType.PadRight(30) + ": {0}", pluRecord.unitType));
                // lastModified and flag are shown as 8-digit uppercase hex.
                m_listTransaction.Items.Add(string.Format(Localization.Changing.PadRight(30) + ": {0}", pluRecord.lastModified.ToString("X8")));
                m_listTransaction.Items.Add(string.Format(("FLAG").PadRight(30) + ": {0}", pluRecord.flag.ToString("X8")));
                // Amounts are in hundredths, and the fractional part is zero-padded. For example
                // 105 is shown as "1.05".
                m_listTransaction.Items.Add(string.Format("FIYAT({0}) ".PadRight(30) + ": {1}.{2:00}", pluRecord.currency[0], pluRecord.amount[0] / 100, pluRecord.amount[0] % 100));
                m_listTransaction.Items.Add(string.Format("FIYAT({0}) ".PadRight(30) + ": {1}.{2:00}", pluRecord.currency[1], pluRecord.amount[1] / 100, pluRecord.amount[1] % 100));
                m_listTransaction.Items.Add(string.Format("FIYAT({0}) ".PadRight(30) + ": {1}.{2:00}", pluRecord.currency[2], pluRecord.amount[2] / 100, pluRecord.amount[2] % 100));

                for (int i = 0; i < pluGroupCount; i++)
                {
                    // Groups with groupId 0 are skipped. The number after "GRUP" is the array
                    // position, so gaps can appear in it.
                    if (pluGroup[i].groupId == 0) continue;

                    m_listTransaction.Items.Add(" ");
                    m_listTransaction.Items.Add(string.Format("GRUP {0}", i));
                    m_listTransaction.Items.Add(string.Format("ID  : {0}", pluGroup[i].groupId));
                    m_listTransaction.Items.Add(string.Format("ADI : {0}", pluGroup[i].name));
                    m_listTransaction.Items.Add(string.Format("FLAG: {0}", pluGroup[i].groupFlag.ToString("X8")));
                }
            }

            HandleErrorCode(ret);

            // The input box and the currency combo are reset whether the lookup succeeded or
            // failed.
            m_txtInputData.Clear();
            m_comboBoxCurrency.SelectedIndex = 0;
        }

        /// <summary>
        /// Sells one PLU item by barcode. It opens a sale ticket with StartTicket, sends the item
        /// with FP3_ItemSale, and shows the returned ticket.
        /// </summary>
        private void m_SalePluToolStripMenuItem_Click(object sender, EventArgs e)
        {
            uint ret;

            string tempName = "";
            string tempBarcode = m_txtInputData.Text;
            int amount_int = 0;
            ushort currency = 0;
            byte unitType = 0;
            uint count_int = 0;
            // Input of the form "<count>X..." sets the item count from the digits before the first
            // 'X', and the text after it is sent as the barcode.
            if (m_txtInputData.Text.Contains("X"))
            {
                // For example, "3X8690001" gives count 3 and barcode "8690001". If the text before
                // 'X' is empty or not a number, Convert.ToUInt32 throws. Without an 'X', the count
                // stays 0 and the whole text is sent as the barcode.
                count_int = Convert.ToUInt32(m_txtInputData.Text.Substring(0, m_txtInputData.Text.IndexOf('X')));
                tempBarcode = m_txtInputData.Text.Substring(m_txtInputData.Text.IndexOf('X') + 1);
            }

            byte precition = 0;

            ST_TICKET iPacket = new ST_TICKET();
            ST_ITEM item = new ST_ITEM();

            // Empty input returns before any ticket is started. The 'X' check above has no effect
            // on empty text.
            if (m_txtInputData.Text.Length == 0)
                return;

            // If StartTicket returns anything other than 0, the handler returns without calling
            // HandleErrorCode itself.
            ret = StartTicket(TTicketType.TProcessSale);
            if (ret != 0)
                return;

            // Only the type, subtype, count and barcode carry input. The department, amount,
            // currency, unit type, price index and precision are zero, and the name is empty.
            item.type = Convert.ToByte(ESaleType.SALE_TYPE_PLU);
            item.subType = Convert.ToByte(EItemSubType.ITEM_TYPE_INCREASE);
            item.deptIndex = 0;
            item.amount = Convert.ToUInt32(amount_int);
            item.currency = currency;
            item.count = count_int;
            item.unitType = unitType;
            item.pluPriceIndex = 0;
            item.countPrecition = precition;
            item.name = tempName;
            item.barcode = tempBarcode;

            // The two flag bits come from the checkboxes. Each box is cleared right after it is
            // read, so a ticked option applies to this sale only.
            if (m_chcTaxFreeActive.Checked) item.flag |= 0x1000;    //Tax Free Active
            m_chcTaxFreeActive.Checked = false;
            if (m_chcTaxFreeActive2.Checked) item.flag |= 0x8000;  // Tax From Department Active
            m_chcTaxFreeActive2.Checked = false;

            // The ticket opened above is identified by the handle stored for the interface.
            // iPacket receives the resulting ticket state.
            ret = Json_GMPSmartDLL.FP3_ItemSale(CurrentInterface, GetTransactionHandle(CurrentInterface), ref item, ref iPacket, TIMEOUT);

            if (ret != 0)
            {
                HandleErrorCode(ret);
                return;
            }

            DisplayTransaction(iPacket, false);

            HandleErrorCode(ret);

            textBox1.Text = "";
            m_txtInputData.Text = "";
            m_comboBoxCurrency.SelectedIndex = 0;
        }

        private void m_transactionsMenuItem_Click(object sender, EventArgs e)
        {
            DBForm form = new DBForm();

            form.ShowDialog();
        }

        private void m_readCardMenuItem_Click(object sender, EventArgs e)
        {
            // The three request bits are combined, so the mask passed is 1 | 2 | 4 = 7. The call
            // uses 60000 as its timeout instead of TIMEOUT.
            byte kartTipAl = 1, kartTakVer = 2, masrafVer = 4;

            ST_CARD_INFO kartBilgisi = new ST_CARD_INFO();

            uint ret = Json_GMPSmartDLL.FP3_FunctionReadCard(CurrentInterface, kartTipAl | kartTakVer | masrafVer, ref kartBilgisi, 60000);

            if (ret == 0)
            {
                textBox1.Text = "CARD NO : " + kartBilgisi.pan + Environment.NewLine +
                                "EXP DATE : " + kartBilgisi.expireDate + Environment.NewLine +
                                "CARD HOLDER NAME : " + kartBilgisi.holderName + Environment.NewLine;
            }

            HandleErrorCode(ret);
        }

        /// <summary>
        /// Cash advance. It is refused with a message box when a transaction is already open or no
        /// amount is entered. In batch mode the command is only queued; otherwise a TKasaAvans
        /// ticket is started and the advance is sent at once.
        /// </summary>
        private void m_cashAdvantageMenuItem_Click(object sender, EventArgs e)
        {
            uint ret;

            ST_TICKET iPacket = new ST_TICKET();

            if (GetTransactionHandle(CurrentInterface) != 0)
            {
                MessageBox.Show("A Transaction has already started. Multiple sessions can not be managed", "Error", MessageBoxButtons.OK);
            }
            else if (m_txtInputData.Text == "")
            {
                MessageBox.Show("Enter an Amount!", "Error", MessageBoxButtons.OK);
            }
            else if (m_rbBatchMode.Checked)
            {
                byte[] BufferPacket = new byte[1024];
                int buflen = 0;

                // prepare_KasaAvans fills BufferPacket, up to its 1024-byte length, with the
                // amount parsed by getAmount. It returns the number of bytes used, and that count
                // is queued together with the command name and tag.
                buflen = GMPSmartDLL.prepare_KasaAvans(BufferPacket, BufferPacket.Length, getAmount(m_txtInputData.Text), "", "", "");
                AddIntoCommandBatch("prepare_KasaAvans", 0xFF8A89, BufferPacket, buflen);
            }
            else
            {

                ret = StartTicket(TTicketType.TKasaAvans);
                if (ret != 0)
                    return;

                // getAmount parses the same input text again for the online path, and the result
                // is shown through DisplayTransaction on success.
                ret = Json_GMPSmartDLL.FP3_KasaAvans(CurrentInterface, GetTransactionHandle(CurrentInterface), getAmount(m_txtInputData.Text), ref iPacket, TIMEOUT);

                if (ret != 0)
                {
                    HandleErrorCode(ret);
                    return;
                }

                DisplayTransaction(iPacket, false);

                HandleErrorCode(ret);
            }
        }

        /// <summary>
        /// Cash payment follows the same checks and order as the cash advance, but it has no
        /// batch-mode branch.
        /// </summary>
        private void m_cashPaymentMenuItem_Click(object sender, EventArgs e)
        {
            uint ret;

            ST_TICKET iPacket = new ST_TICKET();

            if (GetTransactionHandle(CurrentInterface) != 0)
            {
                MessageBox.Show("A Transaction has already started. Multiple sessions can not be managed", "Error", MessageBoxButtons.OK);
            }
            else if (m_txtInputData.Text == "")
            {
                MessageBox.Show("Enter an Amount!", "Error", MessageBoxButtons.OK);
            }
            else
            {

                ret = StartTicket(TTicketType.TPayment);
                if (ret != 0)
                    return;

                ret = Json_GMPSmartDLL.FP3_KasaPayment(CurrentInterface, GetTransactionHandle(CurrentInterface), getAmount(m_txtInputData.Text), ref iPacket, TIMEOUT);

                if (ret != 0)
                {
                    HandleErrorCode(ret);
                    return;
                }

                DisplayTransaction(iPacket, false);

                HandleErrorCode(ret);
            }
        }

        /// <summary>
        /// clearGroupBox runs before groupBox9 is shown, and then tabPage5 is selected.
        /// </summary>
        private void m_matrahsizMenuItem_Click(object sender, EventArgs e)
        {
            clearGroupBox();
            groupBox9.Visible = true;

            tabControl1.SelectedTab = tabPage5;
        }

        /// <summary>
        /// Pairing runs echo, pairing init, status display, department read, currency read, and
        /// then a probe with FP3_Start. Each step that fails reports its code and ends the handler.
        /// </summary>
        public void m_btnStartPairing_Click(object sender, EventArgs e)
        {
            m_lblErrorCode.Text = "";

            ST_ECHO echo = new ST_ECHO();
            uint ret = Json_GMPSmartDLL.FP3_Echo(CurrentInterface, ref echo, TIMEOUT);
            if (ret != 0)
            {
                HandleErrorCode(ret);
                return;
            }

            ST_GMP_PAIR pairing = new ST_GMP_PAIR();

            // The device identity, serial numbers and order number are fixed text values.
            pairing.szExternalDeviceBrand = "SYBENO";
            pairing.szExternalDeviceModel = "IWE280";
            pairing.szExternalDeviceSerialNumber = "12344567";
            pairing.szEcrSerialNumber = "JHWE20000079";
            pairing.szProcOrderNumber = "000001";
            // Characters 0-1, 3-4 and 6-7 of the label are joined. For example, "12.05.24" gives
            // "120524" and "14:30:05" gives "143005". Text shorter than 8 characters throws in
            // Substring.
            pairing.szProcDate = (m_lblProcDate.Text.Substring(0, 2) + m_lblProcDate.Text.Substring(3, 2) + m_lblProcDate.Text.Substring(6, 2));
            pairing.szProcTime = (m_lblProcTime.Text.Substring(0, 2) + m_lblProcTime.Text.Substring(3, 2) + m_lblProcTime.Text.Substring(6, 2));

            // pairingResp is a form field filled by ref. It is passed to
            // ParserClass.DisplayEcrStatus together with the echo result.
            ret = Json_GMPSmartDLL.FP3_StartPairingInit(CurrentInterface, ref pairing, ref pairingResp, TIMEOUT);
            if (ret != 0)
            {
                HandleErrorCode(ret);
                return;
            }

            ParserClass.DisplayEcrStatus(pairingResp, echo);

            ret = GetDepartments();
            if (ret != 0)
            {
                HandleErrorCode(ret);
                return;
            }

            ret = GetCurrency();
            if (ret != 0)
            {
                HandleErrorCode(ret);
                return;
            }

            /**************** FP3_Start ****************/

            byte[] EmptyUniqueId = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };


            // FP3_Start is called with a 24-byte ID made entirely of 0xFF bytes, and the handle it
            // returns is registered before ret is examined.
            ulong trHandle = 0;

            ret = GMPSmartDLL.FP3_Start(CurrentInterface, ref trHandle, isBackground, EmptyUniqueId,
                EmptyUniqueId.Length, null, 0, null, 0, TIMEOUT);

            AddTrxHandles(CurrentInterface, trHandle, isBackground);

            int respCode = 0;

            // Return code 0x0820 from FP3_Start is handled as an incomplete transaction left on the
            // terminal. OK reloads that transaction and keeps it open, and Cancel voids it.
            if (ret == 0x0820)
            {
                DialogResult result = MessageBox.Show(Localization.IncompleteTransactionDesc, Localization.IncompleteTransactionDesc, MessageBoxButtons.OKCancel);
                switch (result)
                {
                    case DialogResult.OK:
                        ret = ReloadTransaction();
                        // respCode 1 records that the earlier transaction was reloaded, which
                        // skips the close below. ret then becomes the result of ReloadTransaction.
                        respCode = 1;
                        break;
                    case DialogResult.Cancel:
                        // Cancel, which includes closing the dialog without choosing, voids the
                        // incomplete transaction through OnBnClickedButtonVoidAll.
                        OnBnClickedButtonVoidAll();
                        break;
                }
            }

            // Unless the earlier transaction was reloaded, the handle opened by this check is
            // closed again, so pairing leaves no transaction running. ret is reset after the
            // incomplete-transaction code so that a missing handle counts as success.
            if (respCode != 1)
            {
                ulong handle = GetTransactionHandle(CurrentInterface);
                if (ret == 0x0820)
                    ret = 0;
                if (handle != 0)
                {
                    ret = GMPSmartDLL.FP3_Close(CurrentInterface, handle, TIMEOUT);
                    if (ret == 0)
                        DeleteTrxHandles(CurrentInterface, handle);

                    ClearTransactionUniqueId(CurrentInterface);
                }
            }

            HandleErrorCode(ret);

            // When the sequence ends, whether it succeeded or not, the cursor goes to the PLU
            // barcode box.
            m_txtPluBarcode.Focus();
        }

        /// <summary>
        /// Any selection removes the selected items from the list. The loop goes from the end of
        /// the live selection backwards, so each removal does not shift the positions of the items
        /// still waiting to be removed.
        /// </summary>
        private void m_lstUserMessage_SelectedIndexChanged(object sender, EventArgs e)
        {
            ListBox.SelectedObjectCollection c = m_lstUserMessage.SelectedItems;

            if (m_lstUserMessage.SelectedIndex != -1)
            {
                for (int i = c.Count - 1; i >= 0; i--)
                    m_lstUserMessage.Items.Remove(c[i]);
            }
        }

        /// <summary>
        /// Reads the bitmap directory name into m_FileDirBitmap, shows it on the button, changes to
        /// that directory on the terminal and lists its files. A failure at any step empties the
        /// list.
        /// </summary>
        private void m_btnGetBitmapFiles_Click(object sender, EventArgs e)
        {
            uint ret = 0;
            short u16DataLen = 0;
            radioButton17.Checked = true;

            m_ListBitmapFiles.Items.Clear();
            // 127 is the byte limit passed for the directory name.
            short dataLen = 128 - 1;
            ret = GMPSmartDLL.FP3_GetTlvData(CurrentInterface, 0xDFEDF8, m_FileDirBitmap, dataLen, ref u16DataLen);
            if (ret != 0)
            {
                m_ListBitmapFiles.Items.Clear();
            }
            else
            {
                // The button text holds the directory name, and it is passed as the directory to
                // ListBitmapFiles.
                m_btnGetBitmapFiles.Text = GMP_Tools.SetEncoding(m_FileDirBitmap);
                ret = GMPSmartDLL.FP3_FileSystem_DirChange(CurrentInterface, GMP_Tools.SetEncoding(m_FileDirBitmap));
                if (ret != 0)
                {
                    m_ListBitmapFiles.Items.Clear();
                }
                else
                {
                    ret = ListBitmapFiles(m_btnGetBitmapFiles.Text);
                    if (ret != 0)
                    {
                        m_ListBitmapFiles.Items.Clear();
                    }
                }
            }
            HandleErrorCode(ret);
        }

        /// <summary>
        /// Lists up to 64 files of the given directory into m_ListBitmapFiles and returns the DLL
        /// code. The list is cleared first, so a failed call leaves it empty.
        /// </summary>
        private uint ListBitmapFiles(string FileDirBitmap)
        {
            uint ret = 0;
            ST_FILE[] astFile = new ST_FILE[64];
            short u16Count = 0;
            short u16ListFiles = 64;

            m_ListBitmapFiles.Items.Clear();

            ret = Json_GMPSmartDLL.FP3_FileSystem_DirListFiles(CurrentInterface, FileDirBitmap, ref astFile, u16ListFiles, ref u16Count);
            if (ret != 0) return ret;

            for (int i = 0; i < u16Count; i++)
            {
                // Each row is "name size". The remove handler cuts the row at its last space, so a
                // name that contains spaces keeps them.
                string lstString = string.Format("{0} {1}", astFile[i].fileName, astFile[i].fileSize);
                m_ListBitmapFiles.Items.Add(lstString);
            }
            return ret;
        }

        private void m_btnDownloadBitmapFiles_Click(object sender, EventArgs e)
        {
            uint ret = 0;
            short u16DataLen = 0;
            OpenFileDialog fdBitmapFileOpen = new OpenFileDialog();
            fdBitmapFileOpen.Filter = "Bitmap Files (*.bmp)|*.bmp";
            fdBitmapFileOpen.FilterIndex = 2;
            fdBitmapFileOpen.RestoreDirectory = true;
            fdBitmapFileOpen.CheckFileExists = true;
            fdBitmapFileOpen.Title = "Bitmap Dosyası Seçiniz..";
            // The file dialog is shown before the terminal is contacted. Choosing Cancel can still
            // read the directory name, but no upload follows.
            DialogResult result = fdBitmapFileOpen.ShowDialog();
            radioButton17.Checked = true;
            short dataLen = 128 - 1;

            string fileName = GMP_Tools.SetEncoding(m_FileDirBitmap);
            // The directory is read from the terminal only when the local buffer is still empty.
            // Otherwise ret stays 0 and u16DataLen is the length of the known name.
            if (fileName[0] == '\0')
            {
                ret = GMPSmartDLL.FP3_GetTlvData(CurrentInterface, 0xDFEDF8, m_FileDirBitmap, dataLen, ref u16DataLen);
                if (ret == 0)
                    m_btnGetBitmapFiles.Text = GMP_Tools.SetEncoding(m_FileDirBitmap, 0, u16DataLen);
            }
            else
                u16DataLen = (short)Array.IndexOf(m_FileDirBitmap, (byte)0);

            // The upload goes ahead only when the directory name is known and the user chose a
            // file.
            if (ret == 0 && result == DialogResult.OK)
            {
                ret = GMPSmartDLL.FP3_FileSystem_DirChange(CurrentInterface, GMP_Tools.SetEncoding(m_FileDirBitmap));
                if (ret == 0)
                {
                    byte[] bitmapFileName = new byte[128];
                    // The target path is built as directory + '/' + the bare file name, in a
                    // 128-byte buffer. The copy length is u16DataLen, the directory name's length.
                    Array.Copy(m_FileDirBitmap, 0, bitmapFileName, 0, u16DataLen);

                    // For example, a 4-byte directory "/bmp" puts '/' at index 4, and the file
                    // name starts at index 5.
                    bitmapFileName[u16DataLen] = (byte)'/';

                    // The bare name begins after the last directory separator. Its length is the
                    // length of the tail after that separator, minus the separator itself.
                    int fileNameStart = fdBitmapFileOpen.FileName.LastIndexOf(Path.DirectorySeparatorChar) + 1;
                    // For example, "C:\img\logo.bmp" gives fileNameStart 7 and the tail
                    // "\logo.bmp" of length 9, so 8 bytes, "logo.bmp", are copied.
                    int fileNameLenght = fdBitmapFileOpen.FileName.Substring(fdBitmapFileOpen.FileName.LastIndexOf(Path.DirectorySeparatorChar)).Length - 1;
                    Array.Copy(Encoding.Default.GetBytes(fdBitmapFileOpen.FileName), fileNameStart, bitmapFileName, u16DataLen + 1, fileNameLenght);
                    // The rest of the 128-byte buffer stays zero, which terminates the terminal
                    // path after the name.
                    DownloadBitmapFile(fdBitmapFileOpen.FileName, bitmapFileName);
                    // After the upload the list is read again, and its return code is the one that
                    // gets checked.
                    ret = ListBitmapFiles((GMP_Tools.SetEncoding(m_FileDirBitmap)));
                }
            }

            if (ret != 0)
            {
                HandleErrorCode(ret);
                return;
            }
        }

        /// <summary>
        /// Uploads a host file in 1024-byte chunks to the terminal path in fileName. The target is
        /// removed first, and each chunk is written at the running offset while the percentage done
        /// is shown in the window title.
        /// </summary>
        private void DownloadBitmapFile(string hostPathName, byte[] fileName)
        {
            uint ret = 0;
            if (hostPathName == "") return;
            using (BinaryReader reader = new BinaryReader(File.Open(hostPathName, FileMode.Open)))
            {
                long fileLen = reader.BaseStream.Length;
                int fileSeek = 0;

                reader.BaseStream.Seek(fileSeek, SeekOrigin.Begin);

                // The upload is written only if removing the existing target returned 0. Otherwise
                // nothing is written and that code is reported.
                ret = GMPSmartDLL.FP3_FileSystem_FileRemove(CurrentInterface, fileName);
                if (ret == 0)
                {
                    short readLen = 0;
                    byte[] data = new byte[1024];

                    int downloadSeek = 0;
                    while (true)
                    {
                        // A read of 0 bytes marks the end of the file. Each read returns at most
                        // 1024 bytes, which fits in a short.
                        readLen = (short)reader.Read(data, 0, data.Length);
                        if (readLen == 0) break;

                        do
                        {
                            ret = GMPSmartDLL.FP3_FileSystem_FileWrite(CurrentInterface, fileName, downloadSeek, 0, data, readLen);
                            // Return code 0xF01C makes the same chunk be retried after one second,
                            // and it is retried with no limit.
                            if (ret == 0xF01C) System.Threading.Thread.Sleep(1000);
                        } while (ret == 0xF01C);

                        // Any other non-zero return stops the upload at this chunk, and that code
                        // is reported.
                        if (ret != 0) break;

                        downloadSeek += readLen;

                        if (fileLen != 0)
                        {
                            // For example, 2048 bytes sent of a 4096-byte file shows "Download
                            // Status 50". The fileLen check avoids dividing by zero for an empty
                            // file.
                            this.Text = string.Format("Download Status {0}", ((downloadSeek * 100) / fileLen));
                        }
                    }
                }
            }

            // The using block has closed the file by this point, and the last DLL return code is
            // reported.
            HandleErrorCode(ret);
        }

        private void m_btnRemoveBitmapFiles_Click(object sender, EventArgs e)
        {
            uint ret = 0;
            short u16DataLen = 0;
            radioButton17.Checked = true;
            short dataLen = 128 - 1;

            int selected = m_ListBitmapFiles.SelectedIndex;
            if (selected < 0) return;

            // The directory is read first when it is not known yet. The selected file (the row's
            // text before its size) is removed from it and the list refreshed.
            string fileName = GMP_Tools.SetEncoding(m_FileDirBitmap);
            if (fileName[0] == '\0')
            {
                ret = GMPSmartDLL.FP3_GetTlvData(CurrentInterface, 0xDFEDF8, m_FileDirBitmap, dataLen, ref u16DataLen);
                if (ret == 0)
                    m_btnGetBitmapFiles.Text = GMP_Tools.SetEncoding(m_FileDirBitmap);
            }

            if (ret == 0)
            {
                string row = m_ListBitmapFiles.Items[selected].ToString();
                // For example, the row "logo.bmp 3078" gives "logo.bmp". The path is the directory
                // text, "/", the name and a terminating "\0", encoded with Encoding.Default.
                ret = GMPSmartDLL.FP3_FileSystem_FileRemove(CurrentInterface, Encoding.Default.GetBytes(GMP_Tools.GetStringFromBytes(m_FileDirBitmap) + "/" + row.Substring(0, row.LastIndexOf(' ')) + "\0"));
            }
            if (ret == 0)
                ListBitmapFiles(GMP_Tools.SetEncoding(m_FileDirBitmap));

            HandleErrorCode(ret);
        }
    }
}
