/*
 * On load, this form fetches the journal into a 100-slot buffer with GMPForm's interface and
 * timeout. It adds one row per record, or shows the error text when the call returns non-zero.
 */
using System;
using System.Windows.Forms;

namespace GmpSampleSim
{
    /// <summary>
    /// Shows the transactions the ECR has recorded for the day.
    /// </summary>
    public partial class DBForm : Form
    {
        public DBForm()
        {
            InitializeComponent();
        }

        private void DBForm_Load(object sender, EventArgs e)
        {
            ST_JOURNAL_RECORD[] stRecords = new ST_JOURNAL_RECORD[100];
            int numberOfRecords = 0;

            uint result = Json_GMPSmartDLL.FP3_GetJournal(GMPForm.CurrentInterface, ref stRecords, ref numberOfRecords, GMPForm.TIMEOUT);
            if (result != 0)
            {
                lblError.Text = ErrorClass.DisplayErrorMessage(result);
                return;
            }

            // The loop is bounded by both the reported count and the buffer length, and it skips
            // null slots.
            for (int i = 0; stRecords != null && i < numberOfRecords && i < stRecords.Length; i++)
            {
                ST_JOURNAL_RECORD rec = stRecords[i];
                if (rec == null)
                    continue;
                // The amount is in hundredths, so 12345 shows as "123.45" and 5 as "0.05". The
                // unique id is shown as hex with no dashes, or left empty when it is null. A
                // ticket type that has no TTicketType name shows as its number.
                listView1.Items.Add(new ListViewItem(new string[] {
                    rec.ZNo.ToString(),
                    rec.FNo.ToString(),
                    ((TTicketType)rec.ticketType).ToString(),
                    String.Format("{0}.{1:00}", rec.amount / 100, rec.amount % 100),
                    rec.uniqueId == null ? "" : BitConverter.ToString(rec.uniqueId).Replace("-", ""),
                    rec.dateTime }));
            }
        }
    }
}
