/*
 * Runs the function chosen by the checked radio button in groupBox8: VAS payment refund, bank
 * refund, bank void, drawer opening, banking batch, parameter loading, or one of the report
 * functions. Most branches collect input through modal dialogs and store it in an
 * ST_PAYMENT_REQUEST or an ST_FUNCTION_PARAMETERS, then make one device call through
 * Json_GMPSmartDLL or GMPSmartDLL. Most dialogs return early when not closed with OK, so nothing
 * is sent. A failed application query is handled by HandleErrorCode inside its branch, which then
 * returns. In every other case the code falls through to the single HandleErrorCode call at the
 * end of the handler. checkBox1 enables the date pickers that the report branch reads, and
 * TransactionInfo appends text to m_listTransaction.
 */
using System.Text;
using System.Windows.Forms;
using System;


namespace GmpSampleSim
{
    public partial class GMPForm : Form
    {
        public void m_btnFunctionMessage_Click(object sender, EventArgs e)
        {
            // Stays 0 for every case that makes no device call (the unused flags, or a flag with
            // no case), and that 0 is what reaches the final HandleErrorCode.
            uint result = 0;

            ST_FUNCTION_PARAMETERS function_parameters = new ST_FUNCTION_PARAMETERS();

            // payment variables
            ST_PAYMENT_REQUEST stPaymentRequest = new ST_PAYMENT_REQUEST();
            // In the bank cases BankCount is passed as 0. BankCountRes receives the number of
            // entries returned, and the code treats 0 as "none found".
            Byte BankCount = 0;
            Byte BankCountRes = 0;
            // Has 24 slots, the same number passed as the final argument of
            // FP3_GetPaymentApplicationInfo in the bank cases. Only the VAS case fills the slots
            // with new instances before its query.
            ST_PAYMENT_APPLICATION_INFO[] PaymentBank = new ST_PAYMENT_APPLICATION_INFO[24];
            uint PaymentAmount = 0;

            // loyalty services
            ST_LOYALTY_SERVICE_INFO[] stLoyaltyServiceInfo = new ST_LOYALTY_SERVICE_INFO[32];
            

            // Reused by every dialog in the handler; each ShowDialog overwrites it before it is
            // checked.
            DialogResult dialogResult = new DialogResult();

            GetInputForm form;
            PaymentAppForm paymentAppForm;
            PaymentRefundForm paymentRefundForm;
            BankRefundParameters bankRefundParameters = new BankRefundParameters();
            BankAppParams bankParams = new BankAppParams();

            // The in-out count for the VAS application query only, set to the size of PaymentBank.
            // PaymentAppCountRes receives how many entries came back.
            Byte PaymentAppCount = 24;
            Byte PaymentAppCountRes = 0;
            // Only the VAS refund uses this value; the bank refund and bank void set CURRENCY_TL
            // directly. With combo text such as "123 XYZ", the first three characters give 123.
            // Text shorter than three characters, or three characters that are not digits, makes
            // Substring or ToUInt16 throw.
            UInt16 currencyCode = (UInt16)ECurrency.CURRENCY_TL;

            if(m_comboBoxCurrency.Text != "")
                currencyCode = Convert.ToUInt16(m_comboBoxCurrency.Text.Substring(0, 3));

            // Every loyalty slot is created before the array is handed by ref to
            // FP3_GetVasLoyaltyServiceInfo.
            for (int i = 0; i < stLoyaltyServiceInfo.Length; i++) 
            {
                stLoyaltyServiceInfo[i] = new ST_LOYALTY_SERVICE_INFO();
            }

            // Stays 0 if no radio button is checked. It is cast to FunctionFlags below, and a
            // value with no case leaves result at 0.
            int function_flag = 0;
           
            // Every control in groupBox8 must be a RadioButton, because the cast throws
            // InvalidCastException otherwise. If more than one is checked, the last one in the
            // collection wins.
            foreach (var item in groupBox8.Controls)
            {
                RadioButton radio = (RadioButton)item;
                if (radio.Checked)
                {
					// The function number is the last two characters of the control name. A button
					// named "radioButton12" gives "12", which gives 12. A name that does not end
					// in two digits makes ToInt32 throw FormatException.
					function_flag = Convert.ToInt32(radio.Name.Substring(radio.Name.Length - 2));
                }
            }
            // The same integer is kept in function_flag because the report branch passes it to
            // FP3_FunctionReports unchanged.
            FunctionFlags FunctionFlag = (FunctionFlags)function_flag;

            switch (FunctionFlag)
            {
                // VAS refund: amount, then application list, then type-specific dialogs, then
                // FP3_FunctionVasPaymentRefund.
                case FunctionFlags.GMP_EXT_DEVICE_FUNC_PAYMENT_VAS_IPTAL:
                    // An empty amount returns before any device call; non-numeric text makes
                    // ToUInt32 throw.
                    if (m_txtInputData.Text != "")
                    {
                        PaymentAmount = Convert.ToUInt32(m_txtInputData.Text);
                    }
                    else
                    {
                        MessageBox.Show("Tutar Girin...");
                        return;
                    }

					for (int i = 0; i < PaymentBank.Length; i++)
					{
						PaymentBank[i] = new ST_PAYMENT_APPLICATION_INFO();
					}

					// Passes 9 as the final argument. 9 is also one of the AppType values tested
					// below.
					result = Json_GMPSmartDLL.FP3_GetVasApplicationInfo(CurrentInterface, ref PaymentAppCount, ref PaymentAppCountRes, ref PaymentBank, 9);

                    // On error HandleErrorCode runs here and the method returns, so the final
                    // HandleErrorCode is not reached twice.
                    if (result != GMPSmartDLL.GMP_OK)
                    {
                        HandleErrorCode(result);
                        return;
                    }
                    else if (PaymentAppCountRes == 0)
                    {
                        // This path does not return: it breaks out of the switch, and the final
                        // HandleErrorCode receives the OK result of the query.
                        MessageBox.Show("ÖKC Üzerinde Ödeme Uygulanaması Bulunamadı", "HATA", MessageBoxButtons.OK);
                    }
                    else
                    {
                        // The dialog lists the first PaymentAppCountRes entries and exposes the
                        // chosen one through pstPaymentApplicationInfoSelected.
                        paymentAppForm = new PaymentAppForm(PaymentAppCountRes, PaymentBank);
                        dialogResult = paymentAppForm.ShowDialog();
                        if (dialogResult != DialogResult.OK)
                            return;

                        if (paymentAppForm.pstPaymentApplicationInfoSelected == null)
                        {
                            MessageBox.Show("Lütfen UYGULAMA Seçiniz");
                            return;
                        }

                        // An application whose u16BKMId is 0 is rejected, although the request
                        // below is filled from u16AppId.
                        if (paymentAppForm.pstPaymentApplicationInfoSelected.u16BKMId == 0)
                        {
                            MessageBox.Show("UYGULAMA ID = 0");
                            return;
                        }

                        // AppType decides which extra inputs are asked for. For 9, a loyalty
                        // service is chosen; for 8, only a provision ID is asked and typeOfPayment
                        // is fixed at 8; for 10, a provision ID and a payment type are asked. Any
                        // other AppType leaves the request at its defaults, and it is still sent
                        // below.
                        if (paymentAppForm.pstPaymentApplicationInfoSelected.AppType == 9)
                        {
                            // The count passed in is 5, although stLoyaltyServiceInfo has 32
                            // slots. BankCountRes receives how many services came back.
                            BankCount = 5;
                            BankCountRes = 0;

                            // Services are requested for the u16AppId of the chosen application.
                            result = Json_GMPSmartDLL.FP3_GetVasLoyaltyServiceInfo(CurrentInterface, ref BankCount, ref BankCountRes, ref stLoyaltyServiceInfo, paymentAppForm.pstPaymentApplicationInfoSelected.u16AppId);
                            if (result != GMPSmartDLL.GMP_OK)
                            {
                                HandleErrorCode(result);
                                return;
                            }
                            else if (BankCountRes == 0)
                            {
                                MessageBox.Show("ÖKC Üzerinde Servis Listesi Bulunamadı", "HATA", MessageBoxButtons.OK);
                                return;
                            }
                            else
                            {
                                // paymentAppForm now refers to the service dialog, so the later
                                // reads of pstLoyaltyServiceInfoSelected, including bankBkmId,
                                // come from the chosen service and not from the application.
                                paymentAppForm = new PaymentAppForm(BankCountRes, stLoyaltyServiceInfo);
                                dialogResult = paymentAppForm.ShowDialog();
                                if (dialogResult != DialogResult.OK)
                                    return;

                                if (paymentAppForm.pstLoyaltyServiceInfoSelected == null)
                                {
                                    MessageBox.Show("Lütfen Servis Seçiniz");
                                    return;
                                }

                                form = new GetInputForm("PROVISION ID", "", 2);
                                dialogResult = form.ShowDialog();
                                if (dialogResult != DialogResult.OK)
                                    return;

                                // This form is read only for m_paymentType, which becomes
                                // typeOfPayment.
                                PaymentAppForm paymentTypeForm = new PaymentAppForm(1); 
                                dialogResult = paymentTypeForm.ShowDialog();
                                if (dialogResult != DialogResult.OK)
                                    return;

                                // The request is filled only after all three dialogs closed with
                                // OK. A cancel at any of them returns with nothing sent.
                                stPaymentRequest.PaymentProvisionId = form.textBox1.Text;
                                stPaymentRequest.typeOfPayment = paymentTypeForm.m_paymentType;
                                stPaymentRequest.payAmountCurrencyCode = currencyCode;
                                stPaymentRequest.payAmount = PaymentAmount;
                                stPaymentRequest.bankBkmId = paymentAppForm.pstLoyaltyServiceInfoSelected.u16AppId;
                                stPaymentRequest.LoyaltyServiceId = paymentAppForm.pstLoyaltyServiceInfoSelected.ServiceId;
                            }
                        }
                        else if (paymentAppForm.pstPaymentApplicationInfoSelected.AppType == 8)
                        {
                            form = new GetInputForm("PROVISION ID", "", 2);
                            dialogResult = form.ShowDialog();
                            if (dialogResult != DialogResult.OK)
                                return;
                             
                            // For AppType 8 no payment-type dialog is shown; typeOfPayment is the
                            // literal 8.
                            stPaymentRequest.PaymentProvisionId = form.textBox1.Text;
                            stPaymentRequest.typeOfPayment = 8;

                            stPaymentRequest.payAmountCurrencyCode = currencyCode;
                            stPaymentRequest.payAmount = PaymentAmount;
                            stPaymentRequest.bankBkmId = paymentAppForm.pstPaymentApplicationInfoSelected.u16AppId;
                        }
                        else if (paymentAppForm.pstPaymentApplicationInfoSelected.AppType == 10)
                        {
                            form = new GetInputForm("PROVISION ID", "", 2);
                            dialogResult = form.ShowDialog();
                            if (dialogResult != DialogResult.OK)
                                return;

                            PaymentAppForm paymentTypeForm = new PaymentAppForm(1);
                            dialogResult = paymentTypeForm.ShowDialog();
                            if (dialogResult != DialogResult.OK)
                                return;

                            // Same fields as the AppType 9 path, except that no LoyaltyServiceId
                            // is set and bankBkmId comes from the application itself.
                            stPaymentRequest.PaymentProvisionId = form.textBox1.Text;
                            stPaymentRequest.typeOfPayment = paymentTypeForm.m_paymentType;

                            stPaymentRequest.payAmountCurrencyCode = currencyCode;
                            stPaymentRequest.payAmount = PaymentAmount;
                            stPaymentRequest.bankBkmId = paymentAppForm.pstPaymentApplicationInfoSelected.u16AppId;
                            
                        }

                        // Reached for every AppType that got this far, including values matched by
                        // no branch above.
                        result = Json_GMPSmartDLL.FP3_FunctionVasPaymentRefund(CurrentInterface, ref stPaymentRequest, 120000);
                    }
                    break;

                // Bank refund: amount, bank, flags, refund kind, then kind-specific inputs and
                // original-transaction inputs, then terminal ID, and finally
                // FP3_FunctionBankingRefund.
                case FunctionFlags.GMP_EXT_DEVICE_FUNC_BANKA_IADE:
                    if (m_txtInputData.Text != "")
                    {
                        PaymentAmount = Convert.ToUInt32(m_txtInputData.Text);
                    }
                    else
                    {
                        MessageBox.Show("Tutar Girin...");
                        return;
                    }

                    // PaymentBank is passed here without the per-slot initialisation done in the
                    // VAS case.
                    result = Json_GMPSmartDLL.FP3_GetPaymentApplicationInfo(CurrentInterface, ref BankCount, ref BankCountRes, ref PaymentBank, 24);

                    if (result != GMPSmartDLL.GMP_OK)
                    {
                        HandleErrorCode(result);
                        return;
                    }
                    else if (BankCountRes == 0)
                    {
                        MessageBox.Show("ÖKC Üzerinde Ödeme Uygulaması Bulunamadı", "HATA", MessageBoxButtons.OK);
                        return;
                    }

                    // The list shows BankCountRes entries from PaymentBank; the chosen entry
                    // supplies bankBkmId.
                    paymentAppForm = new PaymentAppForm(BankCountRes, PaymentBank);
                    dialogResult = paymentAppForm.ShowDialog();
                    if (dialogResult != DialogResult.OK)
                        return;

                    if (paymentAppForm.pstPaymentApplicationInfoSelected == null)
                    {
                        MessageBox.Show("Select BANK first...");
                        return;
                    }

                    if (paymentAppForm.pstPaymentApplicationInfoSelected.u16BKMId.Equals(null))
                        stPaymentRequest.bankBkmId = 0;
                    else
                    {
                        stPaymentRequest.bankBkmId = paymentAppForm.pstPaymentApplicationInfoSelected.u16BKMId;
                    }

                    // The refund type is fixed at 17. The currency is always CURRENCY_TL here,
                    // whatever the currency combo shows.
                    stPaymentRequest.typeOfPayment = 17;
                    stPaymentRequest.payAmount = PaymentAmount;
                    stPaymentRequest.payAmountCurrencyCode = (UInt16)ECurrency.CURRENCY_TL;

                
                    // A cancelled BankAppParams dialog aborts the refund.
                    bankParams = new BankAppParams(true);
                    dialogResult = bankParams.ShowDialog();
                    if (dialogResult != DialogResult.OK)
                        return;
                    
                    // The OR sets only bit 0x10000000 of transactionFlag and leaves any other bits
                    // as they are.
                    if (bankParams.missingInput)
                        stPaymentRequest.transactionFlag |= 0x10000000;
                    

                    paymentRefundForm = new PaymentRefundForm();
                    dialogResult = paymentRefundForm.ShowDialog();
                    if (dialogResult != DialogResult.OK)
                        return;

                    // Reset to 0 so that an index outside 0–4 keeps subtype 0, which the
                    // original-transaction block below also handles.
                    stPaymentRequest.subtypeOfPayment = 0;
                    // PaymentRefundIndex is read from the class, not from the paymentRefundForm
                    // instance. The mapping is 0 to 6, 1 to 4, 2 to 5, 3 to 7 and 4 to 8.
                    switch (PaymentRefundForm.PaymentRefundIndex)
                    {
                        case 0:
                            stPaymentRequest.subtypeOfPayment = 6;
                            break; 
                        case 1:
                            stPaymentRequest.subtypeOfPayment = 4;
                            break;
                        case 2:
                            stPaymentRequest.subtypeOfPayment = 5;
                            break;
                        case 3:
                            stPaymentRequest.subtypeOfPayment = 7;
                            break;
                        case 4:
                            stPaymentRequest.subtypeOfPayment = 8;
                            break;
                    }

          
                    // Subtype 4 asks only for a loyalty amount, then goes straight to the terminal
                    // ID and skips the original-transaction block.
                    if (stPaymentRequest.subtypeOfPayment == 4)
                    {
                        form = new GetInputForm("LOYALTY AMOUNT TO REFUND", "0", 2);
                        dialogResult = form.ShowDialog();
                        if (dialogResult != DialogResult.OK)
                            return;
                        stPaymentRequest.payAmountBonus = Convert.ToUInt32(form.textBox1.Text);
                    }

                    // Subtype 5 asks for an installment count and a loyalty amount, and it also
                    // skips the original-transaction block.
                    if (stPaymentRequest.subtypeOfPayment == 5)
                    {
                        // Holds 1 until the dialog value replaces it. A cancel returns before the
                        // request is sent, so the 1 is never used alone.
                        stPaymentRequest.numberOfinstallments = 1;
                        form = new GetInputForm(Localization.InstalmentCount, "0-9", 2);
                        dialogResult = form.ShowDialog();
                        if (dialogResult != DialogResult.OK)
                            return;

                        // An empty entry is rejected before ToUInt16, which would throw on it.
                        if (form.textBox1.Text == null || form.textBox1.Text == "")
                        {
                            MessageBox.Show("Enter number of installment count...");
                            return;
                        }
                        stPaymentRequest.numberOfinstallments = Convert.ToUInt16(form.textBox1.Text);

                        form = new GetInputForm("LOYALTY AMOUNT TO REFUND", "0", 2);
                        dialogResult = form.ShowDialog();
                        if (dialogResult != DialogResult.OK)
                            return;
                        stPaymentRequest.payAmountBonus = Convert.ToUInt32(form.textBox1.Text);
                    }


                    // Subtypes 6, 0, 7 and 8 take their original-transaction fields from the flags
                    // chosen in BankRefundParameters. Each flag that is set adds one prompt, in
                    // the order below.
                    if (stPaymentRequest.subtypeOfPayment == 6
                       || stPaymentRequest.subtypeOfPayment == 0
                       || stPaymentRequest.subtypeOfPayment == 7
                       || stPaymentRequest.subtypeOfPayment == 8)
                    {
                        // The dialog is built for the bank chosen above, so which flags it offers
                        // can depend on bankBkmId.
                        bankRefundParameters = new BankRefundParameters(stPaymentRequest.bankBkmId);
                        dialogResult = bankRefundParameters.ShowDialog();
                        if (dialogResult != DialogResult.OK)
                            return;

                        // Prompts only when the amount is still 0, which happens when 0 was typed
                        // in m_txtInputData. TryParse leaves 0 if the text is not a number.
                        if (stPaymentRequest.payAmount == 0)
                        {
                            form = new GetInputForm("AMOUNT TO BE REFUNDED", "0", 2);
                            dialogResult = form.ShowDialog();
                            uint.TryParse(form.textBox1.Text, out stPaymentRequest.payAmount);
                            if (dialogResult != DialogResult.OK)
                                return;
                        }


                        // Asked only when no loyalty amount is set yet. Subtypes 4 and 5 are the
                        // only ones that set it earlier, and they never reach this block.
                        if (bankRefundParameters._LoyaltyPointToRefund)
                        {
                            if (stPaymentRequest.payAmountBonus == 0)
                            {
                                form = new GetInputForm("LOYALTY AMOUNT TO REFUND", "0", 2);
                                dialogResult = form.ShowDialog();
                                if (dialogResult != DialogResult.OK)
                                    return;
                                stPaymentRequest.payAmountBonus = Convert.ToUInt32(form.textBox1.Text);
                            }
                        }

                        // payAmountCurrencyCode was set at the start of this case, so this prompt
                        // appears only when that value is 0. The entry is parsed as a byte.
                        if (bankRefundParameters._CurrencyCodeOfAmountToRefund)
                        {
                            if (stPaymentRequest.payAmountCurrencyCode == 0)
                            {
                                form = new GetInputForm("CURRENCY CODE", "0", 2);
                                dialogResult = form.ShowDialog();
                                if (dialogResult != DialogResult.OK)
                                    return;
                                stPaymentRequest.payAmountCurrencyCode = Convert.ToByte(form.textBox1.Text);
                            }
                        }

                        // Original transaction Data
                        if (bankRefundParameters._RRN)
                        {
                            // Each original-transaction text field is stored as the bytes of the
                            // typed text in Encoding.Default, at whatever length was typed.
                            form = new GetInputForm("REFRRN (max 12)", "123456789012", 2);
                            dialogResult = form.ShowDialog();
                            stPaymentRequest.OrgTransData.rrn = Encoding.Default.GetBytes(form.textBox1.Text);
                            if (dialogResult != DialogResult.OK)
                                return;
                        }

                        if (bankRefundParameters._OriginalMerchantId)
                        {
                            form = new GetInputForm("MERCHANT ID (max 15)", "123456789012345", 2);
                            dialogResult = form.ShowDialog();
                            stPaymentRequest.OrgTransData.MerchantId = Encoding.Default.GetBytes(form.textBox1.Text);
                            if (dialogResult != DialogResult.OK)
                                return;
                        }

                        if (bankRefundParameters._AuthorizationNumber)
                        {
                            form = new GetInputForm("AUTHORIZATION NUMBER (max 6)", "ABC123", 2);
                            dialogResult = form.ShowDialog();
                            stPaymentRequest.OrgTransData.AuthorizationCode = Encoding.Default.GetBytes(form.textBox1.Text);
                            if (dialogResult != DialogResult.OK)
                                return;
                        }

                        if (bankRefundParameters._TransactionReferenceCode)
                        {
                            form = new GetInputForm("REF CODE OF TRANSACTION (max 10)", "1234567890", 2);
                            dialogResult = form.ShowDialog();
                            stPaymentRequest.OrgTransData.referenceCodeOfTransaction = Encoding.Default.GetBytes(form.textBox1.Text);
                            if (dialogResult != DialogResult.OK)
                                return;
                        }

                        if (bankRefundParameters._OriginalTransactionType)
                        {
                            // The digit typed here is what the installment prompt below tests: per
                            // this prompt, 2 means instalment.
                            form = new GetInputForm("TYPE 1:SALE 2:INSTALMENT 3:POINT SALE", "1", 2);
                            dialogResult = form.ShowDialog();
                            byte.TryParse(form.textBox1.Text, out stPaymentRequest.OrgTransData.TransactionType);

                            if (dialogResult != DialogResult.OK)
                                return;
                        }

                        if (bankRefundParameters._OriginalTransactionAmount)
                        {
                            form = new GetInputForm("ORG TRANSACTION AMOUNT", "0", 2);
                            dialogResult = form.ShowDialog();
                            uint.TryParse(form.textBox1.Text, out stPaymentRequest.OrgTransData.TransactionAmount);
                            if (dialogResult != DialogResult.OK)
                                return;
                        }

                        // Needs TransactionType to have been entered as 2 by the prompt above.
                        // Without _OriginalTransactionType, TransactionType keeps whatever value
                        // it has and this prompt may be skipped.
                        if (bankRefundParameters._OriginalInstallmentCount)
                        {
                            if (stPaymentRequest.OrgTransData.TransactionType == 2)
                            {
                                form = new GetInputForm("INSTALMENT NUMBER (1-9)", "0", 2);
                                dialogResult = form.ShowDialog();
                                ushort.TryParse(form.textBox1.Text, out stPaymentRequest.OrgTransData.NumberOfinstallments);
                                if (dialogResult != DialogResult.OK)
                                    return;

                                // Parses the same text again with ToUInt16, which throws on
                                // non-numeric text where the TryParse above would have left 0.
                                stPaymentRequest.OrgTransData.NumberOfinstallments = Convert.ToUInt16(form.textBox1.Text);
                            }
                        }

                        if (bankRefundParameters._OriginalLoyaltyAmount)
                        {
                            form = new GetInputForm("ORG LOYALTY AMOUNT", "0", 2);
                            dialogResult = form.ShowDialog();
                            if (dialogResult != DialogResult.OK)
                                return;
                            stPaymentRequest.OrgTransData.LoyaltyAmount = Convert.ToUInt32(form.textBox1.Text);
                        }

                        if (bankRefundParameters._OriginalTransactionDate)
                        {
                            // The default text "1510221350" shows the expected ten-digit
                            // YYMMDDHHMM layout.
                            form = new GetInputForm("ORGINAL DATE YYMMDDHHMM", "1510221350", 2);
                            dialogResult = form.ShowDialog();
                            if (dialogResult != DialogResult.OK)
                                return;
                            // A fresh 5-byte array is allocated because ConvertStringToHexArray
                            // takes the buffer by ref together with the length 5. Ten digits fill
                            // five bytes, two digits per byte.
                            stPaymentRequest.OrgTransData.TransactionDate = new byte[5];
                            ConvertStringToHexArray(form.textBox1.Text, ref stPaymentRequest.OrgTransData.TransactionDate, 5);
                        }
                    }

                    // Asked for every refund subtype, after all subtype-specific input.
                    form = new GetInputForm("TERMINAL ID (max 8)", "12345678", 2);
                    dialogResult = form.ShowDialog();
                    stPaymentRequest.terminalId = Encoding.Default.GetBytes(form.textBox1.Text);
                    if (dialogResult != DialogResult.OK)
                        return;
                    


                    // The raw data is a fixed text, and rawDataLen is its encoded byte count, not
                    // its character count.
                    stPaymentRequest.rawData = Encoding.Default.GetBytes("RawData from external application for the payment application");
                    stPaymentRequest.rawDataLen = (UInt16)stPaymentRequest.rawData.Length;

                    // The same call as the bank void; the two are told apart by typeOfPayment and
                    // by the fields each fills.
                    result = Json_GMPSmartDLL.FP3_FunctionBankingRefund(CurrentInterface, ref stPaymentRequest, 120000);
                    break;

                // Bank void: typeOfPayment 28 with subtype 0, the amount from m_txtInputData and
                // CURRENCY_TL, then the bank, terminal ID, batch number and STAN.
                case FunctionFlags.GMP_EXT_DEVICE_FUNC_BANKA_IPTAL:
                    if (m_txtInputData.Text != "")
                    {
                        PaymentAmount = Convert.ToUInt32(m_txtInputData.Text);
                    }
                    else
                    {
                        MessageBox.Show("Tutar Girin...");
                        return;
                    }
                    // These fields are set before the application query, so an early return here
                    // leaves them unused.
                    stPaymentRequest.typeOfPayment = 28;
                    stPaymentRequest.subtypeOfPayment = 0;
                    stPaymentRequest.payAmount = PaymentAmount;
                    stPaymentRequest.payAmountCurrencyCode = (UInt16)ECurrency.CURRENCY_TL;

                    result = Json_GMPSmartDLL.FP3_GetPaymentApplicationInfo(CurrentInterface, ref BankCount, ref BankCountRes, ref PaymentBank, 24);
                    if (result != GMPSmartDLL.GMP_OK)
                    {
                        HandleErrorCode(result);
                        return;
                    }
                    else if (BankCountRes == 0)
                    {
                        MessageBox.Show("ÖKC Üzerinde Ödeme Uygulanaması Bulunamadı", "HATA", MessageBoxButtons.OK);
                        return;
                    }

                    paymentAppForm = new PaymentAppForm(BankCountRes, PaymentBank);
                    dialogResult = paymentAppForm.ShowDialog();
                    if (dialogResult != DialogResult.OK)
                        return;

                    if (paymentAppForm.pstPaymentApplicationInfoSelected == null)
                    {
                        MessageBox.Show("Select BANK first...");
                        return;
                    }

                    if (paymentAppForm.pstPaymentApplicationInfoSelected.u16BKMId.Equals(null))
                        stPaymentRequest.bankBkmId = 0;
                    else
                        stPaymentRequest.bankBkmId = paymentAppForm.pstPaymentApplicationInfoSelected.u16BKMId;

                    form = new GetInputForm("TERMINAL ID (max 8)", "12345678", 2);
                    dialogResult = form.ShowDialog();
                    stPaymentRequest.terminalId = Encoding.Default.GetBytes(form.textBox1.Text);
                    if (dialogResult != DialogResult.OK)
                        return;

                    // Batch and STAN numbers must be numeric; ToUInt32 throws on empty or
                    // non-numeric text.
                    form = new GetInputForm("BATCH NO", "0", 2);
                    dialogResult = form.ShowDialog();
                    if (dialogResult != DialogResult.OK)
                        return;
                    stPaymentRequest.batchNo = Convert.ToUInt32(form.textBox1.Text);

                    form = new GetInputForm("STAN NO", "0", 2);
                    dialogResult = form.ShowDialog();
                    if (dialogResult != DialogResult.OK)
                        return;
                    stPaymentRequest.stanNo = Convert.ToUInt32(form.textBox1.Text);

                    // Same fixed raw data and byte-count length as the refund.
                    stPaymentRequest.rawData = Encoding.Default.GetBytes("RawData from external application for the payment application");
                    stPaymentRequest.rawDataLen = (UInt16)stPaymentRequest.rawData.Length;
                    result = Json_GMPSmartDLL.FP3_FunctionBankingRefund(CurrentInterface, ref stPaymentRequest, 120000);
                    break;

                case FunctionFlags.GMP_EXT_DEVICE_FUNC_BIT_CEKMECE_ACMA:
                    // Opening the drawer needs no input; only the result code is used.
                    result = GMPSmartDLL.FP3_FunctionOpenDrawer(CurrentInterface);
                    break;

                case FunctionFlags.GMP_EXT_DEVICE_FUNC_BIT_BANKA_GUN_SONU:
                    {
                        UInt16 u16BKMId = 0;
                        UInt16 numberOfDifferentBank = 0;
                        ST_MULTIPLE_BANK_RESPONSE[] stBankingBatchResult = new ST_MULTIPLE_BANK_RESPONSE[24];

                        // The BKM ID is typed in directly rather than picked from the application
                        // list; the default text is "0".
                        form = new GetInputForm("BKM ID", "0", 2);
                        dialogResult = form.ShowDialog();
                        if (dialogResult != DialogResult.OK)
                            return;
                        u16BKMId = Convert.ToUInt16(form.textBox1.Text);

                        // Only result is used afterwards; numberOfDifferentBank and the 24-slot
                        // response array are filled by the call but not read here.
                        result = Json_GMPSmartDLL.FP3_FunctionBankingBatch(CurrentInterface, u16BKMId, ref numberOfDifferentBank, ref stBankingBatchResult, 120000);
                    }
                    break;

                case FunctionFlags.GMP_EXT_DEVICE_FUNC_BIT_BANKA_PARAM_YUKLE:
                    // Both parameter-load functions take only the interface and the 120000
                    // argument.
                    result = GMPSmartDLL.FP3_FunctionBankingParameter(CurrentInterface, 120000);
                    break;

                case FunctionFlags.GMP_EXT_DEVICE_FUNC_BIT_PARAM_YUKLE:
                    result = GMPSmartDLL.FP3_FunctionEcrParameter(CurrentInterface, 120000);
                    break;

                case FunctionFlags.GMP_EXT_DEVICE_FUNC_BIT_Z_RAPOR:
                case FunctionFlags.GMP_EXT_DEVICE_FUNC_BIT_X_RAPOR:
                case FunctionFlags.GMP_EXT_DEVICE_FUNC_BIT_MALI_RAPOR:
                case FunctionFlags.GMP_EXT_DEVICE_FUNC_BIT_EKU_RAPOR:
                case FunctionFlags.GMP_EXT_DEVICE_FUNC_BIT_MALI_KUMULATIF:
                case FunctionFlags.GMP_EXT_DEVICE_FUNC_BIT_Z_RAPOR_GONDER:
                case FunctionFlags.GMP_EXT_DEVICE_FUNC_EKU_RAPOR_SON_FIS_KOPYA:
                case FunctionFlags.GMP_EXT_DEVICE_FUNC_EKU_RAPOR_SON_KOPYA:
                case FunctionFlags.GMP_EXT_DEVICE_FUNC_EKU_RAPOR_IKI_TARIH_ARASI:
                case FunctionFlags.GMP_EXT_DEVICE_FUNC_EKU_RAPOR_FISTEN_FISE:
                case FunctionFlags.GMP_EXT_DEVICE_FUNC_EKU_RAPOR_DETAIL:
                    // All eleven report flags share this block. Each empty number box leaves its
                    // field at the default of the new ST_FUNCTION_PARAMETERS.
                    if (m_ZNo_Start.Text != "")
                        function_parameters.ZNo_Start = Convert.ToUInt32(m_ZNo_Start.Text);
                    if (m_ZNo_Finish.Text != "")
                        function_parameters.ZNo_Finish = Convert.ToUInt32(m_ZNo_Finish.Text);
                    if (m_FNo_Start.Text != "")
                        function_parameters.FNo_Start = Convert.ToUInt32(m_FNo_Start.Text);
                    if (m_FNo_Finish.Text != "")
                        function_parameters.FNo_Finish = Convert.ToUInt32(m_FNo_Finish.Text);
                    if (m_EkuNo.Text != "")
                        function_parameters.EKUNo = Convert.ToUInt32(m_EkuNo.Text);
                    // The supervisor field is a 13-byte buffer, zero-filled beyond the copied
                    // password. A password longer than 13 characters makes Array.Copy throw,
                    // because the copy length is the password's character count.
                    function_parameters.supervisor = new byte[13];
                    PassForm passForm = new PassForm();
                    // The dialog result is not checked; only whether m_PASS is empty matters
                    // below.
                    passForm.ShowDialog();
                    if(passForm.m_PASS !="")
                        Array.Copy(Encoding.Default.GetBytes(passForm.m_PASS), function_parameters.supervisor, passForm.m_PASS.Length);
                    // Dates and times are sent only while checkBox1 is ticked; otherwise they keep
                    // their defaults.
                    if (checkBox1.Checked)
                    {
                        function_parameters.date_Start.day = (Byte)m_Date_Start.Value.Day;
                        function_parameters.date_Start.month = (Byte)m_Date_Start.Value.Month;
                        // The year is cut to two digits through its text: 2015 gives "15", which
                        // gives 15.
                        function_parameters.date_Start.year = Convert.ToByte(m_Date_Start.Value.Year.ToString().Substring(2, 2));
                        function_parameters.time_Start.hour = (Byte)m_Date_Start.Value.Hour;
                        function_parameters.time_Start.minute = (Byte)m_Date_Start.Value.Minute;
                        function_parameters.time_Start.second = (Byte)m_Date_Start.Value.Second;

                        function_parameters.date_Finish.day = (Byte)m_Date_Finish.Value.Day;
                        function_parameters.date_Finish.month = (Byte)m_Date_Finish.Value.Month;
                        function_parameters.date_Finish.year = Convert.ToByte(m_Date_Finish.Value.Year.ToString().Substring(2, 2));
                        function_parameters.time_Finish.hour = (Byte)m_Date_Finish.Value.Hour;
                        function_parameters.time_Finish.minute = (Byte)m_Date_Finish.Value.Minute;
                        function_parameters.time_Finish.second = (Byte)m_Date_Finish.Value.Second;
                    }
                    // Reading a Z report returns its content in stZReport, which is shown only on
                    // success. This path runs even with an empty password.
                    if (FunctionFlag == FunctionFlags.GMP_EXT_DEVICE_FUNC_BIT_Z_RAPOR_GONDER)
                    {
                        ST_Z_REPORT stZReport = new ST_Z_REPORT();
                        result = Json_GMPSmartDLL.FP3_FunctionReadZReport(CurrentInterface, ref function_parameters, ref stZReport, 120000);
                        if (result == GMPSmartDLL.GMP_OK)
                        {
                            DisplayZReport(stZReport);
                        }
                    }
                    else
                    {
                        // Every other report runs only with a non-empty password. Otherwise result
                        // stays 0 and no call is made.
                        if (passForm.m_PASS != "")
                            result = Json_GMPSmartDLL.FP3_FunctionReports(CurrentInterface, function_flag, ref function_parameters, 120000);
                    }
                    break;             

                // NOT USED
                case FunctionFlags.GMP_EXT_DEVICE_FUNC_BIT_KASIYER_SEC:
                case FunctionFlags.GMP_EXT_DEVICE_FUNC_BIT_KASIYER_LOGOUT:
                case FunctionFlags.GMP_EXT_DEVICE_FUNC_BIT_AVANS:
                case FunctionFlags.GMP_EXT_DEVICE_FUNC_BIT_ODEME:
                case FunctionFlags.GMP_EXT_DEVICE_FUNC_READ_CARD:
                case FunctionFlags.GMP_EXT_DEVICE_FUNC_GET_CARD_PUAN:
                case FunctionFlags.GMP_EXT_DEVICE_FUNC_GET_UNIQUE_ID_LIST:
                case FunctionFlags.GMP_EXT_DEVICE_FUNC_EKU_RAPOR_IKI_Z_ARASI:
                case FunctionFlags.GMP_EXT_DEVICE_FUNC_EKU_RAPOR_Z_KOPYA:
                case FunctionFlags.GMP_EXT_DEVICE_FUNC_EKU_RAPOR_SUMMARY:
                case FunctionFlags.GMP_EXT_DEVICE_FUNC_CHANGE_RECEIPT_HEADER:
                    break;
            }

            // Receives the result of whichever device call ran, or 0 when none did.
            HandleErrorCode(result);
        }

        /// <summary>
        /// The pickers are enabled while checkBox1 is ticked, the only time they are read.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            m_Date_Start.Enabled = checkBox1.Checked;
            m_Date_Finish.Enabled = checkBox1.Checked;
        }

        private void TransactionInfo(string str)
        {
            // Each call appends one line to the end of m_listTransaction.
            m_listTransaction.Items.Add(str);
        }
    }
}
