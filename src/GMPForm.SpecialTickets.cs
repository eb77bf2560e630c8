/*
 * Runs the form's special ticket and device functions: a service-issued unique ID and signature,
 * tax-free and parking tickets, a ticket header change, payment handed over to the ECR with an
 * option mask, matrahsiz item sales, customer advances, and an EKU module report. Most handlers
 * work in one of two modes chosen by m_rbBatchMode. In batch mode they serialize the command into
 * a 1024-byte buffer and append only the used bytes with AddIntoCommandBatch. Otherwise they call
 * the device on CurrentInterface with that interface's transaction handle and pass the result to
 * HandleErrorCode. TsmSign, set by the service button, is sent when a transaction is started here.
 * The two option labels act as running totals: CheckedChanged handlers update them, and the
 * complete buttons read them.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;

namespace GmpSampleSim
{
	public partial class GMPForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Asks the SOAP service for a unique ID for the typed branch code. It stores the returned
		/// signature in TsmSign, where FP3_Start in the tax-free path picks it up, and shows the
		/// ID, the result message and the call time.
		/// </summary>
		void m_btnServiceComplete_Click(object sender, System.EventArgs e)
		{
			// Clears the list first, so it only ever shows the ID from the latest call.
			this.m_lstUniqueID.Items.Clear();

			Stopwatch stopwatch = new Stopwatch();

			ServiceReference1.TSM_GetUniqueIdIn param_in = new ServiceReference1.TSM_GetUniqueIdIn();
			ServiceReference1.TSM_GetUniqueIdOut param_out = new ServiceReference1.TSM_GetUniqueIdOut();

			// Only the branch code comes from the form; every header field is set from a literal.
			param_in.Header_Info = new ServiceReference1.Header();
			param_in.Header_Info.UserName = "wsTest";
			param_in.Header_Info.Password = "YOUR_PASSWORD";
			param_in.Header_Info.FirmCode = "ws";


			param_in.BranchCode = this.m_txtServiceBranchCode.Text;

			ServiceReference1.TsmUniqueIDClntWsSoapClient client = new ServiceReference1.TsmUniqueIDClntWsSoapClient();

			// The stopwatch runs around the service call alone, so the reported time leaves out
			// building and closing the client.
			stopwatch.Start();

			param_out = client.TSM_GetUniqueId(param_in);

			stopwatch.Stop();

			client.Close();

			// Array.Copy copies exactly TsmSign.Length, which is 256 bytes. The returned Bin must
			// therefore hold at least 256 bytes, or the copy throws ArgumentException. Any bytes
			// past 256 are dropped.
			TsmSign = new byte[256];

			Array.Copy(param_out.TsmSign.Bin, TsmSign, TsmSign.Length);

			this.m_lstUniqueID.Items.Add(param_out.UniqueID.HexStr);

			long elapsedTime = stopwatch.ElapsedMilliseconds;

			// The label shows the service message with the elapsed milliseconds appended, for
			// example a message followed by " - Resp Time :120".
			this.m_lblErrorCode.Text = param_out.ResultMessage + " - Resp Time :" + elapsedTime.ToString();

			this.label2.Text = param_out.UniqueID.HexStr;
		}

		/// <summary>
		/// Builds a tax-free ticket from five passenger fields, each asked for in a prefilled
		/// prompt. Leaving any prompt without OK returns at once, so nothing is queued, started or
		/// reported.
		/// </summary>
		void m_taxFreeTicketMenuItem_Click(object sender, System.EventArgs e)
		{
			ST_TICKET stTicket = new ST_TICKET();
			uint ret1 = 0;
			//-------

			string sFirstName;
			string sLastName;
			string sPassportNo;
			string sCity;
			string sNation;
			
			sFirstName = "JACK";
			sLastName = "DANIELS";
			sPassportNo = "BL123456";
			sCity = "NEW YORK";
			sNation = "USA";

			GetInputForm fm = new GetInputForm("PASSANGER NAME",sFirstName,2);
			DialogResult dr = fm.ShowDialog();
			// The typed text is read before the result is checked, but when the dialog is not OK
			// the method returns and the text is never used.
			sFirstName = fm.textBox1.Text;
			if(dr!=DialogResult.OK)	return;
		
			//-------

			fm = new GetInputForm("PASSANGER SURNAME",sLastName,2);
			dr = fm.ShowDialog();
			sLastName = fm.textBox1.Text;
			if(dr!=DialogResult.OK)	return;
		
			//-------

			fm = new GetInputForm("PASSANGER ID NO",sPassportNo,2);
			dr = fm.ShowDialog();
			sPassportNo = fm.textBox1.Text;
			if(dr!=DialogResult.OK)	return;
		
			//-------

			fm = new GetInputForm("PASSANGER CITY",sCity,2);
			dr = fm.ShowDialog();
			sCity = fm.textBox1.Text;
			if(dr!=DialogResult.OK)	return;
		
			//-------

			fm = new GetInputForm("PASSANGER COUNTRY",sNation,2);
			dr = fm.ShowDialog();
			sNation = fm.textBox1.Text;
			if(dr!=DialogResult.OK)	return;
		
			//-------

			if(this.m_rbBatchMode.Checked)
			{
				byte[] TX = new byte[1024];
				int TX_len = 0;

				TX_len = GMPSmartDLL.prepare_SetTaxFree(TX, TX.Length, 0, sFirstName, sLastName, sPassportNo, sCity, sNation);

				AddIntoCommandBatch("prepare_SetTaxFree", 0x00FF9989, TX, TX_len);

			}else
			{
				// isTrxStarted records whether this call opened the transaction, so a failure
				// closes only a transaction started here and never one that was already open.
				bool isTrxStarted = false;
                ulong opts = 0;

				// A handle of 0 means no transaction is open on this interface. In that case one
				// is started with this interface's unique ID and TsmSign, and a length of 0 is
				// passed when TsmSign is still null.
				if (GetTransactionHandle(CurrentInterface) == 0)
				{
                    ulong localTrx = 0;
					ret1 = GMPSmartDLL.FP3_Start(CurrentInterface, ref localTrx,
						isBackground, GetUniqueIdByInterface(CurrentInterface),
						24, TsmSign, TsmSign==null ? 0 : TsmSign.Length,
						null, 0, TIMEOUT);

					// The handle is recorded and isTrxStarted is set right after FP3_Start,
					// whatever it returned, so any later failure goes through the close branch
					// below.
					AddTrxHandles( CurrentInterface, localTrx, isBackground );
					isTrxStarted = true;

					// The option flags call gets the same 0x07 and 0 as
					// m_OptionFlagsMenuItem_Click, and runs only if the start succeeded.
					if( ret1 == gmp3Ret.GMP3_OK )
						ret1 = GMPSmartDLL.FP3_OptionFlags(
							CurrentInterface, GetTransactionHandle(CurrentInterface),
							ref opts, 0x07, 0, TIMEOUT);
				}

				// Each later step runs only while ret1 is still GMP3_OK, so the first failing call
				// skips the rest and keeps its code.
				if( ret1 == gmp3Ret.GMP3_OK )
					ret1 = Json_GMPSmartDLL.FP3_SetTaxFree(CurrentInterface, GetTransactionHandle(CurrentInterface), 0,
					sFirstName, sLastName, sPassportNo, sCity, sNation, ref stTicket, TIMEOUT);

				if( ret1 == gmp3Ret.GMP3_OK )
				{
					ret1 = GMPSmartDLL.FP3_TicketHeader(CurrentInterface, GetTransactionHandle(CurrentInterface),
						TTicketType.TTaxFree, TIMEOUT);
					// Once the tax-free header has printed, isTrxStarted is cleared. The
					// transaction then stays open and its handle stays registered instead of being
					// closed below.
					if(ret1 == gmp3Ret.GMP3_OK)
						isTrxStarted = false;
				}

				// If a step failed and this call started the transaction, it is closed, and its
				// handle is removed only when the close succeeds. ret1 then holds the close
				// result, and that is what HandleErrorCode reports.
				if( ret1 == gmp3Ret.GMP3_OK )
					DisplayTransaction(stTicket, false);
				else if(isTrxStarted)
				{
                    ulong localTrx = GetTransactionHandle(CurrentInterface);
					ret1 = GMPSmartDLL.FP3_Close(CurrentInterface, localTrx, TIMEOUT);
					if(ret1 == gmp3Ret.GMP3_OK)
						DeleteTrxHandles( CurrentInterface, localTrx );
				}
			}

			// In batch mode ret1 is still its initial 0 here.
			HandleErrorCode(ret1);
		
		}

		/// <summary>
		/// Issues a parking entry ticket for one car text: start, set parking data, print before
		/// MF, print MF, then close. Each step runs only if the one before returned GMP3_OK. A
		/// failure after the start is reported and returns, leaving the transaction and its handle
		/// in place.
		/// </summary>
		void m_ParkingEntryMenuItem_Click(object sender, System.EventArgs e)
		{
			uint ret1;
			ST_TICKET stTicket = new ST_TICKET();
			string sCarInfo = "34 ABC 99";


			//-------
			GetInputForm fm = new GetInputForm("CAR IDENTIFICATION",sCarInfo,2);
			DialogResult dr = fm.ShowDialog();
			sCarInfo = fm.textBox1.Text;
			if(dr!=DialogResult.OK)	return;

			// If StartTicket fails, this method returns without calling HandleErrorCode itself.
			ret1 = StartTicket(TTicketType.TOtopark);
			if(ret1 != gmp3Ret.GMP3_OK) return;

			ret1 = Json_GMPSmartDLL.FP3_SetParkingTicket(CurrentInterface, GetTransactionHandle(CurrentInterface), sCarInfo, ref stTicket, TIMEOUT);

			if(ret1 != gmp3Ret.GMP3_OK)	
			{
				HandleErrorCode(ret1);
				return;
			}
	
			ret1 = GMPSmartDLL.FP3_PrintBeforeMF( CurrentInterface, GetTransactionHandle(CurrentInterface), TIMEOUT);

			if(ret1 != gmp3Ret.GMP3_OK)	
			{
				HandleErrorCode(ret1);
				return;
			}
	
			// PrintMF waits 90000 longer than the other steps, which all use TIMEOUT alone.
			ret1 = GMPSmartDLL.FP3_PrintMF(CurrentInterface, GetTransactionHandle(CurrentInterface), TIMEOUT+90000);

			if(ret1 != gmp3Ret.GMP3_OK)	
			{
				HandleErrorCode(ret1);
				return;
			}

			// The transaction's unique ID is cleared before the close is tried, so it is gone even
			// if FP3_Close then fails.
			ClearTransactionUniqueId(CurrentInterface);
            ulong localTrx = GetTransactionHandle(CurrentInterface);
			ret1 = GMPSmartDLL.FP3_Close( CurrentInterface, localTrx, TIMEOUT);
			// The handle is dropped only when the close succeeds. Otherwise it stays registered
			// for this interface.
			if(ret1 == gmp3Ret.GMP3_OK)
				DeleteTrxHandles( CurrentInterface, localTrx );

			HandleErrorCode(ret1);
		}

		/// <summary>
		/// Reads the current ticket header, lets the user edit its ten text fields, shows how many
		/// header slots are free, and then asks for a password to write the edited header. Leaving
		/// any dialog without OK ends the method before the write.
		/// </summary>
		void m_getSetTicketHeaderMenuItem_Click(object sender, System.EventArgs e)
		{
			ST_TICKET_HEADER ticketHeader = new ST_TICKET_HEADER();
			ushort headerTotal = 0;
			ushort headerIndex = 0;
			uint ret1;
			string ins="";

			// This read also fills headerTotal, which the free-space message below depends on. A
			// failure is reported and stops the edit.
			ret1 = Json_GMPSmartDLL.FP3_GetTicketHeader(CurrentInterface, 255, ref ticketHeader, ref headerTotal, TIMEOUT);
			if(ret1 != gmp3Ret.GMP3_OK){
			
				HandleErrorCode(ret1);
				return;
			}
			
			//----------
			GetInputForm fm = new GetInputForm("CUSTOMER NAME 1",ticketHeader.szMerchName1,2);
			DialogResult dr = fm.ShowDialog();
			ticketHeader.szMerchName1 = fm.textBox1.Text;
			if(dr!=DialogResult.OK)	return;
			
			//----------
			fm = new GetInputForm("CUSTOMER NAME 2",ticketHeader.szMerchName2,2);
			dr = fm.ShowDialog();
			ticketHeader.szMerchName2 = fm.textBox1.Text;
			if(dr!=DialogResult.OK)	return;
			
			//----------
			fm = new GetInputForm("CUSTOMER ADDRESS 1",ticketHeader.szMerchAddr1,2);
			dr = fm.ShowDialog();
			ticketHeader.szMerchAddr1 = fm.textBox1.Text;
			if(dr!=DialogResult.OK)	return;

			//----------
			fm = new GetInputForm("CUSTOMER ADDRESS 2",ticketHeader.szMerchAddr2,2);
			dr = fm.ShowDialog();
			ticketHeader.szMerchAddr2 = fm.textBox1.Text;
			if(dr!=DialogResult.OK)	return;
			
			//----------
			fm = new GetInputForm("CUSTOMER ADDRESS 3",ticketHeader.szMerchAddr3,2);
			dr = fm.ShowDialog();
			ticketHeader.szMerchAddr3 = fm.textBox1.Text;
			if(dr!=DialogResult.OK)	return;
			
			//----------
			fm = new GetInputForm("CUSTOMER TAX OFFICE",ticketHeader.VATOffice,2);
			dr = fm.ShowDialog();
			ticketHeader.VATOffice = fm.textBox1.Text;   
			if(dr!=DialogResult.OK)	return;
			
			//----------
			fm = new GetInputForm("CUSTOMER TAX NUMBER",ticketHeader.VATNumber,2);
			dr = fm.ShowDialog();
			ticketHeader.VATNumber = fm.textBox1.Text;	
			if(dr!=DialogResult.OK)	return;
			
			//----------
			fm = new GetInputForm("CUSTOMER MERSIS NUMBER",ticketHeader.MersisNo,2);
			dr = fm.ShowDialog();
			ticketHeader.MersisNo = fm.textBox1.Text;	
			if(dr!=DialogResult.OK)	return;
			
			//----------
			fm = new GetInputForm("CUSTOMER TICARI SICIL NUMBER",ticketHeader.TicariSicilNo,2);
			dr = fm.ShowDialog();
			ticketHeader.TicariSicilNo = fm.textBox1.Text;	
			if(dr!=DialogResult.OK)	return;
			
			//----------			
			fm = new GetInputForm("CUSTOMER WEB",ticketHeader.WebAddress,2);
			dr = fm.ShowDialog();
			ticketHeader.WebAddress = fm.textBox1.Text;	   
			if(dr!=DialogResult.OK)	return;

			//----------			
			ins = "Total Space to SET Ticket Header = "+ string.Format("{0}",headerTotal)+"\n"
					+ "Used = "+string.Format("{0}",ticketHeader.index+1)+"\n"
					+ "Free = "+string.Format("{0}",headerTotal-ticketHeader.index-1);
			dr = MessageBox.Show(ins, "Continue to SET a new Ticket Header", MessageBoxButtons.OKCancel);
			if(dr!=DialogResult.OK)	return;

			//----------
			PassForm passForm = new PassForm();
			dr = passForm.ShowDialog();
			if(dr!=DialogResult.OK)	return;

            // The header change gets ten times TIMEOUT. The password comes from PassForm.
            ret1 = Json_GMPSmartDLL.FP3_FunctionChangeTicketHeader(CurrentInterface, passForm.m_PASS, ref headerTotal, ref headerIndex, ref ticketHeader, TIMEOUT*10);
						
			HandleErrorCode(ret1);
		  
		}

        /// <summary>
        /// Passes the open transaction to the ECR for one payment, using the fixed option value
        /// 1&lt;&lt;1, which is 2. That is the same bit the GMP3_OPTION_RETURN_AFTER_SINGLE_PAYMENT
        /// checkbox sets.
        /// </summary>
        void m_jumpToECRSinglePaymentMenuItem_Click(object sender, EventArgs e)
        {
            ST_TICKET stTicket = new ST_TICKET();

            if (this.m_rbBatchMode.Checked)
            {
                byte[] TX = new byte[1024];
                int TX_len = 0;
                // Batch mode queues the command only, so no waiting text or summary is produced.
                TX_len = GMPSmartDLL.prepare_JumpToECR(TX, TX.Length, (1 << 1));

                AddIntoCommandBatch("prepare_JumpToECR", 0x00FF9989, TX, TX_len);
            }
            else
            {
                string temp = "";
                temp += "PLEASE USE ECRPOS FOR PAYMENT\r\nWAITING RESPONSE...";

                // The call blocks the UI thread for up to 100000. textBox1 is only assigned after
                // it returns, so the waiting text stays visible only when the call fails.
                uint ret1 = Json_GMPSmartDLL.FP3_JumpToECR(CurrentInterface, GetTransactionHandle(CurrentInterface), (1 << 1), ref stTicket, 100000);

                if (ret1 == gmp3Ret.GMP3_OK)
                {
                    // The second summary line is picked in order: cash back if it is nonzero,
                    // otherwise the remainder if the total is nonzero, otherwise the amount paid.
                    // For example, a total of 1000 with 600 paid and no cash back shows KALAN as
                    // the formatted 400.
                    temp  = String.Format("TOPLAM : {0}", formatAmount(stTicket.TotalReceiptAmount, ECurrency.CURRENCY_TL));
                    if (stTicket.CashBackAmount != 0)
                        temp += String.Format("\r\nP.ÜSTÜ : {0}", formatAmount(stTicket.CashBackAmount, ECurrency.CURRENCY_TL));
                    else if (stTicket.TotalReceiptAmount != 0)
                        temp += String.Format("\r\nKALAN : {0}", formatAmount(stTicket.TotalReceiptAmount - stTicket.TotalReceiptPayment, ECurrency.CURRENCY_TL));
                    else
                        temp += String.Format("\r\nÖDENEN : {0}", formatAmount(stTicket.TotalReceiptPayment, ECurrency.CURRENCY_TL));

                    DisplayTransaction(stTicket, false);
                }
                textBox1.Text = temp;
                // HandleErrorCode runs on success as well, after the summary is shown.
                HandleErrorCode(ret1);
            }
        }

        /// <summary>
        /// Rebuilds the JumpToECR option mask from the label on every checkbox toggle. Checking ORs
        /// the bit in; unchecking clears it. Example: single payment (2) plus void-item block (16)
        /// gives 18, and unchecking single payment leaves 16.
        /// </summary>
        void m_chcJumpToEcrOptions_CheckedChanged(object sender, System.EventArgs e)
        {
            // The label has to hold integer text, because Convert.ToInt32 throws on anything else.
            // The label is the only place the mask is kept between toggles.
            int optionSum = Convert.ToInt32(this.m_lblOptionSum.Text);

            CheckBox cb = (CheckBox)sender;

            bool isChecked = false;
            if (cb.Checked) { isChecked = true; }

            // Cases match the checkbox Text exactly. A box whose text matches no case leaves the
            // sum unchanged, although the label is still rewritten.
            switch (cb.Text)
            {
                case "GMP3_OPTION_RETURN_AFTER_SINGLE_PAYMENT":
                    if (isChecked == false)
                    {
                        // Each clear constant is the same power of two its set branch shifts in:
                        // ~2 clears the bit that 1<<1 sets, and so on up the list.
                        optionSum = optionSum & ~2;
                    }
                    else
                    {
                        optionSum = optionSum | (1 << 1);
                    }
                    break;
                case "GMP3_OPTION_RETURN_AFTER_COMPLETE_PAYMENT":
                    if (isChecked == false)
                    {
                        optionSum = optionSum & ~4;
                    }
                    else
                    {
                        optionSum = optionSum | (1 << 2);
                    }
                    break;
                case "GMP3_OPTION_DONT_ALLOW_NEW_ITEM":
                    if (isChecked == false)
                    {
                        optionSum = optionSum & ~8;
                    }
                    else
                    {
                        optionSum = optionSum | (1 << 3);
                    }
                    break;
                case "GMP3_OPTION_DONT_ALLOW_VOID_ITEM":
                    if (isChecked == false)
                    {
                        optionSum = optionSum & ~16;
                    }
                    else
                    {
                        optionSum = optionSum | (1 << 4);
                    }
                    break;
                case "GMP3_OPTION_DONT_ALLOW_VOID_PAYMENT":
                    if (isChecked == false)
                    {
                        optionSum = optionSum & ~32;
                    }
                    else
                    {
                        optionSum = optionSum | (1 << 5);
                    }
                    break;
                case "GMP3_OPTION_CONTINUE_IN_OFFLINE_MODE":
                    if (isChecked == false)
                    {
                        optionSum = optionSum & ~64;
                    }
                    else
                    {
                        optionSum = optionSum | (1 << 6);
                    }
                    break;
                case "GMP3_OPTION_DONT_SEND_TRANSACTION_RESULT":
                    if (isChecked == false)
                    {
                        optionSum = optionSum & ~128;
                    }
                    else
                    {
                        optionSum = optionSum | (1 << 7);
                    }
                    break;
                // The per-payment boxes use bits 17 to 26, and 131072 is 1<<17. Bits 8 to 16 are
                // not touched by any box here.
                case "GMP3_OPTION_DONT_ALLOW_NEW_PAYMENT_CASH_TL":
                    if (isChecked == false)
                    {
                        optionSum = optionSum & ~131072;
                    }
                    else
                    {
                        optionSum = optionSum | (1 << 17);
                    }
                    break;
                case "GMP3_OPTION_DONT_ALLOW_NEW_PAYMENT_CASH_EXCHANGE":
                    if (isChecked == false)
                    {
                        optionSum = optionSum & ~262144;
                    }
                    else
                    {
                        optionSum = optionSum | (1 << 18);
                    }
                    break;
                case "GMP3_OPTION_DONT_ALLOW_NEW_PAYMENT_BANKCARD":
                    if (isChecked == false)
                    {
                        optionSum = optionSum & ~524288;
                    }
                    else
                    {
                        optionSum = optionSum | (1 << 19);
                    }
                    break;
                case "GMP3_OPTION_DONT_ALLOW_NEW_PAYMENT_YEMEKCEKI":
                    if (isChecked == false)
                    {
                        optionSum = optionSum & ~1048576;
                    }
                    else
                    {
                        optionSum = optionSum | (1 << 20);
                    }
                    break;
                case "GMP3_OPTION_DONT_ALLOW_NEW_PAYMENT_MOBILE":
                    if (isChecked == false)
                    {
                        optionSum = optionSum & ~2097152;
                    }
                    else
                    {
                        optionSum = optionSum | (1 << 21);
                    }
                    break;
                case "GMP3_OPTION_DONT_ALLOW_NEW_PAYMENT_HEDIYECEKI":
                    if (isChecked == false)
                    {
                        optionSum = optionSum & ~4194304;
                    }
                    else
                    {
                        optionSum = optionSum | (1 << 22);
                    }
                    break;
                case "GMP3_OPTION_DONT_ALLOW_NEW_PAYMENT_IKRAM":
                    if (isChecked == false)
                    {
                        optionSum = optionSum & ~8388608;
                    }
                    else
                    {
                        optionSum = optionSum | (1 << 23);
                    }
                    break;
                case "GMP3_OPTION_DONT_ALLOW_NEW_PAYMENT_ODEMESIZ":
                    if (isChecked == false)
                    {
                        optionSum = optionSum & ~16777216;
                    }
                    else
                    {
                        optionSum = optionSum | (1 << 24);
                    }
                    break;
                case "GMP3_OPTION_DONT_ALLOW_NEW_PAYMENT_KAPORA":
                    if (isChecked == false)
                    {
                        optionSum = optionSum & ~33554432;
                    }
                    else
                    {
                        optionSum = optionSum | (1 << 25);
                    }
                    break;
                case "GMP3_OPTION_DONT_ALLOW_NEW_PAYMENT_PUAN":
                    if (isChecked == false)
                    {
                        optionSum = optionSum & ~67108864;
                    }
                    else
                    {
                        optionSum = optionSum | (1 << 26);
                    }
                    break;
                // 134086656 is the sum of bits 17 through 26, so this box sets or clears every
                // "don't allow new payment" bit together, also those of the individual payment
                // boxes.
                case "GMP3_OPTION_DONT_ALLOW_NEW_PAYMENT":
                    if (isChecked == false)
                    {
                        optionSum = optionSum & ~134086656;
                    }
                    else
                    {
                        optionSum = optionSum | 134086656;
                    }
                    break;
            }

            // The updated sum goes back into the label, where m_btnCompleteJumpToEcr_Click reads
            // it as a ulong.
            this.m_lblOptionSum.Text = optionSum.ToString();
        }
        
        /// <summary>
        /// Works like the single-payment handler, but takes the option mask built by the
        /// checkboxes. Batch mode queues it, and direct mode waits for the ECR and shows the
        /// resulting totals.
        /// </summary>
        void m_btnCompleteJumpToEcr_Click(object sender, EventArgs e)
        {
            ST_TICKET stTicket = new ST_TICKET();

            if (this.m_rbBatchMode.Checked)
            {
                byte[] TX = new byte[1024];
                int TX_len = 0;
                TX_len = GMPSmartDLL.prepare_JumpToECR(TX, TX.Length, Convert.ToUInt64(this.m_lblOptionSum.Text));

                AddIntoCommandBatch("prepare_JumpToECR", 0x00FF9989, TX, TX_len);
            }
            else
            {
                string temp = "";
                temp  += "PLEASE USE ECRPOS FOR PAYMENT\r\nWAITING RESPONSE...";
                
                // The option mask is taken from the label the checkboxes keep. As in the
                // single-payment path, the wait is 100000 because control stays with the register.
                uint ret1 = Json_GMPSmartDLL.FP3_JumpToECR(CurrentInterface, GetTransactionHandle(CurrentInterface), Convert.ToUInt64(this.m_lblOptionSum.Text), ref stTicket, 100000);

                // On failure the error is reported and temp still holds the waiting text. On
                // success HandleErrorCode is not called, and the summary replaces that text.
                if ( ret1 != gmp3Ret.GMP3_OK)
                    HandleErrorCode(ret1);
                else
                {
                    temp  = String.Format("TOPLAM : {0}", formatAmount(stTicket.TotalReceiptAmount, ECurrency.CURRENCY_TL));
                    // The summary line follows the same order as the single-payment path: cash
                    // back, then the remainder, then the amount paid.
                    if (stTicket.CashBackAmount != 0)
                        temp += String.Format("\r\nP.ÜSTÜ : {0}", formatAmount(stTicket.CashBackAmount, ECurrency.CURRENCY_TL));
                    else if (stTicket.TotalReceiptAmount != 0)
                        temp += String.Format("\r\nKALAN : {0}", formatAmount(stTicket.TotalReceiptAmount - stTicket.TotalReceiptPayment, ECurrency.CURRENCY_TL));
                    else
                        temp += String.Format("\r\nÖDENEN : {0}", formatAmount(stTicket.TotalReceiptPayment, ECurrency.CURRENCY_TL));

                    DisplayTransaction(stTicket, false);
                }

                // temp is never empty at this point, so the text box is always updated.
                if( temp.Length != 0)
                    textBox1.Text = temp;

            }
        }

        void m_OptionFlagsMenuItem_Click(object sender, System.EventArgs e)
        {
            // The preset value of ret1 is never reported. Batch mode does not call
            // HandleErrorCode, and direct mode overwrites ret1 before reporting it.
            uint ret1 = 0xF00B;
            ulong opts = 0;

            if (this.m_rbBatchMode.Checked)
            {
                byte[] TX = new byte[1024];
                int TX_len = 0;

                TX_len = GMPSmartDLL.prepare_OptionFlags(TX, TX.Length, 0x07, 0);

                AddIntoCommandBatch("prepare_OptionFlags", 0x00FF9989, TX, TX_len);
            }
            else
            {
                // opts is filled through ref, but this handler does not use the returned value.
                ret1 = GMPSmartDLL.FP3_OptionFlags(
                    CurrentInterface, GetTransactionHandle(CurrentInterface),
                    ref opts, 0x07, 0, TIMEOUT);

                HandleErrorCode(ret1);
            }
        }

        /// <summary>
        /// Sells one matrahsiz item whose subtype comes from m_lblMatrahsizOptionSum. Some subtypes
        /// first ask for extra fields, and the item is then queued or sold in the current
        /// transaction.
        /// </summary>
        void m_btnCompleteMatrahsiz_Click(object sender, EventArgs e)
        {
            uint ret1 = 0xF00B;
            ST_TICKET stTicket = new ST_TICKET();

            uint amount = 0;
            // With no currency selected, the first entry is selected so the combo box always shows
            // a choice.
            if (this.m_comboBoxCurrency.SelectedIndex == -1)
            {
                this.m_comboBoxCurrency.SelectedIndex = 0;
            }
            UInt16 selectedCurrency = (UInt16)this.m_comboBoxCurrency.SelectedIndex;
            if (selectedCurrency == 0)
            {
                selectedCurrency = (UInt16)ECurrency.CURRENCY_TL;
            }

            if (m_txtInputData.Text.Length > 0)
            {
                // The amount is the text after the first 'X'. Without an 'X', IndexOf returns -1,
                // the Substring starts at 0, and the whole text is used. For example, "3X12.50"
                // parses "12.50" as the amount.
                amount = (uint)getAmount(m_txtInputData.Text.Substring(m_txtInputData.Text.IndexOf('X') + 1));
            }
            else
            {
                MessageBox.Show("Tutar Giriniz...");
                return;
            }
            byte unitType = 0;

            // Input of the form "<count>X<amount>" sets the count; otherwise it stays 1.
            uint count = 1;
            if (m_txtInputData.Text.Contains("X"))
            {
                // The count is the text before the 'X'. It must be a non-negative whole number, so
                // "X5" passes an empty string and Convert.ToUInt32 throws FormatException.
                count = Convert.ToUInt32(
                    m_txtInputData.Text.Substring(
                        0, m_txtInputData.Text.IndexOf('X')
                    ));
            }

            byte countPrecition = 0;
            int isDot = m_txtInputData.Text.IndexOf('.');
            // The input box is cleared here, before any prompt, so cancelling a prompt below still
            // loses the typed text.
            m_txtInputData.Text = "";
            
            ST_ITEM stItem = new ST_ITEM();
            stItem.type = (byte)ETypeOfItem.ITEMTYPE_MATRAHSIZ;
            stItem.subType = 0;
            stItem.deptIndex = 0;
            stItem.amount = amount;
            stItem.currency = (UInt16)ECurrency.CURRENCY_TL;
            stItem.count = count;
            stItem.unitType = unitType;
            stItem.pluPriceIndex = 0;
            stItem.countPrecition = countPrecition;

            // Convert.ToByte throws if the label holds a value outside 0 to 255, including a
            // negative total.
            stItem.subType = Convert.ToByte(this.m_lblMatrahsizOptionSum.Text);

            // The ILAC, MUAYANE and MUAYANE_RECETE subtypes ask for an ID number.
            // INVOICE_COLLECTION asks for firm, invoice number and subscriber ID. Any other
            // subtype is sold with no prompts.
            switch ((ETypeOfMatrahsiz)stItem.subType)
            {
                case ETypeOfMatrahsiz.MATRAHSIZ_TYPE_ILAC:
                case ETypeOfMatrahsiz.MATRAHSIZ_TYPE_MUAYANE:
                case ETypeOfMatrahsiz.MATRAHSIZ_TYPE_MUAYANE_RECETE:
                    stItem.tckno = "123456791110";
                    GetInputForm fm = new GetInputForm("TC No", stItem.tckno, 2);
                    DialogResult dr = fm.ShowDialog();
                    stItem.tckno = fm.textBox1.Text;
                    if (dr != DialogResult.OK) return;
                    break;

                case ETypeOfMatrahsiz.MATRAHSIZ_TYPE_INVOICE_COLLECTION:
                    // Date gets a fixed three-byte value rather than user input.
                    stItem.Date = new byte[3];
                    stItem.Date[0] = 1;
                    stItem.Date[1] = 1;
                    stItem.Date[2] = 1;


                    // Each invoice field starts from a literal default shown in its prompt, and a
                    // cancel at any of them returns before the sale.
                    stItem.firm = "TURK TELEKOM A.Ş.";
                    GetInputForm fm2 = new GetInputForm("UTILITY FIRM", stItem.firm, 2);
                    DialogResult dr2 = fm2.ShowDialog();
                    stItem.firm = fm2.textBox1.Text;
                    if (dr2 != DialogResult.OK) return;

                    stItem.invoiceNo = "A-12345678";
                    fm2 = new GetInputForm("INVOICE NO ?", stItem.invoiceNo, 2);
                    dr2 = fm2.ShowDialog();
                    stItem.invoiceNo = fm2.textBox1.Text;
                    if (dr2 != DialogResult.OK) return;

                    stItem.subscriberId = "02124440333";
                    fm2 = new GetInputForm("SUBSCRIBER ID ?", stItem.subscriberId, 2);
                    dr2 = fm2.ShowDialog();
                    stItem.subscriberId = fm2.textBox1.Text;
                    if (dr2 != DialogResult.OK) return;

                    break;
            }

            if (this.m_rbBatchMode.Checked)
            {
                byte[] TX = new byte[1024];
                int TX_len = 0;

                TX_len = Json_GMPSmartDLL.prepare_ItemSale(TX, TX.Length, ref stItem);

                AddIntoCommandBatch("prepare_ItemSale", 0x00FF9989, TX, TX_len);
            }
            else
            {
                // StartTicket's result is not checked here, so FP3_ItemSale runs either way, and
                // its code is the one reported.
                StartTicket(TTicketType.TProcessSale);

                ret1 = Json_GMPSmartDLL.FP3_ItemSale(CurrentInterface, GetTransactionHandle(CurrentInterface), ref stItem, ref stTicket,
                       TIMEOUT);

                HandleErrorCode(ret1);
                if (ret1 == gmp3Ret.GMP3_OK)
                    DisplayTransaction(stTicket, false);
            }
        }

        /// <summary>
        /// Keeps the matrahsiz subtype in m_lblMatrahsizOptionSum by adding a button's value when
        /// it becomes checked and subtracting it when it becomes unchecked. Buttons in one
        /// container raise CheckedChanged for both the old and the new choice, so moving from ILAC
        /// (1) to INVOICE_COLLECTION goes 1, then 0, then 4.
        /// </summary>
        void m_rbMatrahsizOption_CheckedChanged(object sender, System.EventArgs e)
        {
            int matrahsizTypeSum = Convert.ToInt32(this.m_lblMatrahsizOptionSum.Text);

            RadioButton rb = (RadioButton)sender;
            
            bool isChecked = false;
            if( rb.Checked ) {isChecked = true;}
            
            switch(rb.Text)
            {
                case "MATRAHSIZ_TYPE_ILAC":
                    if (isChecked == false) { matrahsizTypeSum--; }
                    else { matrahsizTypeSum++; }
                    break;
                case "MATRAHSIZ_TYPE_MUAYANE":
                    if (isChecked == false) { matrahsizTypeSum=matrahsizTypeSum-2; }
                    else { matrahsizTypeSum=matrahsizTypeSum+2; }
                    break;
                case "MATRAHSIZ_TYPE_MUAYANE_RECETE":
                    if (isChecked == false) { matrahsizTypeSum=matrahsizTypeSum-3; }
                    else { matrahsizTypeSum=matrahsizTypeSum+3; }
                    break;
                case "MATRAHSIZ_TYPE_INVOICE_COLLECTION":
                    if (isChecked == false) 
                    { matrahsizTypeSum=matrahsizTypeSum-4; }
                    else 
                    { matrahsizTypeSum = matrahsizTypeSum + 4; }
                    break;
                // A text matching no case leaves the sum unchanged.
                default:
                    break;
            }

            this.m_lblMatrahsizOptionSum.Text = matrahsizTypeSum.ToString();
        }

		/// <summary>
		/// Records a customer advance for the amount in m_txtInputData with a name, an ID number
		/// and a tax number. It refuses to run while a transaction is open on this interface or
		/// when no amount is entered.
		/// </summary>
		void m_CustomerAdvantageMenuItem_Click(object sender, System.EventArgs e)
		{
			uint ret1;

			ST_TICKET stTicket = new ST_TICKET();
			string adSoyAd = "ALI CAN";

			string tckno = "1232434234";
			string vkno = "12324";

            if (GetTransactionHandle(CurrentInterface) != 0)
            {
                MessageBox.Show("A Transaction has already started. Multiple sessions can not be managed", "Error", MessageBoxButtons.OK);
            }
            else if (this.m_txtInputData.Text == "")
            {
                MessageBox.Show("Enter an Amount!", "Error", MessageBoxButtons.OK);
            }
            else
            {

                GetInputForm fm = new GetInputForm("CUSTOMER NAME", adSoyAd, 2);
                DialogResult dr = fm.ShowDialog();
                adSoyAd = fm.textBox1.Text;
                if (dr != DialogResult.OK) return;

                fm = new GetInputForm("TCK NO", tckno, 2);
                dr = fm.ShowDialog();
                tckno = fm.textBox1.Text;
                if (dr != DialogResult.OK) return;

                fm = new GetInputForm("VK NO", vkno, 2);
                dr = fm.ShowDialog();
                vkno = fm.textBox1.Text;
                if (dr != DialogResult.OK) return;

                if (this.m_rbBatchMode.Checked)
                {
                    byte[] TX = new byte[1024];
                    int TX_len = 0;

                    // Unlike the matrahsiz sale, the whole input text goes to getAmount here, with
                    // no count prefix split off.
                    TX_len = GMPSmartDLL.prepare_KasaAvans(TX, TX.Length, getAmount(this.m_txtInputData.Text), adSoyAd, tckno, vkno);

                    AddIntoCommandBatch("prepare_KasaAvans", 0x00FF9989, TX, TX_len);
                }
                else
                {
                    // A failed start returns without a HandleErrorCode call in this method.
                    ret1 = StartTicket(TTicketType.TAvans);
                    if (ret1 != gmp3Ret.GMP3_OK)
                        return;

                    ret1 = Json_GMPSmartDLL.Json_FP3_CustomerAvans(CurrentInterface, GetTransactionHandle(CurrentInterface),
                        getAmount(m_txtInputData.Text), ref stTicket, adSoyAd, tckno, vkno, TIMEOUT);

                    if (ret1 != gmp3Ret.GMP3_OK)
                    {
                        HandleErrorCode(ret1);
                        return;
                    }
                    else
                    {
                        // On success the ticket is displayed first, and HandleErrorCode is then
                        // called with the success code.
                        DisplayTransaction(stTicket, false);
                        HandleErrorCode(ret1);
                        return;
                    }
                }
            }
		}

		/// <summary>
		/// Reads EKU module information from the device and writes a formatted report into
		/// m_listTransaction. It returns the result code so a caller can check it, and a failed
		/// read is reported and returned before anything is printed.
		/// </summary>
		uint LoadEkuModuleInfo()
		{
			uint ret1=0;
			ST_EKU_MODULE_INFO stEmi = new ST_EKU_MODULE_INFO();

			// Switches to the first tab before printing, so the report appears on a visible list.
			tabControl1.SelectedIndex = 0;
							
			ret1 = Json_GMPSmartDLL.FP3_FunctionEkuReadInfo( CurrentInterface, 0xEF10, ref stEmi, TIMEOUT);
			if(ret1 != gmp3Ret.GMP3_OK)
			{
				HandleErrorCode(ret1);
				return ret1;
			}

			// Both reads fill the same stEmi, and every printed field is taken from it after this
			// second read.
			ret1 = Json_GMPSmartDLL.FP3_FunctionEkuReadInfo( CurrentInterface, 0xEF16, ref stEmi, TIMEOUT);
			if(ret1 != gmp3Ret.GMP3_OK)
			{
				HandleErrorCode(ret1);
				return ret1;
			}

			TransactionInfo(m_listTransaction, "EKU MODULE INFO (DEVICE)");
			TransactionInfo(m_listTransaction, "------------------------");
			// Each device string goes through GMP_Tools.SetEncoding, is Base64-decoded and is read
			// as UTF-8. Convert.FromBase64String throws FormatException if the encoded text is not
			// valid Base64.
			TransactionInfo(m_listTransaction, String.Format("SW VERS     : {0}",
				Encoding.UTF8.GetString(Convert.FromBase64String(GMP_Tools.SetEncoding(stEmi.Device.SoftVersion)))));
			TransactionInfo(m_listTransaction, String.Format("HW VERS     : {0}",
				Encoding.UTF8.GetString(Convert.FromBase64String(GMP_Tools.SetEncoding(stEmi.Device.HardVersion)))));
			TransactionInfo(m_listTransaction, String.Format("COMPL DATE  : {0}",
				Encoding.UTF8.GetString(Convert.FromBase64String(GMP_Tools.SetEncoding(stEmi.Device.CompileDate)))));
			TransactionInfo(m_listTransaction, String.Format("DESCRIPTION : {0}", 
				Encoding.UTF8.GetString(Convert.FromBase64String(GMP_Tools.SetEncoding(stEmi.Device.Description)))));
			TransactionInfo(m_listTransaction, String.Format("HW REF      : {0}",
				Encoding.UTF8.GetString(Convert.FromBase64String(GMP_Tools.SetEncoding(stEmi.Device.HardwareReference)))));
			TransactionInfo(m_listTransaction, String.Format("HW S/N      : {0}",
				Encoding.UTF8.GetString(Convert.FromBase64String(GMP_Tools.SetEncoding(stEmi.Device.HardwareSerial)))));
			TransactionInfo(m_listTransaction, String.Format("CPU         : {0}",
				Encoding.UTF8.GetString(Convert.FromBase64String(GMP_Tools.SetEncoding(stEmi.Device.CpuID)))));
			TransactionInfo(m_listTransaction, String.Format("BOOT        : {0}",
				Encoding.UTF8.GetString(Convert.FromBase64String(GMP_Tools.SetEncoding(stEmi.Device.CpuID)))));
			TransactionInfo(m_listTransaction, "\n");
			TransactionInfo(m_listTransaction, "EKU MODULE INFO (EKU)");
			TransactionInfo(m_listTransaction, "------------------------");
			TransactionInfo(m_listTransaction, "LAST RECORD");
			TransactionInfo(m_listTransaction, String.Format("  ZNO       : {0}", stEmi.Eku.LastRecord.ZNo));
			TransactionInfo(m_listTransaction, String.Format("  FNO       : {0}", stEmi.Eku.LastRecord.FNo));
			TransactionInfo(m_listTransaction, String.Format("  TYPE      : {0}", stEmi.Eku.LastRecord.Type));
			TransactionInfo(m_listTransaction, String.Format("  DATETIME  : {0}", stEmi.Eku.LastRecord.DateTime));
			TransactionInfo(m_listTransaction, String.Format("  STATUS    : {0}", stEmi.Eku.LastRecord.Status));
			TransactionInfo(m_listTransaction, "\n");
			TransactionInfo(m_listTransaction, "CAPACITY");
			TransactionInfo(m_listTransaction, String.Format("  DATA USED : {0}", stEmi.Eku.DataUsedArea));
			TransactionInfo(m_listTransaction, String.Format("  DATA FREE : {0}", stEmi.Eku.DataFreeArea));
			TransactionInfo(m_listTransaction, String.Format("  HEADER USED: {0}", stEmi.Eku.HeaderUsed));
			// Free header space is total minus used. For example, a total of 50 with 3 used prints
			// 47.
			TransactionInfo(m_listTransaction, String.Format("  HEADER FREE: {0}", (stEmi.Eku.HeaderTotal-stEmi.Eku.HeaderUsed)));
			HandleErrorCode(ret1);
			return ret1;
		}

		/// <summary>
		/// Shows the EKU report. The returned code is discarded because LoadEkuModuleInfo has
		/// already reported it through HandleErrorCode.
		/// </summary>
		void m_ekuInfoMenuItem_Click(object sender, System.EventArgs e)
		{
			
			LoadEkuModuleInfo();
		}
	}
}
