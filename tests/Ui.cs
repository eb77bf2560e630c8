using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using GmpSampleSim;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Runs the tests on one UI thread and answers the modal dialogs that the program opens.
    /// </summary>
    static class Ui
    {
        public static readonly object Cancel = new object();
        public static readonly string Paper = Path.Combine(Path.GetTempPath(), "gmp-tests-paper.txt");
        static Form host;

        static Ui()
        {
            Environment.SetEnvironmentVariable("GMP_STUB_PAPER", Paper);
        }

        /// <summary>
        /// The thread that runs the tests' windows; started again after a test ends the application.
        /// </summary>
        static void StartHost()
        {
            ManualResetEvent ready = new ManualResetEvent(false);
            Thread thread = new Thread(() =>
            {
                host = new Form { ShowInTaskbar = false, WindowState = FormWindowState.Minimized };
                host.Load += (s, e) => ready.Set();
                Application.Run(host);
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.WaitOne();
        }

        public static void Run(Action test)
        {
            Exception error = null;
            if (host == null || host.IsDisposed)
                StartHost();
            host.Invoke((Action)(() =>
            {
                try { test(); }
                catch (Exception ex) { error = ex; }
            }));
            if (error != null)
                throw new TargetInvocationException(error);
        }

        /// <summary>
        /// Runs action; each modal dialog it opens takes the next answer: a string typed into the
        /// dialog's first text box, an Action&lt;Form&gt; that fills it, or Cancel; then OK is
        /// pressed (Cancel for Cancel or when no answer is left). Returns the dialogs' texts.
        /// </summary>
        public static List<string> Answer(Action action, params object[] answers)
        {
            Queue<object> queue = new Queue<object>(answers);
            List<string> seen = new List<string>();
            HashSet<Form> answered = new HashSet<Form>();
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && !answered.Contains(f));
                if (dialog == null)
                    return;
                answered.Add(dialog);
                dialog.VisibleChanged += (s2, e2) => answered.Remove(dialog);   // shown again: answered again
                FieldInfo message = dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                seen.Add(message != null ? (string)message.GetValue(dialog)
                    : String.Join(" ", new[] { dialog.Text }.Concat(All(dialog).OfType<Label>().Select(l => l.Text))));
                object answer = queue.Count > 0 ? queue.Dequeue() : Cancel;
                DialogResult before = dialog.DialogResult;   // an answer may close the dialog itself
                if (answer is string && message == null)
                    All(dialog).OfType<TextBox>().First().Text = (string)answer;
                if (answer is Action<Form>)
                    ((Action<Form>)answer)(dialog);
                Button button = All(dialog).OfType<Button>().FirstOrDefault(b => b.Name == (answer == Cancel ? "btnCancel" : "btnOK"));
                if (button != null)
                    button.PerformClick();
                else if (dialog.DialogResult == before)
                    dialog.DialogResult = answer == Cancel ? DialogResult.Cancel : DialogResult.OK;
            };
            timer.Start();
            try { action(); }
            finally { timer.Dispose(); }
            return seen;
        }

        public static long PaperLength()
        {
            return File.Exists(Paper) ? new FileInfo(Paper).Length : 0;
        }

        /// <summary>
        /// What the ECR printed since the paper had the given length.
        /// </summary>
        public static string PaperSince(long position)
        {
            byte[] all = File.Exists(Paper) ? File.ReadAllBytes(Paper) : new byte[0];
            return System.Text.Encoding.UTF8.GetString(all, (int)position, all.Length - (int)position);
        }

        /// <summary>
        /// An answer that selects the row of the dialog's list.
        /// </summary>
        public static Action<Form> Row(int index)
        {
            return f => All(f).OfType<ListBox>().First().SelectedIndex = index;
        }

        public static IEnumerable<Control> All(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control child in All(c))
                    yield return child;
            }
        }

        /// <summary>
        /// The main window as Program.Main creates it, shown and paired with the ECR stand-in;
        /// an unfinished ticket left by an earlier test is voided.
        /// </summary>
        public static GMPForm PairedForm()
        {
            GMPForm form = new GMPForm();
            form.Show();
            Answer(() => form.m_btnStartPairing.PerformClick(), Cancel);
            Assert.StartsWith("0x0000", form.m_lblErrorCode.Text);
            return form;
        }
    }
}
