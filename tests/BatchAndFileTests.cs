/*
 * Xunit tests that drive a GMPForm through its controls and, by reflection, its private members,
 * then check the ticket list, the labels, the batch command list and the text returned by
 * Ui.PaperSince. The batch tests queue commands in batch mode, send them with m_btnSendOnCable and
 * read the result code appended to each line. The file tests write receipt XML into the form's
 * private watchFolder and pump the message loop until the file is renamed .done or .fail, then
 * check its content. The last test starts TsmStub.exe under mono, redirects the WCF sections to
 * the program's own config through ProgramConfig, and checks the ID and sign the form keeps.
 */
using System;
using System.Configuration;
using System.Configuration.Internal;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using GmpSampleSim;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Batch mode, receipt files from the watched folder, the unique ID from the web service.
    /// </summary>
    public class BatchAndFileTests
    {
        /// <summary>
        /// Flags for the form's private instance members reached by reflection: DepartmentSale,
        /// watchFolder and isCancelled.
        /// </summary>
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// Calls the private DepartmentSale with TTicketType.TProcessSale, 1, an empty string, the
        /// name, 1.0 and the price; the argument list must match that method's parameters in count
        /// and types or Invoke throws.
        /// </summary>
        static void DepartmentSale(GMPForm form, string name, double price)
        {
            typeof(GMPForm).GetMethod("DepartmentSale", Private).Invoke(form,
                new object[] { TTicketType.TProcessSale, 1, "", name, 1.0, price });
        }

        /// <summary>
        /// Text of every batch line, including the "-&gt; 0x...." result the form appends once the
        /// batch is sent.
        /// </summary>
        static string[] Batch(GMPForm form)
        {
            return form.m_listBatchCommand.Items.Cast<object>().Select(i => i.ToString()).ToArray();
        }

        [Fact]
        public void BatchIsListedThenSentAsOneAndClosesTheTicket()
        {
            Ui.Run(() =>
            {
                using (GMPForm form = Ui.PairedForm())
                {
                    // Paper mark taken before queuing, compared again below to show that queuing
                    // prints nothing.
                    long paper = Ui.PaperLength();
                    // Batch mode: the clicks that follow add lines to m_listBatchCommand instead
                    // of running.
                    form.m_rbBatchMode.Checked = true;
                    // One whole receipt; the cash input 2000 gives change 7.50 against the 12.50
                    // sale, so the amount is read in hundredths.
                    Action<string> queueReceipt = name =>
                    {
                        form.m_openHandleMenuItem.PerformClick();
                        form.ticketHeader_001.PerformClick();
                        DepartmentSale(form, name, 12.5);
                        form.m_txtInputData.Text = "2000";
                        form.m_btnPaymentCash.PerformClick();
                        form.m_printBeforeMfMenuItem.PerformClick();
                        form.m_printMfMenuItem.PerformClick();
                        form.m_closeHandleMenuItem.PerformClick();
                    };
                    queueReceipt("TOPLU URUN");

                    // Seven commands queued (the text assignment is not one) and the paper
                    // unchanged.
                    Assert.Equal(7, Batch(form).Length);
                    Assert.Equal(paper, Ui.PaperLength());

                    // PerformClick raises Click only when the button can be selected, which needs
                    // its tab shown.
                    form.tabControl1.SelectedTab = form.tabPage6;
                    form.m_btnSendOnCable.PerformClick();

                    // Every line must end in 0x0000 for the batch to have run through, and the
                    // error label shows the same.
                    Assert.All(Batch(form), line => Assert.EndsWith("-> 0x0000", line));
                    Assert.StartsWith("0x0000", form.m_lblErrorCode.Text);
                    string[] ticket = form.m_listTransaction.Items.Cast<string>().ToArray();
                    Assert.Contains(ticket, s => s.StartsWith("TOPLU URUN") && s.EndsWith("12.50"));
                    Assert.Contains("PARA ÜSTÜ : 7.50 TL", ticket);
                    // Handle back to zeros: the queued close ended the ticket.
                    Assert.Equal("00000000", form.m_lblCurrentTransactionHandle.Text);
                    Assert.Contains("TOPLU URUN", Ui.PaperSince(paper));

                    // a sent batch is not sent again; the next command starts a new batch
                    paper = Ui.PaperLength();
                    // Sending the already sent list again prints nothing and leaves its seven
                    // lines as they were.
                    form.m_btnSendOnCable.PerformClick();
                    Assert.Equal(paper, Ui.PaperLength());
                    Assert.Equal(7, Batch(form).Length);
                    // The first new command starts a fresh list, so none of the new lines carry a
                    // result yet.
                    queueReceipt("IKINCI FIS");
                    Assert.DoesNotContain(Batch(form), line => line.Contains("->"));
                    form.m_btnSendOnCable.PerformClick();
                    Assert.Equal(7, Batch(form).Count(line => line.EndsWith("-> 0x0000")));
                    // Exactly one receipt number on the new paper, from the second receipt only.
                    Assert.Single(Ui.PaperSince(paper).Split('\n'), line => line.StartsWith("FİŞ NO"));
                    Assert.Contains("IKINCI FIS", Ui.PaperSince(paper));

                    // In batch mode Fiş İptal is queued too, as the single prepare_VoidAll line.
                    form.btnCancelReceipt.PerformClick();
                    Assert.StartsWith("prepare_VoidAll", Batch(form).Single());
                }
            });
        }

        [Fact]
        public void BatchStopsAtTheFirstErrorAndKeepsTheTicketOpen()
        {
            Ui.Run(() =>
            {
                using (GMPForm form = Ui.PairedForm())
                {
                    form.m_rbBatchMode.Checked = true;
                    form.m_openHandleMenuItem.PerformClick();
                    form.m_txtInputData.Text = "500";
                    form.m_btnPaymentCash.PerformClick();   // a payment before any item
                    DepartmentSale(form, "SONRAKI", 1);
                    form.m_closeHandleMenuItem.PerformClick();

                    form.tabControl1.SelectedTab = form.tabPage6;
                    form.m_btnSendOnCable.PerformClick();

                    string[] lines = Batch(form);
                    // Opening the handle succeeds; the payment with no item before it gets a
                    // nonzero code.
                    Assert.EndsWith("-> 0x0000", lines[0]);
                    Assert.Matches("-> 0x(?!0000)[0-9A-F]{4}$", lines[1]);
                    // Lines after the failing one are never sent, so they carry no result.
                    Assert.DoesNotContain("->", lines[2] + lines[3]);
                    // The last six characters of the failing line, e.g. "0x1234", equal the first
                    // six of the error label.
                    Assert.Equal(lines[1].Substring(lines[1].Length - 6), form.m_lblErrorCode.Text.Substring(0, 6));
                    // The ticket stays open because the close command was never sent.
                    Assert.NotEqual("00000000", form.m_lblCurrentTransactionHandle.Text);

                    form.m_rbSingleMode.Checked = true;
                    Ui.Answer(() => form.m_btnStartPairing.PerformClick(), Ui.Cancel);   // voids it
                    Assert.Equal("00000000", form.m_lblCurrentTransactionHandle.Text);
                }
            });
        }

        // ------------------------------------------------------------ receipt files

        const string SaleXml =
            "<SalesCollection>\n" +
            "  <SalesType>{0}</SalesType>\n" +
            "  <Satirlar>\n" +
            "    <Satir><Name>{1} A</Name><Barcode>8690001</Barcode><DepartmentNo>1</DepartmentNo>" +
            "<Quantity>2</Quantity><Price>3.5</Price><BrutPrice>4</BrutPrice><AmountDecrease>1</AmountDecrease></Satir>\n" +
            "    <Satir><Name>{1} B</Name><Barcode>8690002</Barcode><DepartmentNo>2</DepartmentNo>" +
            "<Quantity>1</Quantity><Price>5</Price><BrutPrice>6</BrutPrice><AmountDecrease>0.5</AmountDecrease></Satir>\n" +
            "  </Satirlar>\n" +
            "  <AmountDecreaseAll>{2}</AmountDecreaseAll>\n" +
            "  <CashTotal>20</CashTotal>\n" +
            "</SalesCollection>\n";

        /// <summary>
        /// Runs the message loop in 50 ms steps until the condition holds or the time (20 s by
        /// default) is up; it returns either way, so callers assert the outcome themselves.
        /// </summary>
        static void Pump(Func<bool> until, int milliseconds = 20000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!until() && watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Writes the file into the folder the form watches (as the other program does) and waits
        /// until it is renamed .done or .fail; returns the new path.
        /// </summary>
        static string Drop(GMPForm form, string xml, string kind)
        {
            // Reads the private folder field so the file lands exactly where the form looks.
            string folder = (string)typeof(GMPForm).GetField("watchFolder", Private).GetValue(form);
            // Kind plus eight hex characters of a new GUID, e.g. satis-1a2b3c4d.xml, so repeated
            // drops in one test never share a name.
            string file = Path.Combine(folder, kind + "-" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".xml");
            File.WriteAllText(file, xml);
            // Only the extension changes when the form marks the file, so these two paths are the
            // outcomes waited for.
            string done = Path.ChangeExtension(file, ".done"), fail = Path.ChangeExtension(file, ".fail");
            Pump(() => File.Exists(done) || File.Exists(fail));
            Pump(() => false, 300);   // lets the late watcher events settle
            // On timeout the message lists the form's log lines to show where processing stopped.
            Assert.True(File.Exists(done) || File.Exists(fail), "no .done or .fail for " + file + "; log: " +
                string.Join(" | ", form.lblLog1.Items.Cast<ListViewItem>().Select(i => i.Text)));
            return File.Exists(done) ? done : fail;
        }

        static void AssertDone(string result)
        {
            // A successful file holds three lines: ZNo, FNo and a UniqueId of 48 hex digits;
            // deleting it keeps the folder clear for the next drop.
            Assert.EndsWith(".done", result);
            string text = File.ReadAllText(result);
            Assert.Matches(@"^ZNo=\d+\r?\nFNo=\d+\r?\nUniqueId=[0-9A-F]{48}$", text);
            File.Delete(result);
        }

        [Fact]
        public void SaleFileIsPrintedAndMarkedDone()
        {
            Ui.Run(() =>
            {
                using (GMPForm form = Ui.PairedForm())
                {
                    long paper = Ui.PaperLength();
                    // SaleXml slots: sales type, name prefix of both lines, and the whole-ticket
                    // discount; here a sale with no discount.
                    string result = Drop(form, string.Format(SaleXml, "satis", "DOSYA", 0), "satis");
                    AssertDone(result);
                    string printed = Ui.PaperSince(paper);
                    Assert.Contains("DOSYA A", printed);
                    Assert.Contains("DOSYA B", printed);
                    // Handle zeros again: the file's ticket was closed.
                    Assert.Equal("00000000", form.m_lblCurrentTransactionHandle.Text);

                    // paid by card with the bank chosen: an installment count above 9 asks again
                    form.chkBanka.Checked = true;
                    // Builds a dialog answer that types n into txtTaksit of the PaymentAppForm
                    // being shown.
                    Func<string, Action<Form>> installments = n => f => ((PaymentAppForm)f).txtTaksit.Text = n;
                    paper = Ui.PaperLength();
                    // Swapping CashTotal for CreditCardTotal 12 pays the file by card; the two
                    // answers go to the two dialogs in order, 12 then 3.
                    Ui.Answer(() => result = Drop(form, string.Format(SaleXml, "satis", "KART", 0).Replace("CashTotal>20</CashTotal", "CreditCardTotal>12</CreditCardTotal"), "kart"),
                        installments("12"), installments("3"));
                    AssertDone(result);
                    // Only the second, accepted answer reaches the paper.
                    Assert.Contains("TAKSİT: 3", Ui.PaperSince(paper));
                }
            });
        }

        [Fact]
        public void RefundFileIsPrintedAndMarkedDone()
        {
            Ui.Run(() =>
            {
                using (GMPForm form = Ui.PairedForm())
                {
                    long paper = Ui.PaperLength();
                    // Same two-line body, with iade as the sales type.
                    AssertDone(Drop(form, string.Format(SaleXml, "iade", "IADE", 0), "iade"));
                    Assert.Contains("IADE A", Ui.PaperSince(paper));
                }
            });
        }

        [Fact]
        public void InvoiceFileIsPrintedAndMarkedDone()
        {
            // An invoice file has no lines, only the invoice fields and a 150 total paid in cash.
            const string xml =
                "<SalesCollection><SalesType>fatura</SalesType><NationalId>12345678901</NationalId>" +
                "<TaxId>9876543210</TaxId><InvoiceId>FTR2024000123</InvoiceId><InvoiceType>1</InvoiceType>" +
                "<InvoiceDate>2024-05-01</InvoiceDate><Total>150</Total><CashTotal>150</CashTotal></SalesCollection>";
            Ui.Run(() =>
            {
                using (GMPForm form = Ui.PairedForm())
                {
                    long paper = Ui.PaperLength();
                    AssertDone(Drop(form, xml, "fatura"));
                    string printed = Ui.PaperSince(paper);
                    Assert.Contains("FATURA NO: FTR2024000123", printed);
                    // Printed amounts use a comma decimal separator, unlike the 12.50 in the
                    // ticket list of the batch test.
                    Assert.Contains("*150,00", printed);
                }
            });
        }

        [Fact]
        public void MalformedOrRefusedFileIsMarkedFail()
        {
            Ui.Run(() =>
            {
                using (GMPForm form = Ui.PairedForm())
                {
                    // Cut-off XML cannot be read into a SalesCollection, so the file gets .fail
                    // and the log shows Yazdırma Başarısız.
                    string result = Drop(form, "<SalesCollection><Satirlar>", "bozuk");
                    Assert.EndsWith(".fail", result);
                    Assert.Contains(form.lblLog1.Items.Cast<ListViewItem>(), i => i.Text.Contains("Yazdırma Başarısız"));
                    File.Delete(result);

                    // the ECR refuses to close a ticket paid short: its error text goes into the .fail file
                    result = Drop(form, string.Format(SaleXml, "satis", "EKSIK", 0).Replace(">20<", ">5<"), "eksik");
                    Assert.EndsWith(".fail", result);
                    // The .fail file starts with the ECR's nonzero code and a space, then its
                    // text.
                    Assert.Matches("^0x(?!0000)[0-9A-F]{4} ", File.ReadAllText(result));
                    File.Delete(result);

                    form.m_rbSingleMode.Checked = true;
                    Ui.Answer(() => form.m_btnStartPairing.PerformClick(), Ui.Cancel);   // voids the ticket left open
                    Assert.Equal("00000000", form.m_lblCurrentTransactionHandle.Text);

                    // a line the ECR refuses fails the file, though the rest is paid and closed
                    Environment.SetEnvironmentVariable("GMP_STUB_RECEIPT_LIMIT", "1000");
                    try { result = Drop(form, string.Format(SaleXml, "satis", "LIMIT", 0), "limit"); }
                    finally { Environment.SetEnvironmentVariable("GMP_STUB_RECEIPT_LIMIT", null); }
                    Assert.EndsWith(".fail", result);
                    // The file carries the refused line's code, not the 0x0000 of the later
                    // payment and close.
                    Assert.StartsWith("0x0813", File.ReadAllText(result));
                    File.Delete(result);
                }
            });
        }

        [Fact]
        public void GrossPriceFileDiscountsEachLineAndTheTicket()
        {
            Ui.Run(() =>
            {
                using (GMPForm form = Ui.PairedForm())
                {
                    // Receipt type index 1 makes the lines use BrutPrice with a per-line discount,
                    // as the printout below shows.
                    form.cmbFisTip.SelectedIndex = 1;
                    long paper = Ui.PaperLength();
                    // A whole-ticket discount of 0.5 fills the third slot.
                    AssertDone(Drop(form, string.Format(SaleXml, "satis", "BRUT", 0.5), "brut"));
                    string printed = Ui.PaperSince(paper);
                    // 2 x 4.00 - 1.00, 6.00 - 0.50, then 0.50 off the whole: 12.00 (lines count per packet)
                    Assert.Matches(@"BRUT A .*\*8,00\n.*\n  8690001\n +İNDİRİM +-1,00\nBRUT B .*\*6,00\n.*\n  8690002\n +İNDİRİM +-0,50\n", printed);
                    Assert.Matches(@"\nİNDİRİM +-0,50\n.*\nTOPLAM +\*12,00\n", printed);
                }
            });
        }

        [Fact]
        public void CancelFileWhilePrintingVoidsTheTicketAndMarksItFail()
        {
            Ui.Run(() =>
            {
                using (GMPForm form = Ui.PairedForm())
                {
                    string folder = (string)typeof(GMPForm).GetField("watchFolder", Private).GetValue(form);
                    // Private flag the form sets on seeing the cancel file; the handler below
                    // waits for it.
                    FieldInfo cancelled = typeof(GMPForm).GetField("isCancelled", Private);
                    bool dropped = false;
                    // the other program drops iptal.xml once the first line has reached the ECR
                    form.m_btnSendOnCable.Click += (s, e) =>
                    {
                        // Only the first send drops the file, so the handler cannot fire twice for
                        // one receipt.
                        if (dropped) return;
                        dropped = true;
                        File.WriteAllText(Path.Combine(folder, "iptal.xml"), "iptal");   // an empty file raises no Changed under Mono
                        // Added after the form's own Click handler, this runs after each send;
                        // holding the click until isCancelled is set (at most 5 s) keeps the
                        // second line from going out, so only IPTAL A is printed.
                        Stopwatch watch = Stopwatch.StartNew();
                        while (!(bool)cancelled.GetValue(form) && watch.ElapsedMilliseconds < 5000)
                            Thread.Sleep(20);
                    };
                    long paper = Ui.PaperLength();
                    try
                    {
                        // Wrapped so iptal.xml is removed even when an assert fails, and cannot
                        // cancel later files.
                        string result = Drop(form, string.Format(SaleXml, "satis", "IPTAL", 0), "iptal-test");
                        Assert.EndsWith(".fail", result);
                        File.Delete(result);
                    }
                    finally { File.Delete(Path.Combine(folder, "iptal.xml")); }
                    string printed = Ui.PaperSince(paper);
                    Assert.Contains("*** FİŞ İPTAL ***", printed);
                    Assert.Contains("IPTAL A", printed);
                    Assert.DoesNotContain("IPTAL B", printed);
                    Assert.Contains(form.lblLog1.Items.Cast<ListViewItem>(), i => i.Text.Contains("Fiş İptal Edildi"));
                    // The cancel both voided the ticket and marked the file .fail.
                    Assert.Equal("00000000", form.m_lblCurrentTransactionHandle.Text);

                    // with no file printing, Fiş İptal voids the open ticket
                    form.m_rbSingleMode.Checked = true;
                    // In single mode each sale runs at once, opening a ticket with two lines here.
                    DepartmentSale(form, "ELDEN A", 2);
                    DepartmentSale(form, "ELDEN B", 3);
                    paper = Ui.PaperLength();
                    form.btnCancelReceipt.PerformClick();
                    // The void prints its banner and then both lines that were on the ticket.
                    Assert.Matches(@"FİŞ İPTAL \*\*\*\nELDEN A .*\n.*\nELDEN B ", Ui.PaperSince(paper));
                    Assert.Equal("00000000", form.m_lblCurrentTransactionHandle.Text);
                    DepartmentSale(form, "YENI", 1);
                    Assert.NotEqual("00000000", form.m_lblCurrentTransactionHandle.Text);
                    // Item 1 of the new ticket is YENI, so the voided lines are gone from the
                    // list.
                    Assert.Equal("YENI", form.m_listTransaction.Items[1].ToString().Substring(0, 4));
                    // Voids the new ticket so the form ends with none open.
                    form.btnCancelReceipt.PerformClick();
                }
            });
        }

        // ------------------------------------------------------------ unique ID service

        [Fact]
        public void ServiceGivesAUniqueIdAndKeepsTheSign()
        {
            string here = Path.GetDirectoryName(typeof(BatchAndFileTests).Assembly.Location);   // tests/bin/<cfg>/net48
            // Same build configuration under stubs/tsm/bin: the parent folder's name gives it,
            // e.g. Debug leads to stubs/tsm/bin/Debug/net48/TsmStub.exe.
            string exe = Path.GetFullPath(Path.Combine(here, "..", "..", "..", "..", "stubs", "tsm", "bin",
                Path.GetFileName(Path.GetDirectoryName(here)), "net48", "TsmStub.exe"));
            Ui.Run(() =>
            {
                using (GMPForm form = Ui.PairedForm())
                using (new ProgramConfig())
                using (Process service = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\"")
                    { UseShellExecute = false, RedirectStandardOutput = true }))
                {
                    try
                    {
                        System.Threading.Tasks.Task<string> line;
                        // Reads output up to the listening line; each read waits at most 20 s, and
                        // the loop also ends at end of output, which the next assert reports as a
                        // failed start.
                        while ((line = service.StandardOutput.ReadLineAsync()).Wait(20000) && line.Result != null && !line.Result.Contains("listening")) { }
                        Assert.True(line.IsCompleted && line.Result != null, "TsmStub did not start");
                        form.tabControl1.SelectedTab = form.tabPage4;
                        // Branch code 1234; the error label must show OK 1234 followed by the
                        // response time.
                        form.m_txtServiceBranchCode.Text = "1234";
                        form.m_btnServiceComplete.PerformClick();

                        // Exactly one ID is listed, 48 hex digits, and label2 shows the same.
                        string id = form.m_lstUniqueID.Items.Cast<string>().Single();
                        Assert.Matches("^[0-9A-F]{48}$", id);
                        Assert.Equal(id, form.label2.Text);
                        Assert.Matches(@"^OK 1234 - Resp Time :\d+$", form.m_lblErrorCode.Text);
                        // The form keeps the 256-byte sign, and a sign of all zero bytes, as the
                        // error reply sends, fails this.
                        Assert.Equal(256, form.TsmSign.Length);
                        Assert.Contains(form.TsmSign, b => b != 0);
                    }
                    finally { service.Kill(); }
                }
            });
        }
    }

    /// <summary>
    /// Under the test runner the process's configuration is the runner's, so the WCF client would
    /// find no endpoint: while this lives, the system.serviceModel sections come from the
    /// program's own GmpSampleSim.exe.config, as when the program runs (Mono's
    /// ConfigurationManager.ChangeConfigurationSystem).
    /// </summary>
    sealed class ProgramConfig : IInternalConfigSystem, IDisposable
    {
        /// <summary>
        /// Mono's internal method that installs a configuration system and returns the one it
        /// replaced.
        /// </summary>
        static readonly MethodInfo Change = typeof(ConfigurationManager).GetMethod("ChangeConfigurationSystem", BindingFlags.NonPublic | BindingFlags.Static);
        readonly IInternalConfigSystem host;
        /// <summary>
        /// Opened once from the path of GMPForm's assembly, so it is the program's .exe.config
        /// beside it.
        /// </summary>
        readonly System.Configuration.Configuration program = ConfigurationManager.OpenExeConfiguration(typeof(GMPForm).Assembly.Location);

        /// <summary>
        /// Installs this object and keeps the system it replaced, which Dispose puts back; dispose
        /// before other tests read configuration.
        /// </summary>
        public ProgramConfig() { host = (IInternalConfigSystem)Change.Invoke(null, new object[] { this }); }
        public void Dispose() { Change.Invoke(null, new object[] { host }); }
        /// <summary>
        /// Only system.serviceModel sections are redirected; every other section still comes from
        /// the runner's configuration.
        /// </summary>
        public object GetSection(string name) { return name.StartsWith("system.serviceModel/") ? program.GetSection(name) : host.GetSection(name); }
        /// <summary>
        /// Refresh and user-config support pass through to the replaced system.
        /// </summary>
        public void RefreshConfig(string name) { host.RefreshConfig(name); }
        public bool SupportsUserConfig { get { return host.SupportsUserConfig; } }
    }
}
