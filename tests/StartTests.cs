/*
 * Covers the start of a fresh GMPForm, pairing with and without an open ticket, the pairing status
 * query, and the clear and close buttons. SendEnter is shared with SaleTests: it calls the form's
 * private barcode KeyPress handler through reflection with a carriage return, the same path as
 * pressing Enter in that box.
 */
using System.Linq;
using System.Windows.Forms;
using GmpSampleSim;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void StartChoosesTheInterfaceAndPairingReadsTheTables()
        {
            Ui.Run(() =>
            {
                using (GMPForm form = new GMPForm())
                {
                    form.Show();
                    // Showing the form picks an interface and fills the eight-character processing
                    // date, while the currency combo stays empty until pairing reads the tables.
                    Assert.NotEqual(0u, GMPForm.CurrentInterface);
                    Assert.Equal(8, form.m_lblProcDate.Text.Length);
                    Assert.Empty(form.m_comboBoxCurrency.Items);

                    Ui.Answer(() => form.m_btnStartPairing.PerformClick(), Ui.Cancel);

                    Assert.StartsWith("0x0000", form.m_lblErrorCode.Text);
                    Assert.StartsWith("949", form.m_comboBoxCurrency.Items[0].ToString());
                    Assert.Contains(form.lblLog1.Items.Cast<ListViewItem>(), i => i.Text.Contains("ÖKC"));
                    Assert.Equal("00000000", form.m_lblCurrentTransactionHandle.Text);
                }
            });
        }

        [Fact]
        public void PairingOffersTheUnfinishedTicketForReload()
        {
            Ui.Run(() =>
            {
                using (GMPForm form = Ui.PairedForm())
                {
                    // A barcode of "1" opens a ticket whose handle must survive a second pairing;
                    // that pairing reports the unfinished ticket and, on OK, reloads it with its
                    // TOPLAM line.
                    form.m_txtPluBarcode.Text = "1";
                    form.m_txtPluBarcode.Focus();
                    Ui.Answer(() => SendEnter(form));
                    string handle = form.m_lblCurrentTransactionHandle.Text;

                    var seen = Ui.Answer(() => form.m_btnStartPairing.PerformClick(), "OK");

                    Assert.Contains(seen, s => s.Contains("Tamamlanmamış"));
                    Assert.Equal(handle, form.m_lblCurrentTransactionHandle.Text);
                    Assert.Contains(form.m_listTransaction.Items.Cast<string>(), s => s.StartsWith("TOPLAM"));
                }
            });
        }

        internal static void SendEnter(GMPForm form)
        {
            typeof(GMPForm).GetMethod("m_txtPluBarcode_KeyPress", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(form, new object[] { form.m_txtPluBarcode, new KeyPressEventArgs('\r') });
        }

        [Fact]
        public void PairingStatusIsShown()
        {
            Ui.Run(() =>
            {
                using (GMPForm form = Ui.PairedForm())
                {
                    var seen = Ui.Answer(() => form.checkInterfacePairingStatusToolStripMenuItem.PerformClick(), "OK");
                    Assert.Contains("Eşleşme yapılmış", seen.Single());
                }
            });
        }

        [Fact]
        public void LogIsClearedAndTheProgramCloses()
        {
            Ui.Run(() =>
            {
                // There is no using block here because the close button disposes the form, which
                // the test checks.
                GMPForm form = Ui.PairedForm();
                Assert.NotEmpty(form.lblLog1.Items);
                form.btnClear.PerformClick();
                Assert.Empty(form.lblLog1.Items);
                form.btnClose.PerformClick();
                Assert.True(form.IsDisposed);
            });
        }
    }
}
