/*
 * Drives a paired GMPForm through sales, payments and special documents by filling its text boxes
 * and clicking its controls. Each test then checks the error-code label, the current-handle label,
 * the transaction list and the paper printed since a saved position. Sell and PayRest are the
 * shared steps: Sell presses Enter in the barcode box through StartTests.SendEnter, and PayRest
 * pays what is left in cash. Both assert a 0x0000 code, and PayRest also asserts that the handle
 * is back to "00000000". Tests that change ECR-side state (the receipt-limit variable, department
 * tax indexes, the tax-rate baseline) restore it in a finally block so later tests start from the
 * same tables. In batch mode the actions are only queued as prepare_ commands in
 * m_listBatchCommand, and the tests check them by prefix.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GmpSampleSim;
using Xunit;

namespace Tests
{
    public class SaleTests
    {
        /// <summary>
        /// Joins the transaction list's items with "\n" so that one Contains or regex can match
        /// text across lines, such as "TOPLAM    : 7.00 TL".
        /// </summary>
        static string Ticket(GMPForm form)
        {
            return String.Join("\n", form.m_listTransaction.Items.Cast<object>());
        }

        /// <summary>
        /// Enter in the barcode box: sells the barcode, or department 1 when it is empty, at the
        /// amount box's kuruş (empty: the ECR's own price, 1.00 TL for department 1).
        /// </summary>
        static void Sell(GMPForm form, string barcode = "", string amount = "")
        {
            form.m_txtPluBarcode.Text = barcode;
            form.m_txtInputData.Text = amount;
            StartTests.SendEnter(form);
            // A failed sale stops the test here, at the step that caused it, rather than at a
            // later total or paper check.
            Assert.StartsWith("0x0000", form.m_lblErrorCode.Text);
        }

        /// <summary>
        /// Pays the rest in cash, which prints and closes the ticket.
        /// </summary>
        static void PayRest(GMPForm form)
        {
            form.m_txtInputData.Text = "";
            form.m_btnPaymentCash.PerformClick();
            Assert.StartsWith("0x0000", form.m_lblErrorCode.Text);
            // A zero handle means the payment closed the ticket, so the next Sell opens a new one.
            Assert.Equal("00000000", form.m_lblCurrentTransactionHandle.Text);
        }

        [Fact]
        public void HandleListShowsABackgroundTicketAndBringsItToFront()
        {
            Ui.Run(() =>
            {
                using (GMPForm form = Ui.PairedForm())
                {
                    // With Background ticked, Enter opens a ticket that does not come to the
                    // front, so the handle label stays at zero.
                    form.chkBackground.Checked = true;
                    form.m_txtPluBarcode.Text = "";
                    StartTests.SendEnter(form);
                    Assert.Equal("00000000", form.m_lblCurrentTransactionHandle.Text);
                    form.chkBackground.Checked = false;
                    form.m_getUniqueIDMenuItem.PerformClick();
                    Sell(form, "", "700");
                    // Keeps the handle of the front 7.00 TL ticket so that it can be told apart
                    // from the background one.
                    string front = form.m_lblCurrentTransactionHandle.Text;

                    // After Status02, the only child under the first node is expected to be the
                    // background ticket, marked "(BG)".
                    form.m_btnStatus02.PerformClick();

                    TreeNode handle = form.m_treeHandleList.Nodes[0].Nodes.Cast<TreeNode>().Single();
                    Assert.EndsWith("(BG)", handle.Text);
                    Assert.DoesNotContain(front, handle.Text);
                    form.m_treeHandleList.SelectedNode = handle;
                    // The first context-menu item brings the selected handle to the front, and the
                    // label then equals the first eight characters of the node text.
                    form.mnu.Items[0].PerformClick();
                    Assert.Equal(handle.Text.Substring(0, 8), form.m_lblCurrentTransactionHandle.Text);
                    // The background ticket holds no items yet, so its total is 0.00 TL, and
                    // cancelling it leaves no front ticket.
                    Assert.Contains("TOPLAM    : 0.00 TL", Ticket(form));
                    form.btnCancelReceipt.PerformClick();   // Fiş İptal voids the ticket in front
                    Assert.Equal("00000000", form.m_lblCurrentTransactionHandle.Text);

                    // Status01 lists the one ticket left, the 7.00 TL one, which is brought back
                    // and voided; the void prints its department line with 7,00.
                    form.m_btnStatus01.PerformClick();
                    form.m_treeHandleList.SelectedNode = form.m_treeHandleList.Nodes[0].Nodes.Cast<TreeNode>().Single();
                    form.mnu.Items[0].PerformClick();
                    Assert.Equal(front, form.m_lblCurrentTransactionHandle.Text);
                    Assert.Contains("TOPLAM    : 7.00 TL", Ticket(form));
                    long paper = Ui.PaperLength();
                    form.btnCancelReceipt.PerformClick();
                    Assert.Equal("00000000", form.m_lblCurrentTransactionHandle.Text);
                    Assert.Matches(@"FİŞ İPTAL \*\*\*\nGIDA .*7,00\n", Ui.PaperSince(paper));
                }
            });
        }

        [Fact]
        public void UniqueIdIsCreatedAndClosedTicketsAreListed()
        {
            Ui.Run(() =>
            {
                using (GMPForm form = Ui.PairedForm())
                {
                    form.m_getUniqueIDMenuItem.PerformClick();
                    // Forty-eight uppercase hex characters, so the unique ID is 24 bytes long.
                    Assert.Matches("^UNIQUE ID: [0-9A-F]{48}$", form.textBox1.Text);
                    Assert.Equal("00000000", form.m_lblCurrentTransactionHandle.Text);

                    for (int i = 0; i < 257; i++)   // more than one request of 256 holds
                    {
                        Sell(form);
                        PayRest(form);
                    }
                    // Reads the form's private uniqeId field through reflection after the loop;
                    // the list filled by the Set Unique ID menu item must contain that value.
                    string closed = (string)typeof(GMPForm).GetField("uniqeId", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
                    form.m_setUniqueIDMenuItem.PerformClick();
                    Assert.Contains(closed, form.m_lstUniqueID.Items.Cast<string>());
                }
            });
        }

        [Fact]
        public void EnterSellsFromTheBoxesOrQueuesInBatchModeAndReloadShowsTheItems()
        {
            Ui.Run(() =>
            {
                using (GMPForm form = Ui.PairedForm())
                {
                    long paper = Ui.PaperLength();
                    // Tax Free applies to one sale only: it marks the 2.50 TL item and is cleared
                    // afterwards, as is the amount box.
                    form.m_chcTaxFreeActive.Checked = true;
                    Sell(form, "", "250");
                    Assert.Contains("TOPLAM    : 2.50 TL", Ticket(form));
                    Assert.False(form.m_chcTaxFreeActive.Checked);
                    Assert.Equal("", form.m_txtInputData.Text);
                    // Empty boxes sell department 1 at its own 1.00 TL, and the barcode sells its
                    // PLU at 10.00 TL, as the paper check below shows.
                    Sell(form);
                    Sell(form, "8690000000028");
                    // An unknown barcode is refused with 0x0803 and adds nothing to the ticket.
                    form.m_txtPluBarcode.Text = "123";
                    StartTests.SendEnter(form);
                    Assert.StartsWith("0x0803", form.m_lblErrorCode.Text);
                    // The list is cleared before the reload, so the total must come from the open
                    // ticket on the ECR: 2.50 + 1.00 + 10.00 = 13.50 TL.
                    form.m_listTransaction.Items.Clear();
                    form.tabControl1.SelectedTab = form.tabPage3;
                    form.m_btnReloadTransaction.PerformClick();
                    Assert.Contains("TOPLAM    : 13.50 TL", Ticket(form));
                    PayRest(form);
                    // The paper must show the items in sale order, with the TAX FREE mark under
                    // the first item and the barcode under the PLU line.
                    Assert.Matches("GIDA .*2,50\n.*\n  TAX FREE\nGIDA .*1,00\n.*\nEKMEK 350 GR .*10,00\n.*\n  8690000000028\nTOPKDV", Ui.PaperSince(paper));

                    // In batch mode the sale is only queued: no paper moves and no handle opens
                    // until the queue is sent on the cable from tabPage6.
                    form.m_rbBatchMode.Checked = true;
                    paper = Ui.PaperLength();
                    form.m_openHandleMenuItem.PerformClick();
                    Sell(form, "", "300");
                    Assert.Equal(paper, Ui.PaperLength());
                    Assert.Equal("00000000", form.m_lblCurrentTransactionHandle.Text);
                    // The sale is expected as the second queued command, after what the
                    // open-handle click queued.
                    Assert.StartsWith("prepare_ItemSale", form.m_listBatchCommand.Items[1].ToString());
                    form.tabControl1.SelectedTab = form.tabPage6;
                    form.m_btnSendOnCable.PerformClick();
                    Assert.Contains("TOPLAM    : 3.00 TL", Ticket(form));
                    // Single mode is restored before PayRest so that the payment runs at once and
                    // closes the sent ticket.
                    form.m_rbSingleMode.Checked = true;
                    PayRest(form);
                }
            });
        }

        [Fact]
        public void ReceiptLimitOffersTheInvoiceAndResellsTheItems()
        {
            Ui.Run(() =>
            {
                // Lowers the receipt limit to 1000 for this test, so that each second sale below
                // triggers the invoice question; the finally clears the variable again.
                Environment.SetEnvironmentVariable("GMP_STUB_RECEIPT_LIMIT", "1000");
                try
                {
                    using (GMPForm form = Ui.PairedForm())
                    {
                        Sell(form, "", "600");
                        long paper = Ui.PaperLength();
                        string question = "Fiş limiti aşıldı. Faturalı işleme geçmek ister misiniz?";
                        form.m_txtInputData.Text = "500";
                        // Cancelling the question leaves the ticket as it was and prints nothing.
                        Assert.Equal(question, Ui.Answer(() => StartTests.SendEnter(form), Ui.Cancel).Single());
                        Assert.Equal(paper, Ui.PaperLength());
                        form.m_txtInputData.Text = "450";
                        // Accepting voids the receipt (FİŞ İPTAL with its 6,00 line), opens an
                        // invoice (FATURA) and sells both items again: 6.00 + 4.50 = 10.50 TL.
                        Assert.Equal(question, Ui.Answer(() => StartTests.SendEnter(form), "OK").Single());
                        Assert.Contains("TOPLAM    : 10.50 TL", Ticket(form));
                        PayRest(form);
                        Assert.Matches(@"FİŞ İPTAL \*\*\*\nGIDA .*6,00\n(.*\n)*.*FATURA\n(.*\n)*GIDA .*6,00\n.*\nGIDA .*4,50\n", Ui.PaperSince(paper));
                    }
                }
                finally { Environment.SetEnvironmentVariable("GMP_STUB_RECEIPT_LIMIT", null); }
            });
        }

        [Fact]
        public void PluIsLookedUpAndSold()
        {
            Ui.Run(() =>
            {
                using (GMPForm form = Ui.PairedForm())
                {
                    form.m_txtInputData.Text = "8690000000011";
                    // Reading the PLU lists its name and its prices by currency code: 949 at 1.50,
                    // a second one at 1.25, and code 0 at 0.00.
                    form.m_pluReadMenuItem.PerformClick();
                    Assert.Contains("SU 0.5 LT", Ticket(form));
                    Assert.Matches(@"FIYAT\(949\) +: 1\.50\n.*: 1\.25\nFIYAT\(0\) +: 0\.00\n", Ticket(form));

                    // The "2X" prefix sells two of the PLU: 2 × 1.50 = 3.00 TL.
                    form.m_txtInputData.Text = "2X8690000000011";
                    form.m_SalePluToolStripMenuItem.PerformClick();
                    Assert.Contains("SU 0.5 LT", Ticket(form));
                    Assert.Contains("TOPLAM    : 3.00 TL", Ticket(form));
                    PayRest(form);

                    // Reading an unknown PLU code is refused with 0x0803.
                    form.m_txtInputData.Text = "123";
                    form.m_pluReadMenuItem.PerformClick();
                    Assert.StartsWith("0x0803", form.m_lblErrorCode.Text);
                }
            });
        }

        [Fact]
        public void MatrahsizSumFollowsTheRadiosAndTheItemIsSoldOrQueued()
        {
            Ui.Run(() =>
            {
                using (GMPForm form = Ui.PairedForm())
                {
                    form.m_matrahsizMenuItem.PerformClick();
                    // The label sums the values of the checked radios; because the radios are
                    // exclusive, it goes from 4 to 2 instead of adding them.
                    Assert.True(form.groupBox9.Visible);
                    RadioButton[] radios = form.groupBox9.Controls.OfType<RadioButton>().ToArray();
                    radios.Single(r => r.Text == "MATRAHSIZ_TYPE_INVOICE_COLLECTION").Checked = true;
                    Assert.Equal("4", form.m_lblMatrahsizOptionSum.Text);
                    radios.Single(r => r.Text == "MATRAHSIZ_TYPE_MUAYANE").Checked = true;
                    Assert.Equal("2", form.m_lblMatrahsizOptionSum.Text);

                    // With no amount, the button only asks for one and opens no ticket.
                    Assert.Contains("Tutar Giriniz", Ui.Answer(() => form.m_btnCompleteMatrahsiz.PerformClick()).Single());
                    Assert.Equal("00000000", form.m_lblCurrentTransactionHandle.Text);

                    form.m_txtInputData.Text = "2500";
                    // With 2500 kuruş, the button asks for the TC No (answered with eleven digits)
                    // and sells 25.00 TL.
                    var seen = Ui.Answer(() => form.m_btnCompleteMatrahsiz.PerformClick(), "12345678901");
                    Assert.Contains("TC No", seen.Single());
                    Assert.Contains("TOPLAM    : 25.00 TL", Ticket(form));
                    PayRest(form);

                    form.m_rbBatchMode.Checked = true;
                    form.m_txtInputData.Text = "100";
                    // In batch mode the same steps queue prepare_ItemSale as the first command.
                    Ui.Answer(() => form.m_btnCompleteMatrahsiz.PerformClick(), "12345678901");
                    Assert.StartsWith("prepare_ItemSale", form.m_listBatchCommand.Items[0].ToString());
                }
            });
        }

        [Fact]
        public void CashPaymentLeavesTheRestOpenThenGivesChangeAndCloses()
        {
            Ui.Run(() =>
            {
                using (GMPForm form = Ui.PairedForm())
                {
                    Sell(form);
                    // Paying 40 kuruş against the 1.00 TL ticket leaves 0.60 TL open, so the
                    // handle stays nonzero.
                    form.m_txtInputData.Text = "40";
                    form.m_btnPaymentCash.PerformClick();
                    Assert.Contains("REMAIN : 0.60 TL", form.textBox1.Text);
                    Assert.NotEqual("00000000", form.m_lblCurrentTransactionHandle.Text);

                    long paper = Ui.PaperLength();
                    // Paying 100 against the remaining 0.60 gives 0.40 TL change and closes the
                    // ticket, which prints the footer message.
                    form.m_txtInputData.Text = "100";
                    form.m_btnPaymentCash.PerformClick();
                    Assert.Contains("CASHBACK : 0.40 TL", form.textBox1.Text);
                    Assert.Equal("00000000", form.m_lblCurrentTransactionHandle.Text);
                    Assert.Contains("TEŞEKKÜR EDERİZ", Ui.PaperSince(paper));

                    // in the chosen currency: 1.00 USD pays 32.50 TL of a 10.00 TL ticket
                    Sell(form, "", "1000");
                    paper = Ui.PaperLength();
                    // Change is 32.50 − 10.00 = 22.50 TL, printed after the NAKİT line that
                    // carries the USD amount.
                    form.m_comboBoxCurrency.SelectedIndex = 1;
                    form.m_txtInputData.Text = "100";
                    form.m_btnPaymentCash.PerformClick();
                    Assert.StartsWith("0x0000", form.m_lblErrorCode.Text);
                    Assert.Matches(@"NAKİT +\*32,50\n  USD 1,00\nPARA ÜSTÜ +\*22,50\n", Ui.PaperSince(paper));
                }
            });
        }

        [Fact]
        public void CardPaymentShowsTheBankOrItsError()
        {
            Ui.Run(() =>
            {
                using (GMPForm form = Ui.PairedForm())
                {
                    Sell(form);
                    // Sends a 1.00 TL card request (payAmount 100, currency 949) with BKM ID 99;
                    // it must fail with 0x0826 and add a "Banking Error" message.
                    ST_PAYMENT_REQUEST[] card = { new ST_PAYMENT_REQUEST { typeOfPayment = 4, bankBkmId = 99, payAmount = 100, payAmountCurrencyCode = 949 } };
                    Assert.Equal(0x0826, form.GetPaymentTest(card, 1));
                    Assert.Contains(form.m_lstBankErrorMessage.Items.Cast<string>(), s => s.StartsWith("Banking Error"));

                    // BKM ID 10 succeeds: the bank text and approval code appear, and the 1.00 TL
                    // payment closes the ticket.
                    card[0].bankBkmId = 10;
                    Assert.Equal(0, form.GetPaymentTest(card, 1));
                    Assert.Contains("ORNEK BANKASI", form.textBox1.Text);
                    Assert.Contains("ONAY KODU", form.textBox1.Text);
                    Assert.Equal("00000000", form.m_lblCurrentTransactionHandle.Text);
                }
            });
        }

        [Fact]
        public void JumpToEcrOptionSumFollowsTheBoxes()
        {
            Ui.Run(() =>
            {
                using (GMPForm form = Ui.PairedForm())
                {
                    // The boxes are found by caption anywhere under tabPage7, and the helper adds
                    // the "GMP3_OPTION_" prefix.
                    CheckBox[] boxes = Ui.All(form.tabPage7).OfType<CheckBox>().ToArray();
                    Func<string, CheckBox> box = text => boxes.Single(b => b.Text == "GMP3_OPTION_" + text);
                    box("RETURN_AFTER_SINGLE_PAYMENT").Checked = true;
                    box("DONT_ALLOW_VOID_ITEM").Checked = true;
                    // The label adds the value of each checked box: RETURN_AFTER_SINGLE_PAYMENT
                    // gives 2 and DONT_ALLOW_VOID_ITEM 16, so 18, then 16 once the first box is
                    // cleared.
                    Assert.Equal("18", form.m_lblOptionSum.Text);
                    box("RETURN_AFTER_SINGLE_PAYMENT").Checked = false;
                    Assert.Equal("16", form.m_lblOptionSum.Text);
                    box("DONT_ALLOW_NEW_PAYMENT").Checked = true;
                    // DONT_ALLOW_NEW_PAYMENT adds 134086656, and clearing it takes the same amount
                    // off again.
                    Assert.Equal((16 + 134086656).ToString(), form.m_lblOptionSum.Text);
                    box("DONT_ALLOW_NEW_PAYMENT").Checked = false;
                    Assert.Equal("16", form.m_lblOptionSum.Text);
                    // Ticking the cash-TL box, toggling DONT_ALLOW_NEW_PAYMENT on and off, then
                    // clearing the cash-TL box must still end at 16; this order must leave nothing
                    // behind in the sum.
                    box("DONT_ALLOW_NEW_PAYMENT_CASH_TL").Checked = true;
                    box("DONT_ALLOW_NEW_PAYMENT").Checked = true;
                    box("DONT_ALLOW_NEW_PAYMENT").Checked = false;
                    box("DONT_ALLOW_NEW_PAYMENT_CASH_TL").Checked = false;
                    Assert.Equal("16", form.m_lblOptionSum.Text);
                }
            });
        }

        [Fact]
        public void JumpToEcrTakesThePaymentOnTheEcrSide()
        {
            Ui.Run(() =>
            {
                using (GMPForm form = Ui.PairedForm())
                {
                    Sell(form);
                    // The single-payment jump lets the ECR take the whole 1.00 TL, so KALAN is
                    // 0.00 TL.
                    form.m_jumpToECRSinglePaymentMenuItem.PerformClick();
                    Assert.StartsWith("0x0000", form.m_lblErrorCode.Text);
                    Assert.Equal("TOPLAM : 1.00 TL\r\nKALAN : 0.00 TL", form.textBox1.Text);
                    Assert.Contains("ÖDENEN    : 1.00 TL", Ticket(form));
                    // After the ECR-side payment, the ticket is finished by hand: print before MF,
                    // print MF, then close the handle.
                    form.m_printBeforeMfMenuItem.PerformClick();
                    form.m_printMfMenuItem.PerformClick();
                    form.m_closeHandleMenuItem.PerformClick();
                    Assert.StartsWith("0x0000", form.m_lblErrorCode.Text);

                    form.tabControl1.SelectedTab = form.tabPage7;
                    // With no ticket open, the tab's button is refused with 0x0801; in batch mode
                    // it queues prepare_JumpToECR instead.
                    form.m_btnCompleteJumpToEcr.PerformClick();
                    Assert.StartsWith("0x0801", form.m_lblErrorCode.Text);
                    form.m_rbBatchMode.Checked = true;
                    form.m_btnCompleteJumpToEcr.PerformClick();
                    Assert.StartsWith("prepare_JumpToECR", form.m_listBatchCommand.Items[0].ToString());
                }
            });
        }

        [Fact]
        public void OptionFlagsAreSetOrQueued()
        {
            Ui.Run(() =>
            {
                using (GMPForm form = Ui.PairedForm())
                {
                    // department 1 at 0 %: a tax-free item asks for the exception code once flags are set
                    ST_DEPARTMENT[] depts = new ST_DEPARTMENT[12];
                    int total = 0, count = 0;
                    // Department 1's tax index is set to 0 on the ECR. tax is written back into
                    // depts before the try, so the finally restores the original index.
                    Json_GMPSmartDLL.FP3_GetDepartments(GMPForm.CurrentInterface, ref total, ref count, ref depts, 12);
                    byte tax = depts[0].u8TaxIndex;
                    depts[0].u8TaxIndex = 0;
                    Json_GMPSmartDLL.FP3_SetDepartments(GMPForm.CurrentInterface, ref depts, 12, "0000");
                    depts[0].u8TaxIndex = tax;
                    try
                    {
                        Ui.Answer(() => form.m_btnStartPairing.PerformClick(), Ui.Cancel);
                        form.m_OptionFlagsMenuItem.PerformClick();
                        // Option flags need an open ticket: they fail with 0x0801 before the sale
                        // and succeed after it.
                        Assert.StartsWith("0x0801", form.m_lblErrorCode.Text);
                        Sell(form);
                        form.m_OptionFlagsMenuItem.PerformClick();
                        Assert.StartsWith("0x0000", form.m_lblErrorCode.Text);
                        // With the flags set, ticking Tax Free for the 0 % department makes the
                        // sale show an "Exception Code" prompt.
                        form.m_chcTaxFreeActive.Checked = true;
                        Assert.StartsWith("Exception Code", Ui.Answer(() => Sell(form), "").Single());   // an empty code is sent as 0
                        PayRest(form);
                    }
                    finally { Json_GMPSmartDLL.FP3_SetDepartments(GMPForm.CurrentInterface, ref depts, 12, "0000"); }
                    // After the restore, batch mode only queues prepare_OptionFlags.
                    form.m_rbBatchMode.Checked = true;
                    form.m_OptionFlagsMenuItem.PerformClick();
                    Assert.StartsWith("prepare_OptionFlags", form.m_listBatchCommand.Items[0].ToString());
                }
            });
        }

        [Fact]
        public void TaxFreeTicketPrintsThePassenger()
        {
            Ui.Run(() =>
            {
                using (GMPForm form = Ui.PairedForm())
                {
                    long paper = Ui.PaperLength();
                    // Five answers fill five prompts in turn, and the passenger's names are then
                    // printed on the sold ticket.
                    var seen = Ui.Answer(() => form.m_taxFreeTicketMenuItem.PerformClick(), "AYSE", "YILMAZ", "U1234567", "BERLIN", "DE");
                    Assert.Equal(5, seen.Count);
                    Assert.StartsWith("0x0000", form.m_lblErrorCode.Text);
                    Sell(form);
                    PayRest(form);
                    Assert.Contains("YOLCU: AYSE YILMAZ", Ui.PaperSince(paper));

                    // Cancelling at the second prompt starts no ticket.
                    Ui.Answer(() => form.m_taxFreeTicketMenuItem.PerformClick(), "AYSE", Ui.Cancel);
                    Assert.Equal("00000000", form.m_lblCurrentTransactionHandle.Text);
                    form.m_rbBatchMode.Checked = true;
                    // In batch mode the same five answers queue prepare_SetTaxFree.
                    Ui.Answer(() => form.m_taxFreeTicketMenuItem.PerformClick(), "A", "B", "C", "D", "E");
                    Assert.StartsWith("prepare_SetTaxFree", form.m_listBatchCommand.Items[0].ToString());
                }
            });
        }

        [Fact]
        public void ParkingEntryTicketIsPrintedAndClosed()
        {
            Ui.Run(() =>
            {
                using (GMPForm form = Ui.PairedForm())
                {
                    long paper = Ui.PaperLength();
                    // The plate answer is printed, and the entry ticket closes without any payment
                    // step.
                    Ui.Answer(() => form.m_ParkingEntryMenuItem.PerformClick(), "06 XYZ 42");
                    Assert.StartsWith("0x0000", form.m_lblErrorCode.Text);
                    Assert.Contains("06 XYZ 42", Ui.PaperSince(paper));
                    Assert.Equal("00000000", form.m_lblCurrentTransactionHandle.Text);
                }
            });
        }

        [Fact]
        public void AdvanceAndPaymentReceiptsNeedAnAmountAndNoOpenTicket()
        {
            Ui.Run(() =>
            {
                using (GMPForm form = Ui.PairedForm())
                {
                    // Without an amount, the cash advance only shows a warning.
                    Assert.Contains("Enter an Amount!", Ui.Answer(() => form.m_cashAdvantageMenuItem.PerformClick()).Single());

                    form.m_txtInputData.Text = "1500";
                    form.m_cashAdvantageMenuItem.PerformClick();
                    Assert.Contains("TOPLAM    : 15.00 TL", Ticket(form));
                    form.m_txtInputData.Text = "700";
                    // A payment receipt cannot start while the 15.00 TL advance ticket is open.
                    Assert.Contains("already started", Ui.Answer(() => form.m_cashPaymentMenuItem.PerformClick()).Single());
                    PayRest(form);

                    form.m_txtInputData.Text = "700";
                    form.m_cashPaymentMenuItem.PerformClick();
                    Assert.Contains("TOPLAM    : 7.00 TL", Ticket(form));
                    PayRest(form);

                    form.m_txtInputData.Text = "2000";
                    // The customer advance asks three prompts (a name, an eleven-digit number and
                    // one left empty), then sells 20.00 TL.
                    var seen = Ui.Answer(() => form.m_CustomerAdvantageMenuItem.PerformClick(), "VELI CAN", "12345678901", "");
                    Assert.Equal(3, seen.Count);
                    Assert.Contains("TOPLAM    : 20.00 TL", Ticket(form));
                    PayRest(form);
                }
            });
        }

        [Fact]
        public void CurrentAccountChecksItsFieldsThenPrints()
        {
            Ui.Run(() =>
            {
                using (GMPForm form = Ui.PairedForm())
                {
                    form.cariHesapToolStripMenuItem.PerformClick();
                    Assert.Same(form.tabPage2, form.tabControl1.SelectedTab);
                    // send returns the one message the button showed, or null when there was none,
                    // which the checks below treat as the document being accepted.
                    Func<string> send = () => Ui.Answer(() => form.m_btnSendCariHesap.PerformClick()).SingleOrDefault();

                    // The fields are checked in order (amount, customer name, TCKN or VKN,
                    // document number), and filling each one moves the message on to the next.
                    Assert.Equal("Lütfen tutar giriniz!", send());
                    form.m_txtInputData.Text = "3000";
                    Assert.Equal("Lütfen Müşteri Adını giriniz!", send());
                    form.m_txtCariHesapCustName.Text = "ALI VELI";
                    Assert.Equal("Lütfen TCKN ya da VKN giriniz!", send());
                    form.m_txtCariHesapVKN.Text = "1234567890";
                    Assert.Equal("Lütfen Döküman Numarasını giriniz!", send());
                    form.m_txtCariHesapDokumanNo.Text = "A-1";
                    Assert.Null(send());
                    Assert.Contains("TOPLAM    : 30.00 TL", Ticket(form));
                    long paper = Ui.PaperLength();
                    PayRest(form);
                    Assert.Contains("ALI VELI", Ui.PaperSince(paper));

                    // batch mode queues the document with its customer
                    form.m_rbBatchMode.Checked = true;
                    // In batch mode the whole document is queued (open, sale, payment, print and
                    // close) and prints with its customer only when sent on the cable.
                    form.m_openHandleMenuItem.PerformClick();
                    form.m_txtInputData.Text = "3000";
                    Assert.Null(send());
                    form.m_btnPaymentCash.PerformClick();
                    form.m_printBeforeMfMenuItem.PerformClick();
                    form.m_printMfMenuItem.PerformClick();
                    form.m_closeHandleMenuItem.PerformClick();
                    paper = Ui.PaperLength();
                    form.tabControl1.SelectedTab = form.tabPage6;
                    form.m_btnSendOnCable.PerformClick();
                    Assert.StartsWith("0x0000", form.m_lblErrorCode.Text);
                    Assert.Contains("MÜŞTERİ: ALI VELI", Ui.PaperSince(paper));
                }
            });
        }

        [Fact]
        public void LoyaltyQueryGivesTheDiscountAndShowsTheCampaign()
        {
            Ui.Run(() =>
            {
                using (GMPForm form = Ui.PairedForm())
                {
                    form.tabControl1.SelectedTab = form.tabPage3;
                    // The loyalty query needs an open ticket, so it first only shows "Lütfen İşlem
                    // Başlatınız".
                    Assert.Contains("Lütfen İşlem Başlatınız", Ui.Answer(() => form.m_btnMusteriSorgu.PerformClick()).Single());
                    form.m_txtInputData.Text = "2X8690000000035";
                    form.m_SalePluToolStripMenuItem.PerformClick();

                    // Choosing two rows and the campaign code C-42 adds a SADAKAT line, and the
                    // reload then shows the 499.00 TL total.
                    Ui.Answer(() => form.m_btnMusteriSorgu.PerformClick(), Ui.Row(0), Ui.Row(2), "C-42");
                    Assert.StartsWith("0x0000", form.m_lblErrorCode.Text);
                    Assert.Contains("SADAKAT", Ticket(form));
                    form.m_btnReloadTransaction.PerformClick();
                    Assert.Contains("TOPLAM    : 499.00 TL", Ticket(form));

                    // The loyalty button shows groupBox17 on tabPage3 with the campaign, and keeps
                    // the sale controls visible so that another item can be sold.
                    Ui.Answer(() => form.m_btnLoyaltyIslem.PerformClick(), Ui.Row(0));
                    Assert.True(form.groupBox17.Visible);
                    Assert.Same(form.tabPage3, form.tabControl1.SelectedTab);
                    Assert.Contains("C-42", form.m_lblKampanya.Text);
                    Assert.True(form.m_txtPluBarcode.Visible && form.m_chcTaxFreeActive.Visible && form.m_chcTaxFreeActive2.Visible);
                    Sell(form);
                    PayRest(form);
                }
            });
        }

        [Fact]
        public void ChangedTaxRatesRemapTheDepartments()
        {
            Ui.Run(() =>
            {
                using (GMPForm form = Ui.PairedForm())
                {
                    ST_TAX_RATE[] rates = new ST_TAX_RATE[8];
                    ST_DEPARTMENT[] depts = new ST_DEPARTMENT[12];
                    int total = 0, count = 0;
                    Json_GMPSmartDLL.FP3_GetTaxRates(GMPForm.CurrentInterface, ref total, ref count, ref rates, 8);
                    Json_GMPSmartDLL.FP3_GetDepartments(GMPForm.CurrentInterface, ref total, ref count, ref depts, 12);
                    int first = depts[0].u8TaxIndex;
                    // other is the first of the eight slots whose rate differs from department 1's
                    // slot; First throws if all eight rates are equal.
                    int other = Enumerable.Range(0, 8).First(k => rates[k].taxRate != rates[first].taxRate);
                    // The baseline held department 1's rate in another slot: it must follow its rate.
                    GMPForm.stTaxRatesForStart = (ST_TAX_RATE[])rates.Clone();
                    // Swapping the two rates in the baseline and pointing department 1 at other
                    // means department 1's rate now lives in slot first, so the remap must move it
                    // back there.
                    GMPForm.stTaxRatesForStart[first].taxRate = rates[other].taxRate;
                    GMPForm.stTaxRatesForStart[other].taxRate = rates[first].taxRate;
                    // Only the tax indexes are copied; the other departments keep their indexes,
                    // so department 2 must not move.
                    GMPForm.stDepartmentsForStart = depts.Select(d => new ST_DEPARTMENT { u8TaxIndex = d.u8TaxIndex }).ToArray();
                    GMPForm.stDepartmentsForStart[0].u8TaxIndex = (byte)other;
                    try
                    {
                        // The sale finds the rates changed, confirms with OK, writes the
                        // departments with the password, and then sells.
                        var seen = Ui.Answer(() => form.DepartmentSaleForTaxTest(1), "OK", "0000");
                        Assert.Contains("KDV oranları değiştiği", seen[0]);
                        ST_DEPARTMENT[] now = new ST_DEPARTMENT[12];
                        Json_GMPSmartDLL.FP3_GetDepartments(GMPForm.CurrentInterface, ref total, ref count, ref now, 12);
                        Assert.Equal(first, now[0].u8TaxIndex);
                        Assert.Equal(depts[1].u8TaxIndex, now[1].u8TaxIndex);
                        PayRest(form);
                    }
                    finally
                    {
                        // Empties the baseline again and writes the original departments back to
                        // the ECR.
                        GMPForm.stTaxRatesForStart = new ST_TAX_RATE[8];
                        Json_GMPSmartDLL.FP3_SetDepartments(GMPForm.CurrentInterface, ref depts, 12, "0000");
                    }
                }
            });
        }
    }
}
