/*
 * Runs the form's loyalty, payment, account-sale and status handlers against the fiscal device
 * through the GMPSmartDLL and Json_GMPSmartDLL wrappers, and prints receipts when watched files
 * change. Most handlers follow the same path: check that a transaction handle exists for
 * CurrentInterface, call the device, stop at the first non-zero result through HandleErrorCode,
 * and show the returned ticket with DisplayTransaction. The department tests share static tax-rate
 * and department arrays on GMPForm, which keep a first-seen snapshot that later calls compare
 * against. GetPaymentTest either queues an encoded command in batch mode or pays live, and closes
 * the receipt only once the payments cover the total. The file watcher sets inPrinting and the
 * file name and path, then starts a timer; the timer's handler prints on the form's thread and
 * clears inPrinting again.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.IO;

namespace GmpSampleSim
{
    using System.Timers;

    public partial class GMPForm : Form
    {
        /// <summary>
        /// Builds a loyalty customer query in steps, and any failure returns at once. It sets
        /// option flags and reads the open ticket. It lists the payment applications and the user
        /// picks one, then lists that application's loyalty services and the user picks one. It
        /// asks for a code, sends the query and displays the returned ticket. For service 3 only, a
        /// discount call follows.
        /// </summary>
        private void m_btnMusteriSorgu_Click(object sender, EventArgs e)
        {
            UInt64 TransactionStateFlags = 0;
            uint result = 0;
            ST_TICKET stTicket = new ST_TICKET();

            // Starts as 24, the length of paymentAppList, and is passed by ref to both info calls.
            // The second call therefore receives whatever value the first call left in it.
            byte count = 24;
            // One received-record counter serves both the application list and the service list. A
            // zero after either call ends the flow with a message box.
            byte paymentApplicationNumberOfInfoInThis = 0;
            ST_LOYALTY_SERVICE_REQ loyaltyCustomerQueryRequest = new ST_LOYALTY_SERVICE_REQ();

            // Every slot of both arrays gets a fresh instance before the calls, so the wrappers
            // and the picker forms see a populated entry at each index.
            ST_LOYALTY_SERVICE_INFO[] loyaltyServiceInfoList = new ST_LOYALTY_SERVICE_INFO[32];
            ST_PAYMENT_APPLICATION_INFO[] paymentAppList = new ST_PAYMENT_APPLICATION_INFO[24];

            for (int i = 0; i < paymentAppList.Length; i++)
            {
                paymentAppList[i] = new ST_PAYMENT_APPLICATION_INFO();
            }

            // Loyalty Liste üzerinden ödül servisi seçildiğinde loyaltyServiceList oluşturulmak isteniyor buna uygun olarak yapıyorum.
            for (int i = 0; i < loyaltyServiceInfoList.Length; i++)
            {
                loyaltyServiceInfoList[i] = new ST_LOYALTY_SERVICE_INFO();
            }

            // With no transaction handle, no device call is made; the user is asked to start a
            // transaction first.
            if (this.GetTransactionHandle(CurrentInterface) == 0)
            {
                MessageBox.Show("Lütfen İşlem Başlatınız");
                HandleErrorCode(result);
                return;
            }

            // Passes the fixed arguments 71 and 0. TransactionStateFlags is filled by ref, and any
            // non-zero result ends the handler.
            result = GMPSmartDLL.FP3_OptionFlags(CurrentInterface,
                                                 this.GetTransactionHandle(CurrentInterface),
                                                 ref TransactionStateFlags,
                                                 71,
                                                 0,
                                                 TIMEOUT);

            if (result != 0)
            {
                HandleErrorCode(result);
                return;
            }

            // Reads the current ticket into stTicket. The customer query below replaces it through
            // its out parameter.
            result = Json_GMPSmartDLL.FP3_GetTicket(CurrentInterface,
                                                    this.GetTransactionHandle(CurrentInterface),
                                                    ref stTicket,
                                                    TIMEOUT);

            if (result != 0)
            {
                HandleErrorCode(result);
                return;
            }

            // FP3_GetVasApplicationInfo
            result = Json_GMPSmartDLL.FP3_GetVasApplicationInfo(CurrentInterface,
                                                                ref count,
                                                                ref paymentApplicationNumberOfInfoInThis,
                                                                ref paymentAppList,
                                                                9);
            // A DLL error and an empty result are handled apart: the error goes through
            // HandleErrorCode, while an empty list only shows a message box and returns.
            if (result != 0)
            {
                HandleErrorCode(result);
                return;
            }
            else if (paymentApplicationNumberOfInfoInThis == 0)
            {
                MessageBox.Show("ÖKC Üzerinde Ödeme Uygulanaması Bulunamadı", "HATA", MessageBoxButtons.OK);
                return;
            }

            // The picker receives the number of records actually filled and the whole array. The
            // chosen entry is read back from pstPaymentApplicationInfoSelected only after the
            // dialog returns OK.
            PaymentAppForm appForm = new PaymentAppForm(paymentApplicationNumberOfInfoInThis, paymentAppList);
            DialogResult dialogResult = appForm.ShowDialog();

            if (dialogResult != DialogResult.OK)
                return;

            if (appForm.pstPaymentApplicationInfoSelected == null)
            {
                MessageBox.Show("Lütfen UYGULAMA Seçiniz");
                return;
            }

            // An entry is rejected when its u16BKMId is 0, yet the service lookup below is keyed
            // by the same entry's u16AppId.
            if (appForm.pstPaymentApplicationInfoSelected.u16BKMId == 0)
            {
                MessageBox.Show("UYGULAMA ID = 0");
                return;
            }

            // Fetches the loyalty services of the chosen application into loyaltyServiceInfoList,
            // which has room for 32 entries.
            result = Json_GMPSmartDLL.FP3_GetVasLoyaltyServiceInfo(CurrentInterface,
                                                    ref count,
                                                    ref paymentApplicationNumberOfInfoInThis,
                                                    ref loyaltyServiceInfoList,
                                                    appForm.pstPaymentApplicationInfoSelected.u16AppId);

            if (result != 0)
            {
                HandleErrorCode(result);
                return;
            }
            else if (paymentApplicationNumberOfInfoInThis == 0)
            {
                MessageBox.Show("ÖKC Üzerinde Servis Listesi Bulunamadı", "HATA", MessageBoxButtons.OK);
                return;
            }

            // Reuses the picker with the service-list overload; the chosen service is then read
            // from pstLoyaltyServiceInfoSelected.
            appForm = new PaymentAppForm(paymentApplicationNumberOfInfoInThis, loyaltyServiceInfoList);
            if (appForm.ShowDialog() != DialogResult.OK)
                return;

            if (appForm.pstLoyaltyServiceInfoSelected == null)
            {
                MessageBox.Show("Lütfen Servis Seçiniz");
                return;
            }

            // The text typed into the "CODE" prompt becomes CustomerId as entered, with
            // CustomerIdType fixed at 2.
            GetInputForm gif = new GetInputForm("CODE", "", 2);

            if (gif.ShowDialog() != DialogResult.OK)
                return;

            loyaltyCustomerQueryRequest.CustomerId = gif.textBox1.Text;
            loyaltyCustomerQueryRequest.CustomerIdType = 2;
            loyaltyCustomerQueryRequest.ServiceId = appForm.pstLoyaltyServiceInfoSelected.ServiceId;
            loyaltyCustomerQueryRequest.u16AppId = appForm.pstLoyaltyServiceInfoSelected.u16AppId;

            // An amount is set only when the input box holds text. The box is then cleared, so the
            // same entry is not picked up by the next handler.
            if (this.m_txtInputData.Text.Length > 0)
            {
                loyaltyCustomerQueryRequest.Amount = (uint)this.getAmount(this.m_txtInputData.Text);

                this.m_txtInputData.Text = "";
            }

            // Raw data:
            ConvertAscToBcdArray("RAW DATA FROM EXTERNAL DEVICE TO LOYALTY APPLICATION",
                                     ref loyaltyCustomerQueryRequest.rawData,
                                    loyaltyCustomerQueryRequest.rawDataLen);

            // Sets rawDataLen to the character count of the same literal, after the conversion
            // call has already run.
            loyaltyCustomerQueryRequest.rawDataLen = (ushort)("RAW DATA FROM EXTERNAL DEVICE TO LOYALTY APPLICATION").Length;

            // Sends the request; on success the returned ticket replaces stTicket and is displayed
            // with the flag true.
            result = Json_GMPSmartDLL.FP3_LoyaltyCustomerQuery(CurrentInterface,
                                                     this.GetTransactionHandle(CurrentInterface),
                                                     ref loyaltyCustomerQueryRequest,
                                                     out stTicket,
                                                     TIMEOUT);

            if (result != 0)
            {
                HandleErrorCode(result);
                return;
            }

            DisplayTransaction(stTicket, true);

            // Only service 3 leads to the loyalty discount. Its arguments are all fixed values,
            // and a non-zero result goes through HandleErrorCode.
            if (loyaltyCustomerQueryRequest.ServiceId == 3)
            {
                int j = 0;
                result = Json_GMPSmartDLL.FP3_LoyaltyDiscount(CurrentInterface,
                                     this.GetTransactionHandle(CurrentInterface),
                                     1, 100, 10, "100877", "INDIRIM",
                                     0xFFFF, out j, out stTicket, TIMEOUT);

                if (result != 0)
                {
                    HandleErrorCode(result);
                    return;
                }
            }
        }

        /// <summary>
        /// Picks a loyalty service from those already on the open ticket, with no new device query.
        /// The choice is saved in the form's Kampanya fields, and the UI switches to tabPage3 with
        /// groupBox17 shown.
        /// </summary>
        private void m_btnLoyaltyIslem_Click(object sender, EventArgs e)
        {
            UInt64 TransactionStateFlags = 0;
            uint result = 0;
            ST_TICKET stTicket = new ST_TICKET();


            // Without a transaction handle, this handler returns after the prompt and does not
            // call HandleErrorCode.
            if (this.GetTransactionHandle(CurrentInterface) == 0)
            {
                MessageBox.Show("Lütfen İşlem Başlatınız");
                return;
            }

            result = GMPSmartDLL.FP3_OptionFlags(CurrentInterface,
                                                 this.GetTransactionHandle(CurrentInterface),
                                                 ref TransactionStateFlags,
                                                 71,
                                                 0,
                                                 TIMEOUT);

            if (result != 0)
            {
                HandleErrorCode(result);
                return;
            }

            result = Json_GMPSmartDLL.FP3_GetTicket(CurrentInterface,
                                                    this.GetTransactionHandle(CurrentInterface),
                                                    ref stTicket,
                                                    TIMEOUT);
            if (result != 0)
            {
                HandleErrorCode(result);
                return;
            }

            // The ticket's loyalty count is cast to byte for the picker, and the ticket's own
            // stLoyaltyService array is passed as the list.
            PaymentAppForm appForm = new PaymentAppForm((byte)stTicket.numberOfLoyaltyInThis, stTicket.stLoyaltyService);
            DialogResult dialogResult = appForm.ShowDialog();

            if (dialogResult != DialogResult.OK)
                return;

            if (appForm.pstLoyaltyServiceInfoSelected == null)
            {
                MessageBox.Show("Lütfen UYGULAMA Seçiniz");
                return;
            }

            // The name bytes are turned into a string. The application and service ids are stored
            // as decimal strings, and CustomerId is copied as it is.
            KampanyaName = GMP_Tools.GetStringFromBytes(appForm.pstLoyaltyServiceInfoSelected.name);
            KampanyaBkmId = appForm.pstLoyaltyServiceInfoSelected.u16AppId.ToString();
            KampanyaServiceId = appForm.pstLoyaltyServiceInfoSelected.ServiceId.ToString();
            KampanyaCustomerId = appForm.pstLoyaltyServiceInfoSelected.CustomerId;

            this.groupBox17.Visible = true;
            this.groupBox16.Visible = false;

            this.tabControl1.SelectedTab = this.tabPage3;
        }

        /// <summary>
        /// A zero result means no pairing has been done. Any other value confirms a pairing, but
        /// the message warns that the paired device may not be the one now attached.
        /// </summary>
        private void checkInterfacePairingStatusToolStripMenuItem_Click(object sender, EventArgs e)
        {
            uint result = GMPSmartDLL.FP3_IsGmpPairingDone(CurrentInterface);

            if (result == 0)
                MessageBox.Show("Eşleşme yapılmamış", "Warning!", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            else
                MessageBox.Show("Eşleşme yapılmış. Fakat eşlenilen ÖKC ile harici cihaza takılı ÖKC aynı cihaz olmayabilir. Lütfen kontrol ediniz.", "Warning!", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// Sells one fixed test item in department deptIndex, after a tax-rate check. The first
        /// call that finds the static snapshot empty copies the device's tax rates and department
        /// tax indexes into it. Later calls compare the device's first 8 rates with the snapshot.
        /// If any differ, each department's tax index is remapped to the slot where its original
        /// rate now sits, and after a password prompt the departments are written back. Then a sale
        /// ticket is started and the item is sold.
        /// </summary>
        public int DepartmentSaleForTaxTest(int deptIndex)
        {
            uint result = 0;
            string itemName = "";
            string ItemBarcode = "";
            int payAmount = 100;
            ushort currency = (UInt16)ECurrency.CURRENCY_TL;
            Byte unitType = 3;
            uint count = 0;
            Byte countPrecition = (Byte)countPrecitionConstraints.Three;

            ST_TICKET stTicket = new ST_TICKET();

            ST_ITEM stItem = new ST_ITEM();
            m_lblErrorCode.Text = "";

            stItem.type = 1;
            stItem.subType = 0;
            // deptIndex is 1-based, so 1 becomes index 0. In C#'s default unchecked context, 0
            // would become 255 after the byte cast.
            stItem.deptIndex = (byte)(deptIndex - 1);
            stItem.amount = (uint)payAmount;
            stItem.currency = currency;
            stItem.count = count;
            stItem.unitType = unitType;
            stItem.pluPriceIndex = 0;
            
            stItem.countPrecition = countPrecition;
            stItem.name = itemName;
            stItem.barcode = ItemBarcode;
            
            {
                // Clears the 12 shared temporary department slots before they are read again.
                for (int i = 0; i < 12; i++)
                {
                    GMPForm.stDepartmentsTmp[i] = new ST_DEPARTMENT();
                }
                // Tax rates go into the static stTaxRatesTmp, up to 8 records. Departments are
                // read only if the tax read succeeded, and a failure of either returns its code.
                result = Json_GMPSmartDLL.FP3_GetTaxRates(CurrentInterface,
                                                         ref numberOfTotalTaxRates,
                                                         ref numberOfTotalRecordsReceived,
                                                         ref GMPForm.stTaxRatesTmp,
                                                         8);
                if (result == 0)
                    result = Json_GMPSmartDLL.FP3_GetDepartments(CurrentInterface,
                                                             ref numberOfTotalDepartments,
                                                             ref numberOfTotalRecordsReceived,
                                                             ref GMPForm.stDepartmentsTmp,
                                                             12);
                if (result != 0)
                {
                    HandleErrorCode(result);
                    return (int)result;
                }

                // Finds the first non-zero rate in the snapshot. If every rate is zero, i1 ends
                // equal to the length; with 8 slots, i1 ends at 8, and that is taken as a snapshot
                // not yet made.
                int i1;
                for (i1 = 0; i1 < GMPForm.stTaxRatesForStart.Length; i1++)
                {
                    if (GMPForm.stTaxRatesForStart[i1].taxRate != 0)
                    {
                        break;
                    }
                }

                if (i1 == GMPForm.stTaxRatesForStart.Length)
                {
                    // Only taxRate is copied into the snapshot, and for departments only
                    // u8TaxIndex.
                    for (int t = 0; t < GMPForm.stTaxRatesForStart.Length; t++)
                    {
                        GMPForm.stTaxRatesForStart[t].taxRate = GMPForm.stTaxRatesTmp[t].taxRate;
                    }

                    // Recreates the 12 snapshot department entries before their tax indexes are
                    // copied from the values just read.
                    for (int t = 0; t < 12; t++)
                    {
                        GMPForm.stDepartmentsForStart[t] = new ST_DEPARTMENT();
                    }

                    for (int t = 0; t < GMPForm.stDepartmentsForStart.Length; t++)
                    {
                        GMPForm.stDepartmentsForStart[t].u8TaxIndex = GMPForm.stDepartmentsTmp[t].u8TaxIndex;
                    }
                }

                // On the call that fills the snapshot, the rates were just copied, so this
                // comparison finds no change and the flow goes straight to the sale.
                bool taxRateChanged = false;

                for (int t = 0; t < 8; t++)
                {
                    if (GMPForm.stTaxRatesTmp[t].taxRate != GMPForm.stTaxRatesForStart[t].taxRate)
                    {
                        taxRateChanged = true;
                        break;
                    }
                }

                if (taxRateChanged)
                {
                    // A fresh department read forms the base of the write, so every other
                    // department field keeps the device's value and only u8TaxIndex is replaced.
                    ST_DEPARTMENT[] stDepartments = new ST_DEPARTMENT[12];
                    for (int i = 0; i < 12; i++)
                    {
                        stDepartments[i] = new ST_DEPARTMENT();
                    }

                    result = Json_GMPSmartDLL.FP3_GetDepartments(CurrentInterface,
                                                                    ref numberOfTotalDepartments,
                                                                    ref numberOfTotalRecordsReceived,
                                                                    ref stDepartments,
                                                                    12);
                    // ErrorClass.DisplayErrorMessage sees every result, success included, before
                    // the failure check.
                    ErrorClass.DisplayErrorMessage(result);
                    if (result != 0)
                    {
                        HandleErrorCode(result);
                        return (int)result;
                    }

                    // Looks up each department's original rate in the current table. For example,
                    // if the snapshot put a department at slot 2 with rate 18 and the device now
                    // has 18 at slot 4, its u8TaxIndex becomes 4. If the rate is found nowhere,
                    // the index stays as read from the device.
                    for (int t = 0; t < 12; t++)
                    {
                        int taxTmpIndex = GMPForm.stDepartmentsForStart[t].u8TaxIndex;
                        for (int k = 0; k < this.stTaxRates.Length; k++)
                        {
                            if (GMPForm.stTaxRatesTmp[k].taxRate == GMPForm.stTaxRatesForStart[taxTmpIndex].taxRate)
                            {
                                stDepartments[t].u8TaxIndex = Convert.ToByte(k);
                                break;
                            }
                        }
                    }

                    if (taxRateChanged)
                    {
                        // If the password form returns an empty m_PASS, no write is made and the
                        // sale still goes ahead. The snapshot is never refreshed, so the next call
                        // compares against it again.
                        MessageBox.Show("KDV oranları değiştiği için Department tablosu güncellenecek");
                        PassForm passForm = new PassForm();
                        passForm.ShowDialog();
                        if (passForm.m_PASS != "")
                        {
                            result = Json_GMPSmartDLL.FP3_SetDepartments(CurrentInterface,
                                                                            ref stDepartments,
                                                                            12,
                                                                            passForm.m_PASS);
                            if (result != 0)
                            {
                                HandleErrorCode(result);
                                return (int)result;
                            }
                        }
                    }
                }

                // The sale is attempted after the tax check unless a read or the update failed.
                result = this.StartTicket(TTicketType.TProcessSale);
                // A failed StartTicket returns its code without calling HandleErrorCode here.
                if (result != 0)
                    return (int)result;

                GMPSmartDLL.FiscalPrinter_GetHandle();

                // Both a failed sale and a successful one pass through HandleErrorCode, so the
                // error display is refreshed on success as well.
                result = Json_GMPSmartDLL.FP3_ItemSale(CurrentInterface, this.GetTransactionHandle(CurrentInterface), ref stItem, ref stTicket, TIMEOUT);
                if (result != 0)
                {
                    HandleErrorCode(result);
                    return (int)result;
                }

                this.HandleErrorCode(result);
                return (int)result;
            }
        }

        /// <summary>
        /// Only stPaymentRequest[0] is used. In batch mode it is encoded and queued, and the method
        /// returns 0 without contacting the device. Otherwise it pays with a 120000 timeout, lists
        /// the bank messages, and builds a summary that depends on the result code. On success with
        /// the total covered, it runs the print-and-close sequence, and the last result is reported
        /// and returned.
        /// </summary>
        public int GetPaymentTest(ST_PAYMENT_REQUEST[] stPaymentRequest, int numberOfPayments)
        {
            uint result;
            ST_TICKET stTicket = new ST_TICKET();

            String logMessage = "";

            if (this.m_rbBatchMode.Checked)
            {
                Byte[] buffer = new Byte[1024];
                int encodedLength = 0;

                // The encoder writes into the 1024-byte buffer and returns the used length; buffer
                // and length are queued under the name prepare_Payment.
                encodedLength = Json_GMPSmartDLL.prepare_Payment(buffer, buffer.Length, ref stPaymentRequest[0]);

                this.AddIntoCommandBatch("prepare_Payment", 0xFF8A89, buffer, encodedLength);
                return 0;
            }

            // The bank message list is emptied before each live payment, so it shows only this
            // call's entries.
            this.m_lstBankErrorMessage.Items.Clear();
            result = Json_GMPSmartDLL.FP3_Payment(CurrentInterface, this.GetTransactionHandle(CurrentInterface), ref stPaymentRequest[0], out stTicket, 120000);

            // Each non-null payment with a non-empty bankName adds four lines: the bank name, the
            // banking error, the application error and a separator.
            for (int i = 0; i < stTicket.stPayment.Length; i++)
            {
                if (stTicket.stPayment[i] != null)
                {
                    if (stTicket.stPayment[i].stBankPayment.bankName != "")
                    {
                        this.m_lstBankErrorMessage.Items.Add(stTicket.stPayment[i].stBankPayment.bankName);
                        this.m_lstBankErrorMessage.Items.Add("Banking Error : " + stTicket.stPayment[i].stBankPayment.stPaymentErrMessage.ErrorCode + " " + stTicket.stPayment[i].stBankPayment.stPaymentErrMessage.ErrorMsg);
                        this.m_lstBankErrorMessage.Items.Add("Application Error : " + stTicket.stPayment[i].stBankPayment.stPaymentErrMessage.AppErrorCode + " " + stTicket.stPayment[i].stBankPayment.stPaymentErrMessage.AppErrorMsg);
                        this.m_lstBankErrorMessage.Items.Add("----------------------------------------------");
                    }
                }
            }

            // total starts as the receipt amount plus KatkiPayiAmount, and a branch below may
            // replace it. It decides whether the receipt is closed: with a receipt of 1000 and
            // katki payı of 50, total is 1050, and a paid amount of 1050 or more starts the
            // closing sequence.
            uint total = stTicket.TotalReceiptAmount + stTicket.KatkiPayiAmount;
            switch (result)
            {
                case 0:
                    {
                        // Order of precedence for the total line: a cash advance amount first,
                        // then an invoice amount, then a payment ticket's first payment, and
                        // otherwise the receipt total.
                        if (stPaymentRequest[0].numberOfinstallments != 0)
                            logMessage += String.Format("TAKSIT SAYISI : {0}", stPaymentRequest[0].numberOfinstallments);

                        if (stTicket.KasaAvansAmount != 0)
                        {
                            logMessage += String.Format("KASA AVANS TOTAL: {0}",
                                        formatAmount(stTicket.KasaAvansAmount, ECurrency.CURRENCY_TL));

                            total = stTicket.KasaAvansAmount;
                        }
                        else if (stTicket.invoiceAmount != 0)
                        {
                            logMessage += String.Format("INVOICE TOTAL : {0}",
                            formatAmount(stTicket.invoiceAmount, ECurrency.CURRENCY_TL));

                            total = stTicket.invoiceAmount;
                        }
                        else if (stTicket.ticketType == (byte)TTicketType.TPayment)
                        {
                            logMessage += String.Format("TOTAL : {0}", formatAmount(stTicket.stPayment[0].payAmount, ECurrency.CURRENCY_TL));
                        }
                        else
                        {
                            logMessage += String.Format("TOTAL : {0}",
                                                   formatAmount(stTicket.TotalReceiptAmount, ECurrency.CURRENCY_TL));
                        }

                        if (stTicket.CashBackAmount != 0)
                            logMessage += String.Format(Environment.NewLine + "CASHBACK : {0}",
                                                formatAmount(stTicket.CashBackAmount, ECurrency.CURRENCY_TL));
                        else
                        {
                            // For a payment ticket the remaining amount is the cash payment amount
                            // as reported; otherwise it is cash paid minus the first payment, or
                            // the total minus what has been paid. Example: total 1000, paid 600
                            // gives a remainder of 400.
                            if (stTicket.ticketType == (byte)TTicketType.TPayment)
                                logMessage += String.Format(Environment.NewLine + "REMAIN : {0}",
                                                               formatAmount(stTicket.KasaPaymentAmount, ECurrency.CURRENCY_TL));
                            else
                                logMessage += String.Format(Environment.NewLine + "REMAIN : {0}",
                                                formatAmount((stTicket.KasaPaymentAmount != 0 ?
                                                stTicket.KasaPaymentAmount - stTicket.stPayment[0].payAmount :
                                                (total - stTicket.TotalReceiptPayment)), ECurrency.CURRENCY_TL));
                        }

                        // For payment types 4 and 16, the bank name, authorization code, card
                        // number and expiry date of the last payment entry are added to the
                        // summary.
                        if (stPaymentRequest[0].typeOfPayment == 4 ||
                            stPaymentRequest[0].typeOfPayment == 16)
                        {
                            logMessage += String.Format(Environment.NewLine + "{0}",
                                                stTicket.stPayment[stTicket.totalNumberOfPayments - 1].stBankPayment.bankName);

                            logMessage += String.Format(Environment.NewLine + "ONAY KODU : {0}",
                                                stTicket.stPayment[stTicket.totalNumberOfPayments - 1].stBankPayment.authorizeCode);

                            logMessage += String.Format(Environment.NewLine + "{0} / {1}",
                                                stTicket.stPayment[stTicket.totalNumberOfPayments - 1].stBankPayment.stCard.pan,
                                                stTicket.stPayment[stTicket.totalNumberOfPayments - 1].stBankPayment.stCard.expireDate);
                        }


                        // When the payments fall short of the total, nothing is printed and the
                        // ticket stays open. When they are enough, the steps run in order: totals
                        // and payments, the part before MF, the user message, MF, and close.
                        if (stTicket.TotalReceiptPayment >= total)
                        {
                            result = GMPSmartDLL.FP3_PrintTotalsAndPayments(CurrentInterface,
                                                                               this.GetTransactionHandle(CurrentInterface),
                                                                               TIMEOUT);
                            // Error 0x0820 is accepted as continuing along with success at each
                            // print step; any other error stops the closing sequence.
                            if ((result != 0) && (result != 0x0820))
                                break;

                            result = GMPSmartDLL.FP3_PrintBeforeMF(CurrentInterface,
                                                                      this.GetTransactionHandle(CurrentInterface),
                                                                     TIMEOUT);
                            if ((result != 0) && (result != 0x0820))
                                break;

                            // Builds one user message with flag 0x2010 and the localized thank-you
                            // text; len is that text's character count cast to byte.
                            ST_USER_MESSAGE[] stUserMessage = new ST_USER_MESSAGE[1];
                            for (int i = 0; i < stUserMessage.Length; i++)
                            {
                                stUserMessage[i] = new ST_USER_MESSAGE();
                            }

                            stUserMessage[0].flag = 0x2010;
                            stUserMessage[0].message = Localization.ThankYou;
                            stUserMessage[0].len = (Byte)Localization.ThankYou.Length;

                            // The out ticket from this call replaces stTicket, so the display
                            // below shows the ticket as returned here.
                            result = Json_GMPSmartDLL.FP3_PrintUserMessage(CurrentInterface,
                                                                               this.GetTransactionHandle(CurrentInterface),
                                                                               ref stUserMessage,
                                                                               (ushort)stUserMessage.Length,
                                                                               out stTicket,
                                                                               TIMEOUT);

                            // Uses a longer timeout of 100000 instead of TIMEOUT.
                            result = GMPSmartDLL.FP3_PrintMF(CurrentInterface,
                                                          this.GetTransactionHandle(CurrentInterface),
                                                          100000);
                            if ((result != 0) && (result != 0x0820))
                                break;

                            // The unique id is cleared and the handle captured before closing. The
                            // handle is deleted from the form's list only when the close succeeds,
                            // so after a failed close it stays listed.
                            this.ClearTransactionUniqueId(CurrentInterface);
                            UInt64 TransactionHandleControl = this.GetTransactionHandle(CurrentInterface);
                            result = GMPSmartDLL.FP3_Close(CurrentInterface,
                                                                  TransactionHandleControl,
                                                                 TIMEOUT);
                            if (result == 0)
                                DeleteTrxHandles(CurrentInterface, TransactionHandleControl);
                        }

                        // Reached only if no print step broke out of the switch. A break above
                        // skips this display and passes the failing code on to HandleErrorCode.
                        DisplayTransaction(stTicket, false);
                        break;
                    }
                // Results 0x0825 and 0x0826 only refresh the display; for 0x0826 the bank error
                // texts of the last payment are added for card payment types.
                case 0x0825:
                    {
                        DisplayTransaction(stTicket, false);
                        break;
                    }
                case 0x0826:
                    {
                        DisplayTransaction(stTicket, false);

                        // The bank error texts are read only when payments exist and the first
                        // entry is non-null.
                        if (stTicket.totalNumberOfPayments != 0)
                            if (stTicket.stPayment[0] != null)
                            {
                                if (stPaymentRequest[0].typeOfPayment == 4 ||
                                    stPaymentRequest[0].typeOfPayment == 16)
                                {
                                    logMessage += String.Format(Environment.NewLine + "{0}({1})",
                                                          stTicket.stPayment[stTicket.totalNumberOfPayments - 1].stBankPayment.stPaymentErrMessage.ErrorMsg,
                                                         stTicket.stPayment[stTicket.totalNumberOfPayments - 1].stBankPayment.stPaymentErrMessage.ErrorCode);

                                    logMessage += String.Format(Environment.NewLine + "{0}({1})",
                                                         stTicket.stPayment[stTicket.totalNumberOfPayments - 1].stBankPayment.stPaymentErrMessage.AppErrorMsg,
                                                         stTicket.stPayment[stTicket.totalNumberOfPayments - 1].stBankPayment.stPaymentErrMessage.AppErrorCode);
                                }
                            }
                    }
                    break;
            }

            // textBox1 is overwritten only when a summary was built, so otherwise the earlier text
            // remains.
            if (logMessage.Length != 0)
                this.textBox1.Text = logMessage;

            // After a closing sequence, the reported result is the last call's result, usually
            // FP3_Close. The currency selection goes back to the first row only on the live path,
            // because batch mode has already returned.
            HandleErrorCode(result);
            this.m_comboBoxCurrency.SelectedIndex = 0;
            return (int)result;
        }

        /// <summary>
        /// Sells the same fixed item as DepartmentSaleForTaxTest, with no tax-rate or department
        /// check. It starts a sale ticket first and returns its code if that fails.
        /// </summary>
        public int DepartmentSaleTest(int deptIndex)
        {
            uint result = 0;
            string itemName = "";
            string ItemBarcode = "";
            int payAmount = 100;
            ushort currency = (UInt16)ECurrency.CURRENCY_TL;
            Byte unitType = 3;
            uint count = 0;
            Byte countPrecition = (Byte)countPrecitionConstraints.Three;

            ST_TICKET stTicket = new ST_TICKET();

            ST_ITEM stItem = new ST_ITEM();
            m_lblErrorCode.Text = "";

            stItem.type = 1;
            stItem.subType = 0;
            stItem.deptIndex = (byte)(deptIndex - 1);
            stItem.amount = (uint)payAmount;
            stItem.currency = currency;
            stItem.count = count;
            stItem.unitType = unitType;
            stItem.pluPriceIndex = 0;
            
            stItem.countPrecition = countPrecition;
            stItem.name = itemName;
            stItem.barcode = ItemBarcode;

            result = this.StartTicket(TTicketType.TProcessSale);
            if (result != 0)
                return (int)result;

            GMPSmartDLL.FiscalPrinter_GetHandle();

            result = Json_GMPSmartDLL.FP3_ItemSale(CurrentInterface, this.GetTransactionHandle(CurrentInterface), ref stItem, ref stTicket, TIMEOUT);
            if (result != 0)
            {
                HandleErrorCode(result);
                return (int)result;
            }

            this.HandleErrorCode(result);
            return (int)result;
        }

        private void button2_Click(object sender, EventArgs e)
        {
            Test t = new Test();
            t.ShowDialog();
        }

        /// <summary>
        /// Rebuilds the tree of interface handles and their transaction handles. The last character
        /// of the clicked menu item's name must be a digit; it is sent as the list selector, so a
        /// name ending in 2 sends 2, and Convert.ToByte throws on anything that is not a number.
        /// </summary>
        private void m_btnStatus_Click(object sender, EventArgs e)
        {
            String menu = ((ToolStripMenuItem)sender).Name;
            //integer value to decide which menuItem is used
            byte MenuItemIndex = Convert.ToByte(menu.Substring(menu.Length - 1));

            //set empty tree
            this.m_treeHandleList.Nodes.Clear();


            // Room for up to 20 interface handles. The 64-byte id buffer is reused for every
            // interface.
            UInt32[] HandlerList = new UInt32[20];
            Byte[] interfaceId = new Byte[64];

            //Get list of interfaces handles
            UInt32 numOfHandle = GMPSmartDLL.FP3_GetInterfaceHandleList(HandlerList, (UInt32)HandlerList.Length);

            // Node text is the handle in eight hex digits, a dash and the decoded id, such as
            // "0000001A-" followed by the id. The Tag holds the raw handle for later menu actions.
            for (UInt32 i = 0; i < numOfHandle; i++)
            {
                GMPSmartDLL.FP3_GetInterfaceID(HandlerList[i], interfaceId, (UInt32)interfaceId.Length);

                String str = HandlerList[i].ToString("X8") + "-" + GMP_Tools.SetEncoding(interfaceId);
                TreeNode tnInterfaceHandle = new TreeNode(str);
                tnInterfaceHandle.Tag = HandlerList[i];
                this.m_treeHandleList.Nodes.Add(tnInterfaceHandle);

                UInt16 numOfTotalRecord = 0;
                UInt16 outNumOfRecord = 0;
                UInt16 inIndex = 0;

                Byte background = 0;
                ST_HANDLE_LIST[] stHandleList = new ST_HANDLE_LIST[64];

                // Reads the list in pages of up to 64 records. inIndex advances by the number
                // returned, and the loop continues while it is below the reported total. An error
                // is shown, but the loop does not stop.
                do
                {
                    outNumOfRecord = 0;

                    for (int n = 0; n < stHandleList.Length; n++)
                    {
                        stHandleList[n] = new ST_HANDLE_LIST();
                    }

                    UInt32 result = Json_GMPSmartDLL.FP3_FunctionGetHandleList(HandlerList[i],
                                                        out stHandleList,
                                                        MenuItemIndex,
                                                        inIndex, //inIndex
                                                        (UInt16)stHandleList.Length,
                                                        out numOfTotalRecord,
                                                        out outNumOfRecord,
                                                        TIMEOUT);

                    if (result != (UInt32)ErrorCodes.FPE_SUCCESS)
                        HandleErrorCode(result);

                    for (int j = 0; j < outNumOfRecord; j++)
                    {
                        //enter into non name handles to read from handles file
                        if (stHandleList[j].Handle != 0)
                            AddTrxHandles(HandlerList[i], stHandleList[j].Handle, background);
                        // background is reset for each interface and set to 1 after the first
                        // record, whether or not that record's handle was non-zero. So only the
                        // interface's first record can be added with 0.
                        background = 1;
                    }

                    inIndex = (UInt16)(inIndex + outNumOfRecord);

                } while (inIndex < numOfTotalRecord);
            }
        }

        /// <summary>
        /// Sends a current-account document. A non-zero amount is always required. Batch mode
        /// encodes the fields, with the date as ddMMyy, and queues them. Live mode first checks the
        /// customer name, TCKN or VKN, and document number, then starts a TCariHesap ticket and
        /// sends the document.
        /// </summary>
        private void m_btnSendCariHesap_Click(object sender, EventArgs e)
        {
            uint result;
            ST_TICKET stTicket = new ST_TICKET();
            String clientName, clientPersonID, clientVKN, documentNo, invoiceDate;

            int amount = getAmount(m_txtInputData.Text);
            if (amount == 0)
            {
                MessageBox.Show("Lütfen tutar giriniz!");
                return;
            }

            if (this.m_rbBatchMode.Checked)
            {
                Byte[] buffer = new Byte[1024];
                int encodedLength = 0;
                encodedLength = GMPSmartDLL.prepare_CariHesap(buffer, buffer.Length, amount, this.m_txtCariHesapCustName.Text, this.m_txtCariHesapTCKN.Text,
                    this.m_txtCariHesapVKN.Text, this.m_txtCariHesapDokumanNo.Text, this.m_dateCariHesapDate.Value.ToString("ddMMyy"));
                this.AddIntoCommandBatch("prepare_CariHesap", 0xFF8A89, buffer, encodedLength);
                return;
            }

            {
                #region Data Collection
                if (this.m_txtCariHesapCustName.Text.Equals(""))
                {
                    MessageBox.Show("Lütfen Müşteri Adını giriniz!");
                    return;
                }

                clientName = this.m_txtCariHesapCustName.Text;

                // At least one of TCKN and VKN must be filled. Both are passed as typed, even when
                // one is empty.
                if (this.m_txtCariHesapVKN.Text.Equals("") && this.m_txtCariHesapTCKN.Text.Equals(""))
                {
                    MessageBox.Show("Lütfen TCKN ya da VKN giriniz!");
                    return;
                }

                clientPersonID = this.m_txtCariHesapTCKN.Text;
                clientVKN = this.m_txtCariHesapVKN.Text;

                if (this.m_txtCariHesapDokumanNo.Text.Equals(""))
                {
                    MessageBox.Show("Lütfen Döküman Numarasını giriniz!");
                    return;
                }

                documentNo = this.m_txtCariHesapDokumanNo.Text;
                // Builds the same ddMMyy form by hand: two-digit day, two-digit month, and the
                // third and fourth digits of the four-digit year.
                invoiceDate = this.m_dateCariHesapDate.Value.Day.ToString().PadLeft(2, '0') + this.m_dateCariHesapDate.Value.Month.ToString().PadLeft(2, '0') + this.m_dateCariHesapDate.Value.Year.ToString().Substring(2, 2).PadLeft(2, '0');

                result = this.StartTicket(TTicketType.TCariHesap);
                if (result != 0)
                {
                    HandleErrorCode(result);
                    return;
                }

                // The amount is computed again from the input box, which this handler never
                // clears.
                result = Json_GMPSmartDLL.Json_FP3_CariHesap(CurrentInterface, this.GetTransactionHandle(CurrentInterface), getAmount(this.m_txtInputData.Text),
                        out stTicket, clientName, clientPersonID, clientVKN, documentNo, invoiceDate, TIMEOUT);

                if (result != 0)
                {
                    HandleErrorCode(result);
                    return;
                }

                this.DisplayTransaction(stTicket, false);
                HandleErrorCode(result);
                #endregion
            }
        }

        private void cariHesapToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.clearGroupBox();
            this.tabControl1.SelectedTab = this.tabPage2;
        }

        private void m_btnReloadTransaction_Click(object sender, EventArgs e)
        {
            uint result = this.ReloadTransaction();
            HandleErrorCode(result);
        }

        /// <summary>
        /// Makes a single cash payment of type 1, subtype 0. The amount comes from the input box,
        /// which is then cleared; an empty box leaves the amount at 0.
        /// </summary>
        private void m_btnPaymentCash_Click(object sender, EventArgs e)
        {
            uint amount = 0;
            // The currency code is the first three characters of the selected row, parsed as a
            // number; Convert.ToUInt16 throws if they are not digits.
            ushort currency = this.m_comboBoxCurrency.SelectedIndex == -1 ? (ushort)0 : Convert.ToUInt16(this.m_comboBoxCurrency.Text.Substring(0, 3));
            ST_PAYMENT_REQUEST[] paymentRequest = new ST_PAYMENT_REQUEST[1];

            // No currency selection selects the first row and sends the TL currency code.
            if (this.m_comboBoxCurrency.SelectedIndex == -1)
            {
                this.m_comboBoxCurrency.SelectedIndex = 0;
                currency = 0;
            }

            // A code of 0, from an empty selection or from a row starting "000", is replaced by
            // the TL code.
            if (currency == 0)
                currency = (Int32)ECurrency.CURRENCY_TL;

            if (this.m_txtInputData.Text.Length > 0)
            {
                amount = (uint)getAmount(this.m_txtInputData.Text);

                this.m_txtInputData.Text = "";
            }

            for (int i = 0; i < paymentRequest.Length; i++)
            {
                paymentRequest[i] = new ST_PAYMENT_REQUEST();
            }

            paymentRequest[0].typeOfPayment = 1;
            paymentRequest[0].subtypeOfPayment = 0;
            paymentRequest[0].payAmount = amount;
            paymentRequest[0].payAmountCurrencyCode = currency;

            GetPaymentTest(paymentRequest, 1);
        }

        private void m_treeHandleList_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                mnu.Show(m_treeHandleList, e.Location);
        }

        private void m_lblCurrentTransactionHandle_DoubleClick(object sender, EventArgs e)
        {
            SwitchBackgroundToForeground_Click(null, null);
        }

        /// <summary>
        /// Enter sells the typed barcode through DepartmentSale with the fixed values 1 and 1, and
        /// the input amount divided by 100.0. A getAmount result of 1250 passes 12.5. The barcode
        /// box is then cleared and refocused for the next scan.
        /// </summary>
        private void m_txtPluBarcode_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                this.DepartmentSale(TTicketType.TProcessSale, 1, m_txtPluBarcode.Text, "", 1, getAmount(m_txtInputData.Text) / 100.0);
                m_txtPluBarcode.Text = "";
                m_txtPluBarcode.Focus();
            }
        }

        /// <summary>
        /// closeApp is set before the exit request and the close call.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.closeApp = true;
            Application.Exit();
            this.Close();
            
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            this.lblLog1.Clear();
        }

        /// <summary>
        /// Scans the whole file and returns the last line that contains key anywhere in it, not
        /// only the value part. It returns an empty string if no line matches or if the file cannot
        /// be read, in which case the exception message is shown.
        /// </summary>
        private string ReadIni(string key)
        {
            String line = "";
            String valueIn = "";
            try
            {
                using (StreamReader sr = new StreamReader(iniFilePath))
                {
                    while ((line = sr.ReadLine()) != null)
                    {
                        if (line.Contains(key))
                            valueIn = line;
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
            return valueIn;
        }

        /// <summary>
        /// True when at least one line contains key as a substring. A read failure shows the
        /// message and gives false unless a match was counted before the failure.
        /// </summary>
        private Boolean isReadIni(string key)
        {
            int lineNumber = 0;
            String line = "";
            try
            {
                using (StreamReader sr = new StreamReader(iniFilePath))
                {
                    while ((line = sr.ReadLine()) != null)
                    {
                        if (line.Contains(key))
                            lineNumber++;
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
            if (lineNumber != 0)
                return true;
            return false;
        }


        /// <summary>
        /// Replaces every double quote with a space, so a"b becomes "a b"; a string with no quote
        /// is returned as it is.
        /// </summary>
        private string checkString(string value)
        {
            string result = "";
            if (value.IndexOf("\"") > -1)
                result = value.Replace("\"", " ");
            else
                result = value;

            return result;
        }

        /// <summary>
        /// Each call creates a new watcher for files matching mask directly inside path. Only
        /// last-write changes are reported, and Changed is raised only once EnableRaisingEvents is
        /// set.
        /// </summary>
        private void watchForFolder(string path, string mask)
        {
            this.watcher = new System.IO.FileSystemWatcher();
            this.watcher.Path = path;

            this.watcher.NotifyFilter = NotifyFilters.LastWrite;

            this.watcher.Filter = mask;

            this.watcher.Changed += new System.IO.FileSystemEventHandler(OnChanged);

            this.watcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// While a print is running, only a change to iptal.xml has an effect: it runs the cancel
        /// handler. Otherwise any leftover iptal.xml in watchFolder is deleted, the file is
        /// recorded and the print is scheduled.
        /// </summary>
        private void OnChanged(object source, FileSystemEventArgs e)
        {
            if (this.inPrinting)
            {
                if (e.Name.ToLower().Equals("iptal.xml"))
                {
                    // The watcher's thread runs the cancel handler itself and touches no control.
                    this.btnCancelReceipt_Click(this, EventArgs.Empty);
                }
            }
            else
            {
                File.Delete(this.watchFolder + @"\iptal.xml");

                // inPrinting is set before the timer starts, so repeated change events for the
                // same write are routed to the cancel branch instead of scheduling another print.
                this.inPrinting = true;

                this.fileNameToPrint = e.Name;
                this.filePathToPrint = e.FullPath;

                this.TriggerPrint();
            }
        }

        private void TriggerPrint()
        {
            // A new timer is made for each print and fires after 200 ms. SynchronizingObject makes
            // its Elapsed handler run on the form's thread.
            this.timer = new System.Timers.Timer();
            this.timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
            this.timer.SynchronizingObject = this;
            this.timer.Interval = 200;
            this.timer.Enabled = true;
        }

        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Disabled on entry so the timer fires only once. inPrinting is cleared only after
            // printReceipt returns, so watcher events during printing still go to the cancel
            // branch.
            this.timer.Enabled = false;
            AddToLog("Yazdırılıyor... (" + this.fileNameToPrint + ")");

            printReceipt(this.filePathToPrint);

            this.inPrinting = false;
        }
    }
}
