/*
 * Turns an XML receipt file into fiscal device commands and records the outcome next to the file.
 * printReceipt deserializes a SalesCollection and switches the form to batch mode. It then drives
 * the rest of the form by clicking its buttons and calling DepartmentSale, DoCreditPayment,
 * DoWithoutTaxBase and IndirimUygulamaTumFis; at the end it renames the file to .done or .fail. In
 * single mode, DepartmentSale and DoWithoutTaxBase send an item straight to the device inside a
 * ticket; in batch mode they serialize it into the command batch instead. PairDevice echoes and
 * pairs with the device, loads departments and currencies, and settles any transaction left open.
 * The methods share CurrentInterface, the per-interface transaction handles, stItemList and the
 * error fields that printReceipt reads to choose success or failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;
using System.Drawing;
using System.Xml.Serialization;
using System.IO;
using System.Data;

namespace GmpSampleSim
{
    public partial class GMPForm : Form
    {
        /// <summary>
        /// Static interface id that every device call in this file passes as its first argument, so
        /// all instances of the form talk to the same interface.
        /// </summary>
        public static uint CurrentInterface = 0;
        /// <summary>
        /// Passed to FP3_Start and AddTrxHandles whenever this file opens a transaction.
        /// </summary>
        public byte isBackground = 0;

        /// <summary>
        /// Indexed with a 1-based department number minus one in DepartmentSale; its u8TaxIndex
        /// then selects the entry in stTaxRates.
        /// </summary>
        ST_DEPARTMENT[] stDepartments;
        ST_TAX_RATE[] stTaxRates;
        ST_GMP_PAIR_RESP pairingResp = new ST_GMP_PAIR_RESP();
        /// <summary>
        /// Number of sale lines queued before printReceipt sends the batch. With the value 1, the
        /// batch is sent after every line.
        /// </summary>
        private int PaketSatirSayisi = 1;
        /// <summary>
        /// printReceipt resets this to empty and treats a non-empty value after processing as
        /// failure; the text is then written into the .fail file.
        /// </summary>
        private string generalErrorMessage = "";
        /// <summary>
        /// printReceipt passes this to HandleErrorCode on failure, and two specific values of it
        /// also block the success path.
        /// </summary>
        private uint HataKodu = 0;
        /// <summary>
        /// printReceipt searches this list for the entry whose index equals the receipt line's
        /// DepartmentNo minus one.
        /// </summary>
        private List<DepartmentsTaxRates> departments = new List<DepartmentsTaxRates>();

        /// <summary>
        /// Queues or performs one credit card payment of inAmount (in currency units) through the
        /// payment application chosen on the device. It reads the available applications, picks one
        /// automatically or through a dialog, builds a single ST_PAYMENT_REQUEST from the form's
        /// checkboxes and passes it to GetPaymentTest. Returns without paying when the device
        /// reports an error, no application exists, a dialog is cancelled, or the installment count
        /// stays above 9.
        /// </summary>
        private void DoCreditPayment(double inAmount, int installmentCount)
        {
            byte byAppCount = 0;
            byte byFlag = 0;
            ST_PAYMENT_APPLICATION_INFO[] stPaymentAppInfo;
            // Room for 24 application entries; the array length is also passed as the capacity, so
            // the device can report at most that many.
            stPaymentAppInfo = new ST_PAYMENT_APPLICATION_INFO[10 + 10 + 4];
            uint result = 1;
            // Falls back to the first currency row when none is selected, so the code parse below
            // has a row to read.
            if (m_comboBoxCurrency.SelectedIndex == -1)
                if (m_comboBoxCurrency.Items.Count > 0)
                    m_comboBoxCurrency.SelectedIndex = 0;
            // The row begins with the numeric currency code; no row (0) is replaced by 949 further down.
            ushort currencyCode = m_comboBoxCurrency.SelectedIndex == -1 ? (ushort)0 : Convert.ToUInt16(m_comboBoxCurrency.Text.Substring(0, 3));
            uint paymentamount;

            result = Json_GMPSmartDLL.FP3_GetPaymentApplicationInfo(CurrentInterface, ref byFlag, ref byAppCount,
                ref stPaymentAppInfo, (byte)stPaymentAppInfo.Length);
            // A non-zero result is a device error; a zero result with no applications gets its own
            // message.
            if (result != 0)
                HandleErrorCode(result);
            else if (byAppCount == 0)
                MessageBox.Show(Localization.PaymentAppNotFound, Localization.Error, MessageBoxButtons.OK);
            else
            {
                ST_PAYMENT_REQUEST[] stPaymentRequest;
                stPaymentRequest = new ST_PAYMENT_REQUEST[1];
                for (int i = 0; i < stPaymentRequest.Length; i++)
                {
                    stPaymentRequest[i] = new ST_PAYMENT_REQUEST();
                }

                PaymentAppForm paymentAppForm = new PaymentAppForm(byAppCount, stPaymentAppInfo);
                // Without the bank checkbox the first application is selected and confirmed
                // programmatically; with it the user must confirm the dialog, and anything other
                // than OK abandons the payment.
                if (!chkBanka.Checked)
                {
                    paymentAppForm.IndexSec(0);
                    paymentAppForm.buttonTikla();
                }
                else
                {
                    paymentAppForm.IndexSec(0);
                    DialogResult paymentAppFormResult = paymentAppForm.ShowDialog();
                    if (paymentAppFormResult != DialogResult.OK)
                        return;
                }

                if (currencyCode == 0)
                    currencyCode = (ushort)ECurrency.CURRENCY_TL;
                // Amount in hundredths: 12.34 becomes 1234.
                paymentamount = Convert.ToUInt32(inAmount * 100);
                int numOfInstall = installmentCount;
                // The payment type form is driven programmatically. The static index is then set
                // to 0 just before the switch, so the subtype written here is 0.
                PaymentTypeForm paymentTypeForm = new PaymentTypeForm();
                paymentTypeForm.indexSec();
                paymentTypeForm.buttonTikla();
                PaymentTypeForm.PaymentTypeIndex = 0;
                // Copies the type index into subtypeOfPayment; any index outside 0 to 3 drops the
                // payment.
                switch (PaymentTypeForm.PaymentTypeIndex)
                {
                    case 0:
                        stPaymentRequest[0].subtypeOfPayment = 0;
                        break;
                    case 1:
                        stPaymentRequest[0].subtypeOfPayment = 1;
                        break;
                    case 2:
                        stPaymentRequest[0].subtypeOfPayment = 2;
                        break;
                    case 3:
                        stPaymentRequest[0].subtypeOfPayment = 3;
                        break;
                    default:
                        return;
                }

                int payAmountBonus = 0;

                // For subtypes 0 and 2 the installment count comes from the form's text and
                // replaces the argument. Unparsable text gives 0; a count above 9 shows the form
                // again, and cancelling it drops the payment.
                if (stPaymentRequest[0].subtypeOfPayment == 0 || stPaymentRequest[0].subtypeOfPayment == 2)
                {
                    do
                    {
                        int.TryParse(paymentAppForm.taksitSayisi, out numOfInstall);
                    } while (numOfInstall > 9 && paymentAppForm.ShowDialog() == DialogResult.OK);
                    if (numOfInstall > 9)
                        return;
                }
                // For subtype 3 the whole amount is also sent as the bonus amount; other subtypes
                // send a bonus of 0.
                if (stPaymentRequest[0].subtypeOfPayment == 3)
                {
                    payAmountBonus = (int)paymentamount;
                }

                stPaymentRequest[0].typeOfPayment = 4;
                stPaymentRequest[0].payAmount = paymentamount;
                stPaymentRequest[0].payAmountBonus = (uint)payAmountBonus;
                stPaymentRequest[0].payAmountCurrencyCode = currencyCode;
                // No selected application leaves the bank id at 0.
                if (paymentAppForm.pstPaymentApplicationInfoSelected == null)
                    stPaymentRequest[0].bankBkmId = 0;
                else
                    stPaymentRequest[0].bankBkmId = paymentAppForm.pstPaymentApplicationInfoSelected.u16BKMId;
                // Casts the parsed count, which the loop above limits to at most 9 for subtypes 0
                // and 2.
                stPaymentRequest[0].numberOfinstallments = (ushort)numOfInstall;
                // Starts from 0 and ORs in one separate high bit for each checked option, so the
                // options combine freely.
                stPaymentRequest[0].transactionFlag = 0;
                if (m_chcManualPanEntryNotAllowed.Checked)
                    stPaymentRequest[0].transactionFlag |= 0x80000000;
                if (m_chcLoyaltyPointNotSupported.Checked)
                    stPaymentRequest[0].transactionFlag |= 0x20000000;
                if (m_chcAllInputFromEcr.Checked)
                    stPaymentRequest[0].transactionFlag |= 0x08000000;
                if (m_chcDoNotAskForMissingLoyaltyPoint.Checked)
                    stPaymentRequest[0].transactionFlag |= 0x04000000;
                if (m_chcAuthorisationForInvoicePayment.Checked)
                    stPaymentRequest[0].transactionFlag |= 0x02000000;
                if (m_chcSaleWithoutCampaign.Checked)
                    stPaymentRequest[0].transactionFlag |= 0x01000000;
                // Raw data uses the system default encoding, and its byte length is stored
                // alongside it for the device.
                stPaymentRequest[0].rawData = System.Text.Encoding.Default.GetBytes("RawData from external application for the payment application");
                stPaymentRequest[0].rawDataLen = (ushort)stPaymentRequest[0].rawData.Length;

                // One request is passed, matching the single element built above.
                GetPaymentTest(stPaymentRequest, 1);
            }
        }

        /// <summary>
        /// Sells one line under a department, either queued into the command batch or sent directly
        /// in a ticket. deptIndex is 1-based. inTotal is in currency units and becomes hundredths
        /// (12.5 becomes 1250). inQuantity becomes thousandths with a count precision of 3 (1.5
        /// becomes 1500). In single mode, the sold item is kept in stItemList so that a
        /// receipt-limit fallback can replay the receipt's items on an invoice.
        /// </summary>
        private void DepartmentSale(
            TTicketType ticketType, int deptIndex, string inBarcode, string inName, double inQuantity,
            double inTotal)
        {
            uint result;

            ushort currencyCode = (ushort)ECurrency.CURRENCY_TL;
            string itemName = inName;
            string itemBarcode = inBarcode;
            int itemAmount = Convert.ToInt32(inTotal * 100);
            bool taxFree = false;
            bool taxFree2 = false;
            uint itemCount = Convert.ToUInt32(inQuantity * 1000);
            byte unitType = 0;

            ST_TICKET stTicket = new ST_TICKET();
            ST_ITEM stItem = new ST_ITEM();

            //giris turune gore ya barcode yada item name yollanir      
            if (m_txtPluBarcode.Text == "")
                stItem.type = 1;
            else
                stItem.type = (byte)ESaleType.SALE_TYPE_PLU;

            stItem.subType = 0;
            // The device expects a 0-based department, so department 1 becomes 0; a deptIndex of 0
            // would wrap the byte cast to 255.
            stItem.deptIndex = (byte)(deptIndex - 1);
            stItem.amount = (uint)itemAmount;
            stItem.currency = currencyCode;
            stItem.count = itemCount;
            stItem.unitType = unitType;
            stItem.pluPriceIndex = 0;
            stItem.countPrecition = 3;
            stItem.name = itemName;
            stItem.barcode = itemBarcode;

            // Each tax-free checkbox adds its own flag bit and is cleared right after, so it
            // applies to this one item only.
            if (m_chcTaxFreeActive.Checked)
            {
                stItem.flag |= 0x1000;
                taxFree = true;
            }
            m_chcTaxFreeActive.Checked = false;
            if (m_chcTaxFreeActive2.Checked)
            {
                stItem.flag |= 0x8000;
                taxFree2 = true;
            }
            m_chcTaxFreeActive2.Checked = false;
            // Batch mode only serializes the item into a buffer of up to 1024 bytes and appends it
            // to the batch list; nothing reaches the device until the batch is sent.
            if (m_rbBatchMode.Checked)
            {
                byte[] dataBufferBatch = new byte[1024];
                int bufLenBatch = 0;
                bufLenBatch = Json_GMPSmartDLL.prepare_ItemSale(dataBufferBatch, dataBufferBatch.Length, ref stItem);
                AddIntoCommandBatch("prepare_ItemSale", 0xFF8A89, dataBufferBatch,
                    bufLenBatch);
            }
            else
            {
                // The loop repeats only when the sale returns 0x081D. As the comment further down
                // says, the transaction is then closed and the sale retried from StartTicket; any
                // other result ends the loop.
                while (true)
                {
                    // StartTicket opens or continues the ticket of the given type; on failure this
                    // method returns without clearing the input boxes.
                    result = StartTicket(ticketType);
                    if (result != 0)
                        return;

                    if (taxFree || taxFree2)
                    {
                        //Vergi orani 0 ise exception code girisi yapilir
                        int taxRate = (stTaxRates[stDepartments[deptIndex - 1].u8TaxIndex].taxRate / 100) +
                                      (stTaxRates[stDepartments[deptIndex - 1].u8TaxIndex].taxRate % 100);
                        // The rate's hundreds part plus its remainder is 0 only when the stored
                        // rate is 0: a stored 1800 gives 18 + 0 = 18, and a stored 0 gives 0. Even
                        // then, the exception code is asked only when the receipt option flags are
                        // non-zero and the dialog returns OK; text that does not parse leaves the
                        // code at 0.
                        if (taxRate == 0)
                            if (GetReceiptOptionFlags(CurrentInterface) != 0)
                            {
                                var frm = new GetInputForm("Exception Code", "", 2);
                                DialogResult dr = frm.ShowDialog();
                                if (dr == DialogResult.OK)
                                    UInt16.TryParse(frm.textBox1.Text, out stItem.OnlineInvoiceItemExceptionCode);
                            }
                    }

                    stTicket.SaleInfo[0] = new ST_SALEINFO();
                    // The item is recorded before the sale call and removed below if the call
                    // fails, so stItemList holds only sold items.
                    stItemList.Add(stItem);
                    result = Json_GMPSmartDLL.FP3_ItemSale(
                        CurrentInterface, GetTransactionHandle(CurrentInterface), ref stItem, ref stTicket,
                        TIMEOUT);
                    // On the receipt limit the user may convert: the current ticket is read,
                    // voided and replaced by an invoice on which every recorded item is sold
                    // again. Cancelling leaves result non-zero, so the item is dropped and the
                    // error is reported after the loop.
                    if (result == 0x0813) /* Fiş limiti aşıldı. Faturalı işleme geçmek ister misiniz? */
                    {
                        DialogResult messageResult = GmpSampleSim.Properties.Settings.Default.DefaultCulture == "en-GB" ?
                             MessageBox.Show(
                                "Receipt limit has been exceeded. Convert to Invoice?",
                                "Warning!",
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Warning) :
                            MessageBox.Show(
                                "Fiş limiti aşıldı. Faturalı işleme geçmek ister misiniz?",
                                "Warning!",
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Warning);

                        if (messageResult == DialogResult.OK)
                        {
                            ST_TICKET stTicketFis = new ST_TICKET();
                            ST_ITEM stItemFis = new ST_ITEM();
                            ST_INVIOCE_INFO stInvoiceFis = new ST_INVIOCE_INFO();

                            // Reads the current ticket so the invoice sales below can start from a
                            // copy of it before the void.
                            result = Json_GMPSmartDLL.FP3_GetTicket(
                                CurrentInterface, GetTransactionHandle(CurrentInterface), ref stTicket,
                                TIMEOUT);
                            if (result != 0)
                            {
                                HandleErrorCode(result);
                                stItemList.Clear();
                                return;
                            }

                            stTicketFis = stTicket;

                            // The receipt is voided and its unique id cleared before the invoice
                            // data is built and sent.
                            OnBnClickedButtonVoidAll();
                            ClearTransactionUniqueId(CurrentInterface);
                            ulong Trx_OptionFlags = 0;
                            stInvoiceFis.source = 0;
                            // An empty amount box sends 0; otherwise the text must parse as an
                            // unsigned integer or Convert throws.
                            stInvoiceFis.amount = (m_txtInvoiceAmount.Text == "")
                                ? 0
                                : Convert.ToUInt64(m_txtInvoiceAmount.Text);
                            stInvoiceFis.currency = (ushort)ECurrency.CURRENCY_TL;
                            // Uses the numeric code at the start of the currency row when one is
                            // shown, otherwise TL.
                            if (m_comboBoxCurrency.Text != "")
                                stInvoiceFis.currency = Convert.ToUInt16(m_comboBoxCurrency.Text.Substring(0, 3));

                            // The invoice number and national id are fixed sample digits; only the
                            // tax number comes from the form.
                            stInvoiceFis.no = new byte[25];
                            ConvertAscToBcdArray("123123123", ref stInvoiceFis.no, stInvoiceFis.no.Length);

                            stInvoiceFis.tck_no = new byte[12];
                            ConvertAscToBcdArray("987987897", ref stInvoiceFis.tck_no, stInvoiceFis.tck_no.Length);

                            stInvoiceFis.vk_no = new byte[12];
                            ConvertAscToBcdArray(m_txtVKN.Text, ref stInvoiceFis.vk_no, stInvoiceFis.vk_no.Length);

                            stInvoiceFis.date = new byte[3];
                            // Builds a six-digit day, month, two-digit year string, packs it into
                            // 3 bytes and reverses their order.
                            string st = m_dateInvoiceDate.Value.Day.ToString().PadLeft(2, '0') +
                                        m_dateInvoiceDate.Value.Month.ToString().PadLeft(2, '0') +
                                        m_dateInvoiceDate.Value.Year.ToString().Substring(2, 2)
                                            .PadLeft(2, '0');
                            ConvertStringToHexArray(st, ref stInvoiceFis.date, 3);
                            Array.Reverse(stInvoiceFis.date);

                            if (m_chcIrsaliye.Checked)
                                stInvoiceFis.flag |= 1;
                            // After the void there may be no open handle; in that case a new
                            // transaction is started and registered before the invoice is set.
                            if (GetTransactionHandle(CurrentInterface) == 0)
                            {
                                ulong interTrxHandle = 0;

                                result = GMPSmartDLL.FP3_Start(
                                    CurrentInterface, ref interTrxHandle, isBackground,
                                    GetUniqueIdByInterface(CurrentInterface),
                                    24, null, 0, null, 0,
                                    TIMEOUT);

                                // The handle is registered before the result is checked, so it is
                                // tracked even when the start fails.
                                AddTrxHandles(CurrentInterface, interTrxHandle, isBackground);

                                if (result != 0)
                                {
                                    HandleErrorCode(result);
                                    return;
                                }
                                // A failure here is reported but does not stop the invoice from
                                // being sent.
                                result = GMPSmartDLL.FP3_OptionFlags(
                                    CurrentInterface, GetTransactionHandle(CurrentInterface),
                                    ref Trx_OptionFlags, 0x07, 0, TIMEOUT);
                                if (result != 0)
                                {
                                    HandleErrorCode(result);
                                }
                            }

                            result = Json_GMPSmartDLL.FP3_SetInvoice(
                                CurrentInterface, GetTransactionHandle(CurrentInterface), ref stInvoiceFis,
                                ref stTicket, TIMEOUT);
                            if (result != 0)
                            {
                                HandleErrorCode(result);
                                return;
                            }

                            result = GMPSmartDLL.FP3_TicketHeader(
                                CurrentInterface, GetTransactionHandle(CurrentInterface),
                                TTicketType.TInvoice,
                                TIMEOUT);
                            // 0x081E is accepted alongside success, so the item replay still runs
                            // in that case.
                            if (result != 0 && result != 0x081E)
                            {
                                HandleErrorCode(result);
                                return;
                            }

                            // Replays every item recorded for the voided receipt on the invoice,
                            // in the same order; the first failure reports the error and stops.
                            for (int i = 0; i < stItemList.Count; i++)
                            {
                                ST_ITEM itemFis = stItemList[i];
                                result = Json_GMPSmartDLL.FP3_ItemSale(
                                    CurrentInterface, GetTransactionHandle(CurrentInterface),
                                    ref itemFis, ref stTicketFis,
                                    TIMEOUT);
                                if (result != 0)
                                {
                                    HandleErrorCode(result);
                                    return;
                                }
                            }

                            // After a full replay the list is emptied and result is 0, so the code
                            // after the loop displays the ticket again.
                            stItemList.Clear();
                            HandleErrorCode(result);

                            DisplayTransaction(stTicket, false);
                        }
                    }
                    if (result != 0)
                        stItemList.Remove(stItem);

                    // Only 0x081D continues the loop; every other result, success included, breaks
                    // out.
                    if (result != 0x081D)
                    {
                        break;
                    }
                    //cihaz mesgulse transactionu kapatip acilmasi saglaniyor.
                    ClearTransactionUniqueId(CurrentInterface);
                    // The handle is removed from tracking only when the device confirms the close.
                    ulong trxHandle = GetTransactionHandle(CurrentInterface);
                    uint closeResult = GMPSmartDLL.FP3_Close(CurrentInterface, trxHandle, TIMEOUT);
                    if (closeResult == 0)
                        DeleteTrxHandles(CurrentInterface, trxHandle);
                }

                // Errors return here, before the input boxes and currency below are reset.
                if (result != 0)
                {
                    HandleErrorCode(result);
                    return;
                }

                DisplayTransaction(stTicket, false);

                HandleErrorCode(result);
            }

            // Reached after a batch queue or a successful direct sale; clears the inputs and
            // reselects the first currency.
            textBox1.Text = "";
            m_txtInputData.Text = "";
            m_comboBoxCurrency.SelectedIndex = 0;
        }

        /// <summary>
        /// Applies a discount to the whole receipt by setting up the discount tab and calling
        /// ItemProc. With isoran the value is passed unchanged under type 3; otherwise it is an
        /// amount converted to hundredths under type 1, so 2.5 becomes "250". printReceipt calls it
        /// with the default, so the amount form is used there.
        /// </summary>
        private void IndirimUygulamaTumFis(double tutar, bool isoran = false)
        {
            if (isoran == true)
            {
                clearGroupBox();
                tabControl1.SelectedTab = tabPage5;
                groupBox12.Visible = true;
                m_type = 3;
                m_txtInputData.Text = tutar.ToString();
                ItemProc(0xFFFF);
            }
            else
            {
                clearGroupBox();
                tabControl1.SelectedTab = tabPage5;
                groupBox12.Visible = true;
                m_type = 1;
                m_txtInputData.Text = (tutar * 100).ToString();
                ItemProc(0xFFFF);
            }
        }

        /// <summary>
        /// Adds a single item of the tax-base-less type for inTotal, converted to hundredths. Its
        /// subtype is parsed from the option label and must be a byte value, or Convert throws.
        /// Like DepartmentSale, it either appends the serialized item to the command batch or
        /// starts a sale ticket and sends it directly.
        /// </summary>
        private void DoWithoutTaxBase(double inTotal, string tckimlikno)
        {
            // This starting value is overwritten in single mode, either by StartTicket or by the
            // sale call.
            uint result = 0xF00B;
            ST_TICKET stTicket = new ST_TICKET();

            uint itemAmount = Convert.ToUInt32(inTotal * 100);
            byte unitType = 0;
            // Count 1 with precision 0 means one whole unit.
            uint itemCount = 1;
            byte countPrecition = 0;
            int noktaIndex = m_txtInputData.Text.IndexOf('.');

            ST_ITEM stItem = new ST_ITEM();
            stItem.type = (byte)ETypeOfItem.ITEMTYPE_MATRAHSIZ;
            stItem.subType = 0;
            stItem.deptIndex = 0;
            stItem.amount = itemAmount;
            stItem.currency = (ushort)ECurrency.CURRENCY_TL;
            stItem.count = itemCount;
            stItem.unitType = unitType;
            stItem.pluPriceIndex = 0;
            stItem.countPrecition = countPrecition;
            stItem.subType = Convert.ToByte(m_lblMatrahsizOptionSum.Text);
            switch ((ETypeOfMatrahsiz)stItem.subType)
            {
                case ETypeOfMatrahsiz.MATRAHSIZ_TYPE_ILAC:
                case ETypeOfMatrahsiz.MATRAHSIZ_TYPE_MUAYANE:
                case ETypeOfMatrahsiz.MATRAHSIZ_TYPE_MUAYANE_RECETE:
                    break;
                case ETypeOfMatrahsiz.MATRAHSIZ_TYPE_INVOICE_COLLECTION:
                    break;
            }

            if (m_rbBatchMode.Checked)
            {
                byte[] dataBufferBatch = new byte[1024];
                int bufLenBatch = 0;
                bufLenBatch = Json_GMPSmartDLL.prepare_ItemSale(dataBufferBatch, dataBufferBatch.Length, ref stItem);
                AddIntoCommandBatch("prepare_ItemSale", 0xFF8A89, dataBufferBatch,
                    bufLenBatch);
            }
            else
            {
                // The sale is attempted only when the ticket starts; HandleErrorCode runs either
                // way, and the ticket is shown only on success.
                result = StartTicket(TTicketType.TProcessSale);
                if (result == 0)
                    result = Json_GMPSmartDLL.FP3_ItemSale(
                        CurrentInterface, GetTransactionHandle(CurrentInterface), ref stItem, ref stTicket,
                        TIMEOUT);
                HandleErrorCode(result);
                if (result == 0)
                    DisplayTransaction(stTicket, false);
            }
        }

        /// <summary>
        /// Processes one XML receipt file end to end and leaves a sibling file as the result.
        /// Success renames the file to .done with its contents replaced by the Z number, receipt
        /// number and unique id. Failure renames it to .fail holding the error text. Stale .done
        /// and .fail files are removed first, and each rename deletes any existing target, because
        /// File.Move throws when the target exists.
        /// </summary>
        private void printReceipt(string receiptFile)
        {
            // Error state is reset per file so that an earlier receipt cannot mark this one as
            // failed.
            isCancelled = false;
            generalErrorMessage = "";
            lblLog1.Items.Clear();

            if (File.Exists(Path.ChangeExtension(receiptFile, ".fail")))
                File.Delete(Path.ChangeExtension(receiptFile, ".fail"));

            if (File.Exists(Path.ChangeExtension(receiptFile, ".done")))
                File.Delete(Path.ChangeExtension(receiptFile, ".done"));

            uint result;

            SalesCollection salesCollection = null;
            XmlSerializer serializer = new XmlSerializer(typeof(SalesCollection));

            // Unreadable or malformed XML is logged and the source file is renamed to .fail
            // without touching the device.
            try
            {
                string xmlText = System.IO.File.ReadAllText(receiptFile, System.Text.Encoding.UTF8);
                System.IO.StringReader stringReader = new System.IO.StringReader(xmlText);
                System.Xml.XmlReader xmlReader = new System.Xml.XmlTextReader(stringReader);
                salesCollection = (SalesCollection)serializer.Deserialize(xmlReader);
            }
            catch (Exception ex)
            {
                AddToLog(ex.Message);
                AddToLog("Yazdırma Başarısız!", Color.Red);

                if (File.Exists(Path.ChangeExtension(receiptFile, ".fail")))
                    File.Delete(Path.ChangeExtension(receiptFile, ".fail"));

                if (File.Exists(receiptFile))
                    File.Move(receiptFile, Path.ChangeExtension(receiptFile, ".fail"));

                return;
            }

            try
            {
                // With no device the exception goes to the outer catch, which writes the message
                // into the file and renames it to .fail.
                if (!isDeviceConnected())
                {
                    AddToLog("OKC Cihazı bağlı değil");
                    throw new ArgumentException("OKC Cihazı Bağlı Değil.");
                }

                // Forces batch mode so that DepartmentSale, DoWithoutTaxBase and the clicked
                // buttons queue commands instead of sending them one by one.
                m_rbBatchMode.Checked = true;
                m_rbSingleMode.Checked = false;
                TTicketType ticketType = TTicketType.TProcessSale;
                // Any SalesType other than "iade" sells as a normal sale; "fatura" takes the
                // invoice branch below instead.
                if (salesCollection.SalesType == "satis")
                    ticketType = TTicketType.TProcessSale;
                if (salesCollection.SalesType == "iade")
                    ticketType = TTicketType.TRefund;

                if (salesCollection.SalesType == "fatura")
                {
                    this.isMultiPrinting = false;
                    m_openHandleMenuItem.PerformClick();
                    m_btn_049.PerformClick();//Mali Faturali Odeme

                    // Ids are cut to the same lengths the invoice buffers use: 12 for the national
                    // and tax ids and 25 for the invoice number.
                    if (!string.IsNullOrEmpty(salesCollection.NationalId))
                        if (salesCollection.NationalId.Length > 12)
                            salesCollection.NationalId = salesCollection.NationalId.Substring(0, 12);

                    // Unlike NationalId, TaxId and InvoiceId are not checked for null before their
                    // lengths are read.
                    if (salesCollection.TaxId.Length > 12)
                        salesCollection.TaxId = salesCollection.TaxId.Substring(0, 12);

                    if (salesCollection.InvoiceId.Length > 25)
                        salesCollection.InvoiceId = salesCollection.InvoiceId.Substring(0, 25);

                    m_cmbInvoiceType.SelectedIndex = salesCollection.InvoiceType;
                    m_txtTCK_No.Text = salesCollection.NationalId;
                    m_txtVKN.Text = salesCollection.TaxId;
                    m_txtInvoiceNo.Text = salesCollection.InvoiceId;
                    // InvoiceDate must be parseable by Convert.ToDateTime, or the outer catch
                    // fails the file.
                    m_dateInvoiceDate.Value = Convert.ToDateTime(salesCollection.InvoiceDate);
                    // Amounts go to the text boxes in hundredths, the form the invoice and payment
                    // buttons read.
                    m_txtInvoiceAmount.Text = Convert.ToString(salesCollection.Total * 100);

                    m_btnSendInvoice.PerformClick();
                    m_OptionFlagsMenuItem.PerformClick();


                    // Payments run in a fixed order: cash, then card, then open account, each only
                    // when its total is above zero.
                    if (salesCollection.CashTotal > 0)
                    {
                        m_txtInputData.Text = Convert.ToString(salesCollection.CashTotal * 100);
                        m_btnPaymentCash.PerformClick();
                    }

                    if (salesCollection.CreditCardTotal > 0)
                    {
                        DoCreditPayment(salesCollection.CreditCardTotal, salesCollection.InstallmentCount);
                    }

                    if (salesCollection.OpenAccount > 0)
                    {
                        m_btnOtherPayment_034.PerformClick();
                        radioButton36.Checked = true;
                        m_txtInputData.Text = Convert.ToString(salesCollection.OpenAccount * 100);
                        m_btnCompleteOtherPayment.PerformClick();
                    }

                    // Printing, closing the handle and sending the batch over the cable come last,
                    // so every queued command goes out together.
                    m_printBeforeMfMenuItem.PerformClick();
                    m_printMfMenuItem.PerformClick();

                    m_closeHandleMenuItem.PerformClick();

                    tabControl1.SelectedTab = tabPage6;
                    m_btnSendOnCable.PerformClick();

                    m_listBatchCommand.Items.Clear();
                }
                else // DO SALE
                {
                    this.isMultiPrinting = false;
                    tabControl1.SelectedTab = tabPage6;
                    // The batch list is emptied before the handle is opened, so leftovers from a
                    // previous file are not sent.
                    m_listBatchCommand.Items.Clear();

                    m_openHandleMenuItem.PerformClick();
                    ticketHeader_001.PerformClick();
                    m_OptionFlagsMenuItem.PerformClick();

                    ushort counter = 0;
                    int counterAllLine = 0;

                    // Lines are queued in file order; counter counts lines in the current packet
                    // and counterAllLine counts all lines of the receipt.
                    foreach (Satir SalesItem in salesCollection.Satirlar)
                    {
                        // Names are cut to 20 characters before the sale.
                        if (SalesItem.Name.Length > 20)
                            SalesItem.Name = SalesItem.Name.Substring(0, 20);

                        DepartmentsTaxRates taxCollection =
                            departments.Where(d => d.index == SalesItem.DepartmentNo - 1).FirstOrDefault();

                        // The first receipt type sells at BrutPrice, and only that type applies
                        // the per-line amount discounts below; other types sell at Price.
                        if (cmbFisTip.SelectedIndex == 1)
                            DepartmentSale(
                                ticketType, taxCollection.index + 1,
                                 SalesItem.Barcode, checkString(SalesItem.Name), (SalesItem.Quantity), (SalesItem.BrutPrice));
                        else
                            DepartmentSale(
                               ticketType, taxCollection.index + 1,
                                SalesItem.Barcode, checkString(SalesItem.Name), (SalesItem.Quantity), (SalesItem.Price));

                        counter = (ushort)(counter + 1);
                        counterAllLine = counterAllLine + 1;

                        // Tutar Indirimi var 
                        double TutarIndirim = SalesItem.AmountDecrease;

                        // The discount targets the line by its position in the current packet,
                        // since counter resets whenever a packet is sent.
                        if (cmbFisTip.SelectedIndex == 1)
                            if (TutarIndirim > 0)
                            {
                                if (cmbFisTip.SelectedIndex == 1) //only do kontrol
                                {
                                    m_btn_053.PerformClick();
                                    m_txtInputData.Text = ((TutarIndirim) * 100).ToString();

                                    m_txtItemOrderNo.Text = counter.ToString();
                                    m_btnJustOneItem.PerformClick();
                                }
                            }

                        if (counter == PaketSatirSayisi)
                        {
                            counter = 0;
                            tabControl1.SelectedTab = tabPage6;
                            this.isMultiPrinting = true;
                            m_btnSendOnCable.PerformClick(); //tum satirlar gonderiliyor.
                            m_listBatchCommand.Items.Clear();
                        }
                    }

                    // The last partial packet is sent here only when the receipt had more lines
                    // than one packet; with a packet size of 3 and 2 lines, they stay queued for
                    // the final send.
                    if (counterAllLine > PaketSatirSayisi)
                        if (counter > 0)
                        {
                            tabControl1.SelectedTab = tabPage6;
                            m_btnSendOnCable.PerformClick(); //tum satirlar gonderiliyor.
                            m_listBatchCommand.Items.Clear();
                        }

                    //Toplam Indirim
                    m_btn_032.PerformClick();

                    double TutarIndirimTum = salesCollection.AmountDecreaseAll;
                    // The whole-receipt discount also applies only for the first receipt type and
                    // a positive amount.
                    if (cmbFisTip.SelectedIndex == 1)
                        if (TutarIndirimTum > 0)
                        {
                            if (cmbFisTip.SelectedIndex == 1)
                            {
                                IndirimUygulamaTumFis(TutarIndirimTum);
                            }
                        }

                    //Matrahsiz İşlem
                    if (!string.IsNullOrEmpty(salesCollection.NationalId))
                        if (salesCollection.WithoutTaxBase > 0 & salesCollection.NationalId != "")
                        {
                            // Runs only when a national id is present and the tax-base-less total
                            // is positive; the id itself is not used by the call.
                            DoWithoutTaxBase(salesCollection.WithoutTaxBase, salesCollection.NationalId);
                        }

                    //Odeme
                    if (salesCollection.CashTotal > 0)
                    {
                        m_txtInputData.Text = Convert.ToString(salesCollection.CashTotal * 100);
                        m_btnPaymentCash.PerformClick();
                    }

                    if (salesCollection.CreditCardTotal > 0)
                    {
                        DoCreditPayment(salesCollection.CreditCardTotal, salesCollection.InstallmentCount);
                    }

                    if (salesCollection.OpenAccount > 0)
                    {
                        m_btnOtherPayment_034.PerformClick();
                        radioButton36.Checked = true;
                        m_txtInputData.Text = Convert.ToString(salesCollection.OpenAccount * 100);
                        m_btnCompleteOtherPayment.PerformClick();
                    }

                    m_printBeforeMfMenuItem.PerformClick();
                    m_printMfMenuItem.PerformClick();

                    m_closeHandleMenuItem.PerformClick();

                    tabControl1.SelectedTab = tabPage6;
                    m_btnSendOnCable.PerformClick();

                    m_listBatchCommand.Items.Clear();
                }

                // Success requires no general error, no cancellation and an error code other than
                // 0x0826 and 0x0825.
                if (generalErrorMessage == "" && !isCancelled && HataKodu != 0x0826 && HataKodu != 0x0825)
                {
                    // The receipt file is overwritten with the result values before it is renamed,
                    // so the .done file holds only these values.
                    File.WriteAllText(receiptFile,
                        "ZNo=" + zNo + System.Environment.NewLine +
                        "FNo=" + fNo + System.Environment.NewLine +
                        "UniqueId=" + uniqeId);

                    if (File.Exists(Path.ChangeExtension(receiptFile, ".done")))
                        File.Delete(Path.ChangeExtension(receiptFile, ".done"));

                    File.Move(receiptFile, Path.ChangeExtension(receiptFile, ".done"));
                    AddToLog("Yazdırıldı...", Color.Green);

                    m_btnStatus05.PerformClick();
                    // Resets the active transaction handle after both outcomes.
                    ACTIVE_TRX_HANDLE = 0;
                }
                else
                {
                    HandleErrorCode(HataKodu);
                    // The general error text is preferred; otherwise the text HandleErrorCode left
                    // in the error label is used.
                    string outError = generalErrorMessage == "" ? m_lblErrorCode.Text : generalErrorMessage;

                    // When a card payment was part of the receipt, a void-all command is sent so
                    // the receipt is cancelled on the device.
                    if (salesCollection.CreditCardTotal > 0)
                    {
                        AddToLog("İptal Ediliyor...", Color.Red);
                        m_btnStatus04.PerformClick();
                        OnBnClickedButtonVoidAll();

                        m_btnSendOnCable.PerformClick();

                        tabControl1.SelectedTab = tabPage6;
                        m_listBatchCommand.Items.Clear();
                    }

                    if (File.Exists(Path.ChangeExtension(receiptFile, ".fail")))
                        File.Delete(Path.ChangeExtension(receiptFile, ".fail"));

                    // The file is renamed first and then overwritten, so the .fail file holds only
                    // the error text.
                    File.Move(receiptFile, Path.ChangeExtension(receiptFile, ".fail"));

                    File.WriteAllText(Path.ChangeExtension(receiptFile, ".fail"), outError);
                    AddToLog("Fiş İptal Edildi. " + System.Environment.NewLine + outError, Color.Red);
                    m_btnStatus01.PerformClick();
                    ACTIVE_TRX_HANDLE = 0;
                }
            }
            catch (Exception ex)
            {
                // Any exception during processing is written into the source file, which is then
                // renamed to .fail.
                File.WriteAllText(receiptFile, ex.Message);
                if (File.Exists(Path.ChangeExtension(receiptFile, ".fail")))
                    File.Delete(Path.ChangeExtension(receiptFile, ".fail"));

                File.Move(receiptFile, Path.ChangeExtension(receiptFile, ".fail"));
            }
        }

        /// <summary>
        /// Connects to the device and prepares the form: echo, pairing, department and currency
        /// loading, then a transaction start used to detect an unfinished transaction. The progress
        /// bar advances by 10 per step. The first failing step reports its error and returns false.
        /// Returns true only when the final result is 0, which then sets the bar to 100.
        /// </summary>
        private bool PairDevice()
        {
            progressBar1.Show();
            progressBar1.Value = 0;
            progressBar1.Value += 10;
            ST_ECHO stEcho = new ST_ECHO();
            ST_GMP_PAIR stPairing = new ST_GMP_PAIR();
            ulong inTrxHandle = 0;

            m_lblErrorCode.Text = "";
            uint result = Json_GMPSmartDLL.FP3_Echo(CurrentInterface, ref stEcho, TIMEOUT);
            progressBar1.Value += 10;
            if (result != 0)
            {
                HandleErrorCode(result);
                return false;
            }

            progressBar1.Value += 10;

            stPairing.szExternalDeviceBrand = "SYBENO";
            stPairing.szExternalDeviceModel = "IWE280";
            stPairing.szExternalDeviceSerialNumber = "12344567";
            stPairing.szEcrSerialNumber = "JHWE20000079";
            stPairing.szProcOrderNumber = "000001";

            // Takes characters 0-1, 3-4 and 6-7, dropping the separators: "12.34.56" becomes
            // "123456". Both labels need at least 8 characters, or Substring throws.
            stPairing.szProcDate = m_lblProcDate.Text.Substring(0, 2) + m_lblProcDate.Text.Substring(3, 2) +
                                   m_lblProcDate.Text.Substring(6, 2);
            stPairing.szProcTime = m_lblProcTime.Text.Substring(0, 2) + m_lblProcTime.Text.Substring(3, 2) +
                                   m_lblProcTime.Text.Substring(6, 2);

            // The pairing response is stored in the pairingResp field and is used right after to
            // display the device status.
            result = Json_GMPSmartDLL.FP3_StartPairingInit(CurrentInterface, ref stPairing, ref pairingResp, TIMEOUT);
            progressBar1.Value += 10;
            if (result != 0)
            {
                HandleErrorCode(result);
                return false;
            }

            ParserClass.DisplayEcrStatus(pairingResp, stEcho);
            progressBar1.Value += 10;
            result = GetDepartments();
            if (result != 0)
            {
                HandleErrorCode(result);
                return false;
            }

            progressBar1.Value += 10;
            result = GetCurrency();
            if (result != 0)
            {
                HandleErrorCode(result);
                return false;
            }

            progressBar1.Value += 10;
            byte[] uniqueId ={0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF};
            // The start is registered before its result is examined, so any handle it returns is
            // tracked for the close below.
            result = GMPSmartDLL.FP3_Start(CurrentInterface, ref inTrxHandle, isBackground, uniqueId, uniqueId.Length,
                null, 0, null, 0,
                TIMEOUT);

            AddTrxHandles(CurrentInterface, inTrxHandle, isBackground);
            progressBar1.Value += 10;
            int readItem = 0;
            // With an unfinished transaction, OK reloads it and keeps it open, and Cancel voids
            // it; closing the dialog any other way falls through to the close below.
            if (result == 0x0820) /* Unfinished Transaction Exists */
            {
                switch (MessageBox.Show(
                    Localization.IncompleteTransactionDesc,
                    Localization.IncompleteTransactionDesc,
                    MessageBoxButtons.OKCancel))
                {
                    case DialogResult.OK:
                        result = ReloadTransaction();
                        readItem = 1;
                        break;
                   case DialogResult.Cancel:
                        OnBnClickedButtonVoidAll();
                        break;
                }
            }

            // Unless a transaction was reloaded, any open handle is closed so pairing ends with no
            // active transaction; with no handle, result becomes 0.
            if (readItem != 1)
            {
                ulong trxHandle = GetTransactionHandle(CurrentInterface);
                result = 0;
                if (trxHandle != 0)
                {
                    result = GMPSmartDLL.FP3_Close(CurrentInterface, trxHandle, TIMEOUT);
                    if (result == 0)
                        DeleteTrxHandles(CurrentInterface, trxHandle);
                    ClearTransactionUniqueId(CurrentInterface);
                }
                readItem = 0;
            }

            progressBar1.Value += 10;
            // The final result is whatever the reload or the close returned, and it decides the
            // return value.
            HandleErrorCode(result);
            m_txtPluBarcode.Focus();
            if (result == 0)
            {
                progressBar1.Value = 100;
                return true;
            }

            return false;
        }
    }
}
