/*
 * Tests the paired form's table, report and function screens, bitmap files, user messages and test
 * dialog. Each test runs on a fresh paired form through WithForm. Function opens the function tab,
 * checks a radio, clicks the function button and passes the given answers on. Printed brackets an
 * action with two paper positions. Answers are strings, row choices, Ui.Cancel, or Action<Form>
 * callbacks, such as Keep, that read or fill the open dialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using GmpSampleSim;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tables, reports and functions, bitmap files, user messages, the test dialog.
    /// </summary>
    public class TablesAndFunctionTests
    {
        static readonly Action<Form> Keep = f => { };   // the dialog as it opened, then OK

        /// <summary>What the ECR printed while action ran.</summary>
        static string Printed(Action action)
        {
            long start = Ui.PaperLength();
            action();
            return Ui.PaperSince(start);
        }

        /// <summary>Runs the radio's function from the function tab, answering its dialogs.</summary>
        static List<string> Function(GMPForm form, RadioButton radio, params object[] answers)
        {
            form.m_functionMessageMenuItem.PerformClick();
            radio.Checked = true;
            return Ui.Answer(() => form.m_btnFunctionMessage.PerformClick(), answers);
        }

        static void WithForm(Action<GMPForm> test)
        {
            Ui.Run(() =>
            {
                using (GMPForm form = Ui.PairedForm())
                    test(form);
            });
        }

        static void Ok(GMPForm form)
        {
            Assert.StartsWith("0x0000", form.m_lblErrorCode.Text);
        }

        static string Shown(GMPForm form)
        {
            return String.Join("\n", form.m_listTransaction.Items.Cast<object>());
        }

        [Fact]
        public void TicketHeaderIsEditedAndWrittenWithThePassword()
        {
            WithForm(form =>
            {
                // The tick-based suffix makes the name differ from any header left by an earlier
                // run.
                string name = "MAGAZA " + DateTime.Now.Ticks % 1000000;
                List<object> answers = new List<object> { name };
                // The name goes into the first field, the next nine dialogs are kept as they are,
                // then come OK and the password: twelve prompts in all, the eleventh reporting 50
                // free header slots.
                answers.AddRange(Enumerable.Repeat<object>(Keep, 9));
                answers.AddRange(new object[] { "OK", "0000" });
                List<string> seen = null;
                string paper = Printed(() => seen = Ui.Answer(() => form.m_getSetTicketHeaderMenuItem.PerformClick(), answers.ToArray()));

                Ok(form);
                Assert.Equal(12, seen.Count);
                Assert.StartsWith("Total Space to SET Ticket Header = 50", seen[10]);
                Assert.Contains(name, paper);
                Assert.Contains("www.ornek.com.tr", paper);

                // Reopening the editor and cancelling reads back the first text box, proving that
                // the write was stored.
                string read = null;
                Ui.Answer(() => form.m_getSetTicketHeaderMenuItem.PerformClick(),
                    (Action<Form>)(f => read = Ui.All(f).OfType<TextBox>().First().Text), Ui.Cancel);
                Assert.Equal(name, read);
            });
        }

        [Fact]
        public void TaxRatesAndDepartmentsAreShownAndTheEditedGridWritten()
        {
            WithForm(form =>
            {
                form.m_TaxAndDeptMenuItem.PerformClick();
                Assert.Same(form.tabPage10, form.tabControl1.SelectedTab);
                Assert.Equal(8, form.m_listTax.Items.Count);
                Assert.Equal("%18.00", form.m_listTax.Items[3].SubItems[1].Text);
                Assert.Equal(12, form.dataGridView1.Rows.Count);
                Assert.Equal("EKMEK", form.dataGridView1.Rows[1].Cells[1].Value);

                // Department 11's name is changed, written with the password (it prints as "11
                // TEST REYON"), then set back the same way so later tests see the original table.
                string old = (string)form.dataGridView1.Rows[10].Cells[1].Value;
                form.dataGridView1.Rows[10].Cells[1].Value = "TEST REYON";
                string paper = Printed(() => Ui.Answer(() => form.m_btnTaxAndDeptComplete.PerformClick(), "0000"));
                Ok(form);
                Assert.Contains("11 TEST REYON", paper);

                form.m_TaxAndDeptMenuItem.PerformClick();
                Assert.Equal("TEST REYON", form.dataGridView1.Rows[10].Cells[1].Value);
                form.dataGridView1.Rows[10].Cells[1].Value = old;
                Ui.Answer(() => form.m_btnTaxAndDeptComplete.PerformClick(), "0000");
                Ok(form);
            });
        }

        [Fact]
        public void CurrencyAndCashierTablesAreShown()
        {
            WithForm(form =>
            {
                // The combo is cleared first, so its four entries come from reading the currency
                // table alone, with "949 TL" first and selected.
                form.m_comboBoxCurrency.Items.Clear();
                form.m_currencyTableMenuItem.PerformClick();
                Assert.Equal(4, form.m_comboBoxCurrency.Items.Count);
                Assert.Equal("949 TL", form.m_comboBoxCurrency.Items[0]);
                Assert.Equal("949 TL", form.m_comboBoxCurrency.Text);

                string[] cashiers = null;
                Ui.Answer(() => form.m_cashierTableMenuItem.PerformClick(),
                    (Action<Form>)(f => cashiers = Ui.All(f).OfType<ListBox>().First().Items.Cast<string>().ToArray()));
                Assert.Equal(new[] { "1 - KASIYER 1", "2 - KASIYER 2", "3 - YONETICI" }, cashiers);
            });
        }

        [Fact]
        public void TransactionsListTheClosedTicketsOfTheDay()
        {
            WithForm(form =>
            {
                // A 12.34 TL cash advance is paid exactly, which closes the ticket so that it is
                // the last closed transaction.
                form.m_txtInputData.Text = "1234";
                form.m_cashAdvantageMenuItem.PerformClick();
                form.m_txtInputData.Text = "1234";
                form.m_btnPaymentCash.PerformClick();
                Ok(form);
                Assert.Equal("00000000", form.m_lblCurrentTransactionHandle.Text);

                ListViewItem last = null;
                Ui.Answer(() => form.m_transactionsMenuItem.PerformClick(),
                    (Action<Form>)(f => last = Ui.All(f).OfType<ListView>().First().Items.Cast<ListViewItem>().Last()));
                Assert.Equal("TKasaAvans", last.SubItems[2].Text);
                Assert.Equal("12.34", last.SubItems[3].Text);
                // The fifth column holds a 48-character unique ID, and the first column's number
                // is the Z number that the transaction list also shows.
                Assert.Equal(48, last.SubItems[4].Text.Length);
                Assert.Contains("Z NO : " + last.Text, Shown(form));
            });
        }

        [Fact]
        public void EkuInfoIsListedDecoded()
        {
            WithForm(form =>
            {
                form.m_listTransaction.Items.Clear();
                // The list is cleared first so the decoded EKU lines are the only ones checked.
                form.m_ekuInfoMenuItem.PerformClick();
                Ok(form);
                string shown = Shown(form);
                Assert.Contains("SW VERS     : STANDIN 1.0", shown);
                Assert.Contains("HW S/N      : JHWE20000079", shown);
                Assert.Contains("HEADER FREE: ", shown);
            });
        }

        [Fact]
        public void CardIsReadAndShown()
        {
            WithForm(form =>
            {
                form.textBox1.Text = "";
                form.m_readCardMenuItem.PerformClick();
                Ok(form);
                // The card number is shown masked after its first six digits.
                Assert.StartsWith("CARD NO : 4007 12** ****", form.textBox1.Text);
                Assert.Contains("CARD HOLDER NAME : KART SAHIBI", form.textBox1.Text);
            });
        }

        [Fact]
        public void FunctionTabPrintsTheXReportWithThePassword()
        {
            WithForm(form =>
            {
                List<string> seen = null;
                // The X report asks only for the supervisor password, so exactly one prompt is
                // seen.
                string paper = Printed(() => seen = Function(form, form.m_rbFunction03, "0000"));
                Assert.Same(form.tabPage9, form.tabControl1.SelectedTab);
                Ok(form);
                Assert.Single(seen);
                Assert.Contains("X RAPORU", paper);
            });
        }

        [Fact]
        public void ZReportIsShownAndStartsANewDay()
        {
            WithForm(form =>
            {
                string paper = Printed(() => Function(form, form.m_rbFunction07, "0000"));
                Ok(form);
                Assert.Equal("*** Z REPORT ***", form.m_listTransaction.Items[0]);
                Assert.Contains("Z RAPORU", paper);
                // Item 1 reads "Z NO   : n", Substring(9) drops that nine-character prefix, and
                // the next Z report must carry n + 1.
                uint zNo = uint.Parse(((string)form.m_listTransaction.Items[1]).Substring(9));

                Function(form, form.m_rbFunction07, "0000");
                Ok(form);
                Assert.Equal("Z NO   : " + (zNo + 1), form.m_listTransaction.Items[1]);
            });
        }

        [Fact]
        public void ReportRangesAndTheTickedDateRangeAreSent()
        {
            WithForm(form =>
            {
                form.m_txtInputData.Text = "4321";
                form.m_cashAdvantageMenuItem.PerformClick();
                form.m_txtInputData.Text = "4321";
                string receipt = Printed(() => form.m_btnPaymentCash.PerformClick());
                // The receipt number is cut from the printed text after "FİŞ NO: " up to the next
                // space, then used as both ends of the range.
                string fNo = receipt.Split(new[] { "FİŞ NO: " }, StringSplitOptions.None)[1].Split(' ')[0];

                form.m_FNo_Start.Text = form.m_FNo_Finish.Text = fNo;
                string paper = Printed(() => Function(form, form.m_rbFunction23, "0000"));
                Ok(form);
                Assert.Contains("EKÜ RAPORU (KOPYA)", paper);
                Assert.Contains("43,21", paper);

                // Function 22 with no dates is refused with 0x0802. Ticking checkBox1 enables the
                // date pickers, and a range covering all of today then finds the 43,21 receipt.
                Function(form, form.m_rbFunction22, "0000");
                Assert.StartsWith("0x0802", form.m_lblErrorCode.Text);

                form.checkBox1.Checked = true;
                Assert.True(form.m_Date_Start.Enabled && form.m_Date_Finish.Enabled);
                form.m_Date_Start.Value = DateTime.Today;
                form.m_Date_Finish.Value = DateTime.Today.AddDays(1).AddMinutes(-1);
                paper = Printed(() => Function(form, form.m_rbFunction22, "0000"));
                Ok(form);
                Assert.Contains("43,21", paper);
            });
        }

        [Fact]
        public void DrawerBankEndOfDayAndParameterLoadsArePrinted()
        {
            WithForm(form =>
            {
                Assert.Contains("ÇEKMECE AÇILDI", Printed(() => Function(form, form.m_rbFunction12)));
                Ok(form);
                List<string> seen = null;
                // Bank end of day asks for one BKM ID, answered with 0.
                Assert.Contains("BANKA GÜN SONU", Printed(() => seen = Function(form, form.m_rbFunction15, "0")));
                Ok(form);
                Assert.StartsWith("BKM ID", seen.Single());
                Assert.Contains("BANKA PARAMETRELERİ YÜKLENDİ", Printed(() => Function(form, form.m_rbFunction16)));
                Ok(form);
                Assert.Contains("ÖKC PARAMETRELERİ YÜKLENDİ", Printed(() => Function(form, form.m_rbFunction01)));
                Ok(form);
            });
        }

        [Fact]
        public void BankRefundIndexSetsTheSubtypeAndItsPrompts()
        {
            // PaymentRefundForm index -> subtype, and the prompts that subtype asks between the
            // refund form and the terminal ID.
            var cases = new[] {
                new { Sub = 6, Prompt = "İade Parametreleri (BKM ID 10)", Answers = new object[] { Keep } },
                new { Sub = 4, Prompt = "LOYALTY AMOUNT TO REFUND", Answers = new object[] { "250" } },
                new { Sub = 5, Prompt = "Taksit Sayısı", Answers = new object[] { "3", "0" } },
                new { Sub = 7, Prompt = "İade Parametreleri (BKM ID 10)", Answers = new object[] { Keep } },
                new { Sub = 8, Prompt = "İade Parametreleri (BKM ID 10)", Answers = new object[] { Keep } } };
            WithForm(form =>
            {
                for (int index = 0; index < cases.Length; index++)
                {
                    form.m_txtInputData.Text = "5000";
                    // Each run answers bank row 0, keeps the form, picks the refund index, gives
                    // the subtype's own prompts, then the terminal ID. So seen[3] is the first
                    // subtype prompt, and the printed "17/sub" line shows the subtype chosen for
                    // that index.
                    object[] answers = new object[] { Ui.Row(0), Keep, Ui.Row(index) }.Concat(cases[index].Answers).Concat(new object[] { "TERM0001" }).ToArray();
                    List<string> seen = null;
                    string paper = Printed(() => seen = Function(form, form.m_rbFunction17, answers));

                    Ok(form);
                    Assert.Equal(answers.Length, seen.Count);
                    Assert.StartsWith(cases[index].Prompt, seen[3]);
                    Assert.StartsWith("TERMINAL ID", seen.Last());
                    Assert.Contains("BANKA İADE", paper);
                    Assert.Contains("17/" + cases[index].Sub + "\n", paper);
                    Assert.Contains("TERMİNAL: TERM0001", paper);
                }
            });
        }

        [Fact]
        public void BankCancelAndVasRefundArePrinted()
        {
            WithForm(form =>
            {
                form.m_txtInputData.Text = "900";
                // The cancel takes bank row 1, a terminal ID and two numbers, which print as
                // "7/42".
                string paper = Printed(() => Function(form, form.m_rbFunction28, Ui.Row(1), "TERM0002", "7", "42"));
                Ok(form);
                Assert.Contains("DENEME BANKASI", paper);
                Assert.Contains("BANKA İPTAL", paper);
                Assert.Contains("7/42\n", paper);

                form.m_txtInputData.Text = "700";
                List<string> seen = null;
                // The VAS refund picks application row 0, service row 2, a provision code and row
                // 2 again, then prints the 7,00 TL refund with "8/0".
                paper = Printed(() => seen = Function(form, form.m_rbFunction36, Ui.Row(0), Ui.Row(2), "PRV123", Ui.Row(2)));
                Ok(form);
                Assert.Equal(4, seen.Count);
                Assert.Contains("ÖDEME UYGULAMASI İADE", paper);
                Assert.Contains("PROVİZYON: PRV123", paper);
                Assert.Contains("8/0\n", paper);
                Assert.Contains("TL 7,00", paper);

                // an application without services; OK with no row chosen
                Assert.Equal("", Printed(() => Function(form, form.m_rbFunction36, Ui.Row(1))));
                Assert.StartsWith("0x0803", form.m_lblErrorCode.Text);
                // With no service chosen, or no bank chosen, the last message names what is
                // missing.
                Assert.Equal("Lütfen Servis Seçiniz", Function(form, form.m_rbFunction36, Ui.Row(0), Keep).Last());
                Assert.Equal("Select BANK first...", Function(form, form.m_rbFunction28, Keep).Last());
            });
        }

        [Fact]
        public void RefundCancelAndVasRefundAskForAnAmount()
        {
            WithForm(form =>
            {
                // The error label is emptied before each run, so a still-empty label shows that an
                // empty amount only brings up "Tutar Girin..." and reaches no ECR call.
                foreach (RadioButton radio in new[] { form.m_rbFunction17, form.m_rbFunction28, form.m_rbFunction36 })
                {
                    form.m_txtInputData.Text = "";
                    form.m_lblErrorCode.Text = "";
                    List<string> seen = null;
                    Assert.Equal("", Printed(() => seen = Function(form, radio, "OK")));
                    Assert.Equal(new[] { "Tutar Girin..." }, seen);
                    Assert.Equal("", form.m_lblErrorCode.Text);
                }
            });
        }

        [Fact]
        public void WrongOrEmptySupervisorPasswordIsRefused()
        {
            WithForm(form =>
            {
                // A wrong password is refused by the ECR with 0x0830 and prints nothing.
                Assert.Equal("", Printed(() => Function(form, form.m_rbFunction03, "1234")));
                Assert.StartsWith("0x0830", form.m_lblErrorCode.Text);
                Assert.Equal("", Printed(() => Function(form, form.m_rbFunction03, Ui.Cancel)));
                Ok(form);   // no password: nothing is asked of the ECR

                form.m_listTransaction.Items.Clear();
                // For the Z report, cancelling the password is refused with 0x0830, and no report
                // lines are added.
                Assert.Equal("", Printed(() => Function(form, form.m_rbFunction07, Ui.Cancel)));
                Assert.StartsWith("0x0830", form.m_lblErrorCode.Text);
                Assert.Empty(form.m_listTransaction.Items);

                form.m_TaxAndDeptMenuItem.PerformClick();
                form.dataGridView1.Rows[10].Cells[1].Value = "YANLIS SIFRE";
                // For the tax and department write, a wrong password gives 0x0830 and cancelling
                // gives 0xF00B; in both cases the edited name is never written.
                Assert.Equal("", Printed(() => Ui.Answer(() => form.m_btnTaxAndDeptComplete.PerformClick(), "1234")));
                Assert.StartsWith("0x0830", form.m_lblErrorCode.Text);
                Assert.Equal("", Printed(() => Ui.Answer(() => form.m_btnTaxAndDeptComplete.PerformClick(), Ui.Cancel)));
                Assert.StartsWith("0xF00B", form.m_lblErrorCode.Text);
                form.m_TaxAndDeptMenuItem.PerformClick();
                Assert.NotEqual("YANLIS SIFRE", form.dataGridView1.Rows[10].Cells[1].Value);
            });
        }

        [Fact]
        public void BitmapDirectoryIsListedAndAFileWrittenInChunks()
        {
            string dir = Path.Combine(Path.GetTempPath(), "gmp-tests-bitmap");
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "LOGO" + DateTime.Now.Ticks % 100000 + ".BMP");
            // A 2500-byte file forces the download to go in chunks, and the listing shows its name
            // followed by its size.
            File.WriteAllBytes(file, Enumerable.Range(0, 2500).Select(i => (byte)i).ToArray());
            string listed = Path.GetFileName(file) + " 2500";
            WithForm(form =>
            {
                form.tabControl1.SelectedTab = form.tabPage11;
                form.m_btnGetBitmapFiles.PerformClick();
                Ok(form);
                // Trailing NUL padding is removed before the caption is compared.
                Assert.Equal("BITMAP", form.m_btnGetBitmapFiles.Text.TrimEnd('\0'));
                Assert.Contains("LOGO.BMP 94", form.m_ListBitmapFiles.Items.Cast<string>());

                // open sets the file name in the dialog's plain ComboBox that starts empty, then
                // clicks Open.
                Func<string, Action<Form>> open = name => f =>
                {
                    Ui.All(f).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.Text == "").Text = name;
                    Ui.All(f).OfType<Button>().First(b => b.Text == "Open").PerformClick();
                };
                // a name that does not exist: the dialog says so and stays open until cancelled
                string warning = null;
                Ui.Answer(() => form.m_btnDownloadBitmapFiles.PerformClick(), (Action<Form>)(f =>
                {
                    // While the dialog tries the missing name, a 50 ms timer records and closes
                    // any other modal message; if one came, the file dialog is cancelled.
                    using (Timer answer = new Timer { Interval = 50, Enabled = true })
                    {
                        answer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(m => m.Modal && m != f).ToList()
                            .ForEach(m => { warning = m.Text; m.DialogResult = DialogResult.OK; });
                        open(file + ".YOK")(f);
                    }
                    if (warning != null)
                        f.DialogResult = DialogResult.Cancel;
                }));
                Assert.NotNull(warning);
                List<string> seen = Ui.Answer(() => form.m_btnDownloadBitmapFiles.PerformClick(), open(file));
                Assert.StartsWith("Bitmap Dosyası Seçiniz..", seen.Single());
                Ok(form);
                Assert.Equal("Download Status 100", form.Text);
                Assert.Contains(listed, form.m_ListBitmapFiles.Items.Cast<string>());

                form.m_btnRemoveBitmapFiles.PerformClick();   // no selection: nothing removed
                Assert.Contains(listed, form.m_ListBitmapFiles.Items.Cast<string>());
                form.m_ListBitmapFiles.SelectedItem = listed;
                form.m_lblErrorCode.Text = "";
                form.m_btnRemoveBitmapFiles.PerformClick();
                Ok(form);
                // After the removal, the uploaded file is gone from the listing while the LOGO.BMP
                // entry stays.
                form.m_btnGetBitmapFiles.PerformClick();
                Assert.DoesNotContain(listed, form.m_ListBitmapFiles.Items.Cast<string>());
                Assert.Contains("LOGO.BMP 94", form.m_ListBitmapFiles.Items.Cast<string>());
            });
        }

        [Fact]
        public void SelectedUserMessageLinesAreRemoved()
        {
            WithForm(form =>
            {
                form.m_userMessageMenuItem.PerformClick();
                Assert.Same(form.tabPage8, form.tabControl1.SelectedTab);
                Assert.Equal(3, form.m_lstUserMessage.Items.Count);
                // Selecting the second line removes it at once, leaving the other two lines in
                // order.
                form.m_lstUserMessage.SetSelected(1, true);
                Assert.Equal(new[] { "TEŞEKKÜR EDERİZ", "İYİ GÜNLER" }, form.m_lstUserMessage.Items.Cast<string>());
            });
        }

        [Fact]
        public void TestDialogSellsAndPays()
        {
            WithForm(form =>
            {
                form.tabControl1.SelectedTab = form.tabPage3;
                List<string> results = new List<string>();
                // Runs the dialog's department sale, taxed sale and payment buttons with 200 each;
                // every result label must read "Sonuç: 0", and the ticket ends closed with 2.00 TL
                // paid.
                Ui.Answer(() => form.button2.PerformClick(), (Action<Form>)(f =>
                {
                    Label result = Ui.All(f).OfType<Label>().First(l => l.Name == "lblResult");
                    foreach (string name in new[] { "btnDeptSale", "btnDeptSaleTax", "btnPayment" })
                    {
                        Ui.All(f).OfType<TextBox>().First().Text = "200";
                        Ui.All(f).OfType<Button>().First(b => b.Name == name).PerformClick();
                        results.Add(result.Text);
                    }
                }));
                Assert.Equal(new[] { "Sonuç: 0", "Sonuç: 0", "Sonuç: 0" }, results);
                Ok(form);
                Assert.Equal("00000000", form.m_lblCurrentTransactionHandle.Text);
                Assert.Contains("TOPLAM    : 2.00 TL", Shown(form));
                Assert.Contains("ÖDENEN    : 2.00 TL", Shown(form));
            });
        }
    }
}
