/*
 * Drives the ECR through GMPSmartDLL from a Windows Forms window. Each ticket step either runs at
 * once on the current interface's foreground transaction, or is encoded into a batch list that a
 * later click sends in one FP3_MultipleCommand call. Open transaction handles are tracked per
 * interface in trxHandles and shown in the handle tree, and each interface's unique ID is kept in
 * uniqueIds from a successful start until the void, close or batch that ends the transaction.
 * Device results pass through HandleErrorCode, and tickets the device returns are rendered by
 * DisplayTransaction. On load the form picks the first interface and, when the ini file names a
 * watch folder, starts watching it for receipt files.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace GmpSampleSim
{
    public partial class GMPForm : Form
    {
        /// <summary>
        /// Timeout value passed to the device calls; batch sends use twelve times it (120000) and
        /// PrintMF adds 90000 to it (100000).
        /// </summary>
        public const int TIMEOUT = 10000;
        public byte[] TsmSign;

        /// <summary>
        /// Sized for 8 tax rates and 12 departments, the same capacities GetDepartments asks the
        /// device for.
        /// </summary>
        static ST_TAX_RATE[] stTaxRatesTmp = new ST_TAX_RATE[8];
        static ST_DEPARTMENT[] stDepartmentsTmp = new ST_DEPARTMENT[12];
        /// <summary>
        /// Being internal static, these arrays are shared by every form instance and reachable from
        /// other classes in the assembly.
        /// </summary>
        internal static ST_TAX_RATE[] stTaxRatesForStart = new ST_TAX_RATE[8];
        internal static ST_DEPARTMENT[] stDepartmentsForStart = new ST_DEPARTMENT[12];
        int numberOfTotalTaxRates;
        int numberOfTotalDepartments;
        /// <summary>
        /// Filled by both FP3_GetTaxRates and FP3_GetDepartments; after GetDepartments it holds the
        /// department count, which bounds its loop.
        /// </summary>
        int numberOfTotalRecordsReceived;
        /// <summary>
        /// Items of the ticket being built; emptied whenever StartTicket opens a new transaction.
        /// </summary>
        List<ST_ITEM> stItemList = new List<ST_ITEM>();

        /// <summary>
        /// ItemProc's adjustment: 1 discount by amount, 2 increase by amount, 3 discount by
        /// percent, 4 increase by percent.
        /// </summary>
        int m_type = 1;
        System.Data.DataTable table;
        byte[] m_FileDirBitmap = new byte[128];

        /// <summary>
        /// Campaign details, shown in m_lblKampanya each time groupBox17's visibility changes.
        /// </summary>
        string KampanyaName = "";
        string KampanyaBkmId = "";
        string KampanyaServiceId = "";
        string KampanyaCustomerId = "";

        // Receipt files from the watched folder
        string iniFilePath = Path.Combine(Path.GetDirectoryName(typeof(GMPForm).Assembly.Location), "GmpSampleSim.ini");
        /// <summary>
        /// Set on load from the WatchFolder= ini entry, resolved against the ini file's directory;
        /// stays empty when there is no such entry.
        /// </summary>
        string watchFolder = "";
        FileSystemWatcher watcher;
        System.Timers.Timer timer;
        /// <summary>
        /// inPrinting and isCancelled drive the cancel flow: while a receipt prints,
        /// btnCancelReceipt_Click only sets isCancelled, and the next send drops the queue and
        /// voids the open ticket.
        /// </summary>
        bool inPrinting;
        bool isCancelled;
        bool isMultiPrinting;
        bool closeApp;
        string fileNameToPrint;
        string filePathToPrint;
        /// <summary>
        /// Z and F numbers and the unique ID (as hex text) of the last ticket shown by
        /// DisplayTransaction.
        /// </summary>
        uint zNo;
        uint fNo;
        string uniqeId = "";

        /// <summary>
        /// The open transactions of each interface; the one not in the background is the one the
        /// commands go to.
        /// </summary>
        class TrxHandle
        {
            public uint Interface;
            public ulong Handle;
            /// <summary>
            /// 0 marks the foreground transaction; GetTransactionHandle looks only at entries with
            /// 0.
            /// </summary>
            public byte IsBackground;
        }

        /// <summary>
        /// One entry per interface and handle pair; an entry with handle 0 is never added.
        /// </summary>
        List<TrxHandle> trxHandles = new List<TrxHandle>();
        /// <summary>
        /// Per-interface unique ID, stored as a copy after a successful start and removed when the
        /// transaction is voided, closed or ended by a batch.
        /// </summary>
        Dictionary<uint, byte[]> uniqueIds = new Dictionary<uint, byte[]>();

        /// <summary>
        /// A queued batch command: its encoding and the result the ECR gave it.
        /// </summary>
        class BatchCommand
        {
            public string Text;
            /// <summary>
            /// Encoded bytes of the command; set to null once sent, which marks it as part of a
            /// finished batch.
            /// </summary>
            public byte[] Data;
            /// <summary>
            /// The list box shows this text, so the result code appended after a send appears in
            /// the list.
            /// </summary>
            public override string ToString() { return Text; }
        }

        public GMPForm()
        {
            InitializeComponent();
        }

        private void GMPForm_Load(object sender, EventArgs e)
        {
            // Asks for up to 20 interface handles; when the call returns more than zero, the first
            // one becomes current.
            uint[] handles = new uint[20];
            if (GMPSmartDLL.FP3_GetInterfaceHandleList(handles, (uint)handles.Length) > 0)
                CurrentInterface = handles[0];

            m_lblProcDate.Text = DateTime.Now.ToString("dd.MM.yy");
            m_lblProcTime.Text = DateTime.Now.ToString("HH:mm:ss");
            // Shows the current interface's foreground handle, 00000000 while none is open.
            ShowTrxHandle();

            if (File.Exists(iniFilePath) && isReadIni("WatchFolder="))
            {
                // Path.Combine keeps an absolute WatchFolder value as it is and otherwise places
                // it under the ini file's directory.
                watchFolder = Path.Combine(Path.GetDirectoryName(iniFilePath), IniValue("WatchFolder="));
                // Without a FileMask= entry only .xml files are watched.
                string mask = isReadIni("FileMask=") ? IniValue("FileMask=") : "*.xml";
                // CreateDirectory does nothing when the folder exists, so a missing folder is
                // created before watching starts.
                Directory.CreateDirectory(watchFolder);
                watchForFolder(watchFolder, mask);
                // Ties the watcher's lifetime to the form's.
                Disposed += (s, a) => watcher.Dispose();
                AddToLog("İzlenen klasör: " + watchFolder + " (" + mask + ")");
            }
        }

        private string IniValue(string key)
        {
            string line = ReadIni(key);
            // Returns the text after the first occurrence of the key, trimmed: for the line
            // "FileMask= *.txt " and key "FileMask=" it gives "*.txt".
            return line.Substring(line.IndexOf(key) + key.Length).Trim();
        }

        public void AddToLog(string message)
        {
            AddToLog(message, Color.Black);
        }

        public void AddToLog(string message, Color color)
        {
            // Each entry is prefixed with the current time; the color lets errors stand out in
            // red.
            ListViewItem item = new ListViewItem(DateTime.Now.ToString("HH:mm:ss") + " " + message);
            item.ForeColor = color;
            lblLog1.Items.Add(item);
        }

        public void HandleErrorCode(uint errorCode)
        {
            // The code is always stored and shown, 0 included, so a success replaces the previous
            // error in the label; only nonzero codes are logged and copied to generalErrorMessage.
            HataKodu = errorCode;
            // At least four hex digits: 0x802 shows as "0x0802" followed by its message.
            m_lblErrorCode.Text = String.Format("0x{0:X4} {1}", errorCode, ErrorClass.DisplayErrorMessage(errorCode));
            if (errorCode != 0)
            {
                generalErrorMessage = m_lblErrorCode.Text;
                AddToLog(generalErrorMessage, Color.Red);
            }
        }

        private void TransactionInfo(ListBox list, string text)
        {
            list.Items.Add(text);
        }

        /// <summary>
        /// Amounts are in hundredths: 1234 is shown as "12.34".
        /// </summary>
        public string formatAmount(ulong amount, ECurrency currency)
        {
            // Integer division splits the whole part from the last two digits: 5 gives "0.05", and
            // 120000 with CURRENCY_TL gives "1200.00 TL".
            return String.Format("{0}.{1:00}{2}", amount / 100, amount % 100, currency == ECurrency.CURRENCY_TL ? " TL" : "");
        }

        /// <summary>
        /// The typed amount in hundredths, rounded; 0 when the text is not a number.
        /// </summary>
        public int getAmount(string text)
        {
            double value;
            // A comma is read as the decimal point and the invariant culture is used, so "12,5"
            // and "12.5" parse alike.
            if (!Double.TryParse(text.Replace(',', '.'), System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out value))
                return 0;
            // The parsed number itself is rounded with Math.Round's default ties-to-even: "1234"
            // gives 1234, "12.5" gives 12 and "13.5" gives 14.
            return (int)Math.Round(value);
        }

        /// <summary>
        /// Packs two hex digits into each byte: "1510221350" gives 15 10 22 13 50.
        /// </summary>
        private void ConvertStringToHexArray(string text, ref byte[] data, int len)
        {
            // Stops at len bytes or when fewer than two characters remain, so an odd last digit is
            // ignored; Convert.ToByte throws FormatException for a non-hex pair.
            for (int i = 0; i < len && 2 * i + 1 < text.Length; i++)
                data[i] = Convert.ToByte(text.Substring(2 * i, 2), 16);
        }

        /// <summary>
        /// Copies the text's characters, one byte each, into the first len bytes.
        /// </summary>
        private void ConvertAscToBcdArray(string text, ref byte[] data, int len)
        {
            // A null array is created with len bytes; a given array keeps its bytes past the end
            // of the text.
            if (data == null)
                data = new byte[len];
            byte[] ascii = System.Text.Encoding.ASCII.GetBytes(text);
            // Copies the smallest of len, the text length and the array size, so long text is cut:
            // "ABC" with len 2 gives 'A' 'B'. Characters outside ASCII become '?'.
            Array.Copy(ascii, data, Math.Min(len, Math.Min(ascii.Length, data.Length)));
        }

        public void DisplayTransaction(ST_TICKET stTicket, bool showLoyalty)
        {
            zNo = stTicket.ZNo;
            fNo = stTicket.FNo;
            if (stTicket.uniqueId != null)
                uniqeId = String.Concat(stTicket.uniqueId.Select(b => b.ToString("X2")));

            m_listTransaction.Items.Clear();
            TransactionInfo(m_listTransaction, String.Format("FİŞ TİPİ : {0}   Z NO : {1}   F NO : {2}", stTicket.ticketType, zNo, fNo));
            // Each loop is bounded by both the ticket's count and its array length, so a count
            // larger than the array never reads past it.
            for (int i = 0; i < stTicket.totalNumberOfItems && i < stTicket.SaleInfo.Length; i++)
            {
                ST_SALEINFO item = stTicket.SaleInfo[i];
                TransactionInfo(m_listTransaction, String.Format("{0,-20} {1,12}", item.Name, formatAmount(item.ItemAmount, ECurrency.CURRENCY_NONE)));
                // Discount and increase lines are added only when nonzero.
                if (item.DecAmount != 0)
                    TransactionInfo(m_listTransaction, String.Format("  İNDİRİM {0,22}", "-" + formatAmount(item.DecAmount, ECurrency.CURRENCY_NONE)));
                if (item.IncAmount != 0)
                    TransactionInfo(m_listTransaction, String.Format("  ARTIRIM {0,22}", "+" + formatAmount(item.IncAmount, ECurrency.CURRENCY_NONE)));
            }
            TransactionInfo(m_listTransaction, "TOPLAM    : " + formatAmount(stTicket.TotalReceiptAmount, ECurrency.CURRENCY_TL));
            for (int i = 0; i < stTicket.totalNumberOfPayments && i < stTicket.stPayment.Length; i++)
                TransactionInfo(m_listTransaction, String.Format("ÖDEME ({0}) : {1} {2}", stTicket.stPayment[i].typeOfPayment,
                    formatAmount(stTicket.stPayment[i].payAmount, ECurrency.CURRENCY_NONE), stTicket.stPayment[i].stBankPayment.bankName));
            TransactionInfo(m_listTransaction, "ÖDENEN    : " + formatAmount(stTicket.TotalReceiptPayment, ECurrency.CURRENCY_TL));
            if (stTicket.CashBackAmount != 0)
                TransactionInfo(m_listTransaction, "PARA ÜSTÜ : " + formatAmount(stTicket.CashBackAmount, ECurrency.CURRENCY_TL));
            // Loyalty lines appear only on request; every call in this file passes false.
            if (showLoyalty)
                for (int i = 0; i < stTicket.numberOfLoyaltyInThis && i < stTicket.stLoyaltyService.Length; i++)
                    TransactionInfo(m_listTransaction, String.Format("SADAKAT : {0} ({1})",
                        GMP_Tools.GetStringFromBytes(stTicket.stLoyaltyService[i].name), stTicket.stLoyaltyService[i].CustomerId));
        }

        #region Transaction handles and unique IDs

        public ulong GetTransactionHandle(uint hInt)
        {
            // Only the foreground entry counts; 0 means the interface has no foreground
            // transaction.
            TrxHandle trx = trxHandles.Find(t => t.Interface == hInt && t.IsBackground == 0);
            return trx == null ? 0 : trx.Handle;
        }

        /// <summary>
        /// The foreground transaction of the current interface; setting 0 forgets it.
        /// </summary>
        ulong ACTIVE_TRX_HANDLE
        {
            get { return GetTransactionHandle(CurrentInterface); }
            set
            {
                // The current foreground entry is removed first; setting 0 leaves the interface
                // without one, since AddTrxHandles ignores handle 0.
                trxHandles.RemoveAll(t => t.Interface == CurrentInterface && t.IsBackground == 0);
                AddTrxHandles(CurrentInterface, value, 0);
            }
        }

        void AddTrxHandles(uint hInt, ulong hTrx, byte background)
        {
            // Handle 0 is not recorded, but the label is still refreshed.
            if (hTrx != 0)
            {
                // An existing entry for the same interface and handle is reused as it is, so the
                // background argument does not change its flag.
                TrxHandle trx = trxHandles.Find(t => t.Interface == hInt && t.Handle == hTrx);
                if (trx == null)
                    trxHandles.Add(trx = new TrxHandle { Interface = hInt, Handle = hTrx, IsBackground = background });
                foreach (TreeNode node in m_treeHandleList.Nodes)
                {
                    // Only the interface's own node gets a child, and only once per handle; child
                    // tags hold the handle as ulong, which SwitchBackgroundToForeground_Click
                    // reads back.
                    if (node.Tag is uint && (uint)node.Tag == hInt && !node.Nodes.Cast<TreeNode>().Any(n => (ulong)n.Tag == hTrx))
                    {
                        // The label is the handle in 8 hex digits, with " (BG)" for a background
                        // one: handle 1A2B in the background gives "00001A2B (BG)".
                        node.Nodes.Add(new TreeNode(hTrx.ToString("X8") + (trx.IsBackground != 0 ? " (BG)" : "")) { Tag = hTrx });
                        node.Expand();
                    }
                }
            }
            ShowTrxHandle();
        }

        void DeleteTrxHandles(uint hInt, ulong hTrx)
        {
            // Removes every entry matching the interface and handle, whether foreground or
            // background.
            trxHandles.RemoveAll(t => t.Interface == hInt && t.Handle == hTrx);
            ShowTrxHandle();
        }

        void ShowTrxHandle()
        {
            m_lblCurrentTransactionHandle.Text = GetTransactionHandle(CurrentInterface).ToString("X8");
        }

        /// <summary>
        /// The unique ID kept for the interface's next FP3_Start; all 0xFF asks the ECR for a new one.
        /// </summary>
        byte[] GetUniqueIdByInterface(uint hInt)
        {
            byte[] uniqueId;
            if (uniqueIds.TryGetValue(hInt, out uniqueId))
                return (byte[])uniqueId.Clone();
            // 24 bytes of 0xFF when nothing is stored.
            return Enumerable.Repeat((byte)0xFF, 24).ToArray();
        }

        void SetUniqueIdByInterface(uint hInt, byte[] uniqueId)
        {
            // Stores a copy, so later changes to the caller's array do not reach the stored ID.
            uniqueIds[hInt] = (byte[])uniqueId.Clone();
        }

        void ClearTransactionUniqueId(uint hInt)
        {
            // After this, the next start for the interface uses the all-0xFF ID.
            uniqueIds.Remove(hInt);
        }

        /// <summary>
        /// Brings the handle chosen in the tree to the front of its interface; the one there goes
        /// to the background.
        /// </summary>
        private void SwitchBackgroundToForeground_Click(object sender, EventArgs e)
        {
            TreeNode node = m_treeHandleList.SelectedNode;
            // Only a handle node (one with a parent) can be chosen; an interface node or no
            // selection does nothing.
            if (node == null || node.Parent == null)
                return;
            // Choosing a handle also makes its interface the current one.
            CurrentInterface = (uint)node.Parent.Tag;
            ulong hTrx = (ulong)node.Tag;
            // The chosen handle becomes foreground for its interface, and every other entry of
            // that interface is set to background.
            foreach (TrxHandle trx in trxHandles.Where(t => t.Interface == CurrentInterface))
                trx.IsBackground = (byte)(trx.Handle == hTrx ? 0 : 1);
            // Labels are rebuilt from the child tags to match the new flags.
            foreach (TreeNode child in node.Parent.Nodes)
                child.Text = ((ulong)child.Tag).ToString("X8") + ((ulong)child.Tag != hTrx ? " (BG)" : "");
            ShowTrxHandle();
            // Fetches and shows the ticket of the transaction now in the foreground.
            HandleErrorCode(ReloadTransaction());
        }

        #endregion

        /// <summary>
        /// Opens a transaction with the given ticket type unless the interface already has one.
        /// </summary>
        uint StartTicket(TTicketType ticketType)
        {
            // With a foreground transaction already open, nothing is sent and 0 is returned, so
            // callers carry on with the existing ticket.
            if (GetTransactionHandle(CurrentInterface) != 0)
                return 0;

            ulong hTrx = 0;
            byte[] uniqueId = GetUniqueIdByInterface(CurrentInterface);
            // Starts with the stored unique ID (all 0xFF when none), the background setting from
            // chkBackground, and no sign data.
            uint ret = GMPSmartDLL.FP3_Start(CurrentInterface, ref hTrx, isBackground, uniqueId, uniqueId.Length, null, 0, null, 0, TIMEOUT);
            if (ret == 0)
            {
                // The handle and ID are recorded before the header is sent, so a failing header
                // still leaves the transaction tracked.
                AddTrxHandles(CurrentInterface, hTrx, isBackground);
                SetUniqueIdByInterface(CurrentInterface, uniqueId);
                stItemList.Clear();
                ret = GMPSmartDLL.FP3_TicketHeader(CurrentInterface, hTrx, ticketType, TIMEOUT);
            }
            // The code shown is the start's if the start failed, otherwise the header's.
            HandleErrorCode(ret);
            return ret;
        }

        ulong GetReceiptOptionFlags(uint hInt)
        {
            ulong flags = 0;
            // Reads the flags of the interface's foreground transaction; the call's return code is
            // discarded and the flags start at 0.
            GMPSmartDLL.FP3_OptionFlags(hInt, GetTransactionHandle(hInt), ref flags, 0, 0, TIMEOUT);
            return flags;
        }

        uint GetDepartments()
        {
            stTaxRates = new ST_TAX_RATE[8];
            // Tax rates are read first because each department refers to a rate by its index.
            uint ret = Json_GMPSmartDLL.FP3_GetTaxRates(CurrentInterface, ref numberOfTotalTaxRates, ref numberOfTotalRecordsReceived, ref stTaxRates, 8);
            if (ret != 0)
                return ret;

            stDepartments = new ST_DEPARTMENT[12];
            // This call overwrites numberOfTotalRecordsReceived, so the loop below runs over the
            // departments received.
            ret = Json_GMPSmartDLL.FP3_GetDepartments(CurrentInterface, ref numberOfTotalDepartments, ref numberOfTotalRecordsReceived, ref stDepartments, 12);
            if (ret != 0)
                return ret;

            departments.Clear();
            // Rebuilds departments from each department's name and the rate at its u8TaxIndex: a
            // department with index 2 takes stTaxRates[2].taxRate.
            for (int i = 0; i < numberOfTotalRecordsReceived; i++)
                departments.Add(new DepartmentsTaxRates { index = i, name = stDepartments[i].szDeptName, taxRate = stTaxRates[stDepartments[i].u8TaxIndex].taxRate });
            return 0;
        }

        uint GetCurrency()
        {
            ST_CURRENCY[] currencies = new ST_CURRENCY[0];
            int count = 0;
            uint ret = Json_GMPSmartDLL.FP3_GetCurrencyTable(CurrentInterface, ref currencies, ref count, TIMEOUT);
            // The combo box is refilled only on success; on failure it keeps its old entries.
            if (ret == 0)
            {
                m_comboBoxCurrency.Items.Clear();
                for (int i = 0; i < count; i++)
                    m_comboBoxCurrency.Items.Add(String.Format("{0:000} {1}", currencies[i].code, currencies[i].name));
                if (count > 0)
                    m_comboBoxCurrency.SelectedIndex = 0;
            }
            return ret;
        }

        uint ReloadTransaction()
        {
            ST_TICKET stTicket = new ST_TICKET();
            // Reads the foreground ticket of the current interface and shows it without loyalty
            // lines.
            uint ret = Json_GMPSmartDLL.FP3_GetTicket(CurrentInterface, GetTransactionHandle(CurrentInterface), ref stTicket, TIMEOUT);
            if (ret == 0)
                DisplayTransaction(stTicket, false);
            return ret;
        }

        bool isDeviceConnected()
        {
            // Pairing is tried only when the pairing check returns 0; any nonzero result counts as
            // connected.
            return GMPSmartDLL.FP3_IsGmpPairingDone(CurrentInterface) != 0 || PairDevice();
        }

        /// <summary>
        /// Voids the whole ticket; the ECR ends the transaction with it.
        /// </summary>
        void OnBnClickedButtonVoidAll()
        {
            // In batch mode only the encoded void is queued; the handle bookkeeping happens when
            // the batch result comes back.
            if (m_rbBatchMode.Checked)
            {
                QueueCommand("prepare_VoidAll", GMPSmartDLL.prepare_VoidAll);
                return;
            }
            ulong hTrx = GetTransactionHandle(CurrentInterface);
            ST_TICKET stTicket = new ST_TICKET();
            uint ret = Json_GMPSmartDLL.FP3_VoidAll(CurrentInterface, hTrx, ref stTicket, TIMEOUT);
            if (ret == 0)
            {
                // On success the handle and unique ID are forgotten, so the next start asks for a
                // new ID.
                DeleteTrxHandles(CurrentInterface, hTrx);
                ClearTransactionUniqueId(CurrentInterface);
                DisplayTransaction(stTicket, false);
            }
            HandleErrorCode(ret);
        }

        /// <summary>
        /// Adjusts one item (0-based index) or the whole ticket (0xFFFF) by the typed value.
        /// </summary>
        void ItemProc(ushort index)
        {
            // The input is read and cleared before either path; the queued lambda captures the
            // value and m_type as they are now.
            uint value = (uint)getAmount(m_txtInputData.Text);
            m_txtInputData.Text = "";
            if (m_rbBatchMode.Checked)
            {
                QueueCommand("prepare_Adjust", (tx, len) => GMPSmartDLL.prepare_Adjust(tx, len, (byte)m_type, index, value));
                return;
            }
            ST_TICKET stTicket = new ST_TICKET();
            uint ret = Json_GMPSmartDLL.FP3_Adjust(CurrentInterface, GetTransactionHandle(CurrentInterface), (byte)m_type, index, value, ref stTicket, TIMEOUT);
            if (ret == 0)
                DisplayTransaction(stTicket, false);
            HandleErrorCode(ret);
        }

        void clearGroupBox()
        {
            groupBox9.Visible = false;
            groupBox12.Visible = false;
            groupBox13.Visible = false;
            groupBox14.Visible = false;
        }

        private void chkBackground_CheckedChanged(object sender, EventArgs e)
        {
            // Read by every later start, including a batch that opens a transaction.
            isBackground = (byte)(chkBackground.Checked ? 1 : 0);
        }

        private void groupBox17_VisibleChanged(object sender, EventArgs e)
        {
            // Refreshed whenever the visibility changes, in either direction.
            m_lblKampanya.Text = String.Format("{0}\nBKM ID : {1}  SERVİS : {2}\nMÜŞTERİ : {3}", KampanyaName, KampanyaBkmId, KampanyaServiceId, KampanyaCustomerId);
        }

        #region Batch

        void AddIntoCommandBatch(string name, uint code, byte[] data, int len)
        {
            // A failed or empty encoding queues nothing and shows error 0x0802 instead.
            if (len <= 0)
            {
                HandleErrorCode(0x0802);
                return;
            }
            // The first command queued after a send starts a new batch.
            if (m_listBatchCommand.Items.OfType<BatchCommand>().Any(c => c.Data == null))
                m_listBatchCommand.Items.Clear();
            // The entry text shows the name and the code in six hex digits, so 0x00FF9989 appears
            // as "(FF9989)".
            BatchCommand command = new BatchCommand { Text = String.Format("{0} ({1:X6})", name, code), Data = new byte[len] };
            // Only the len bytes the prepare call produced are kept, not the whole buffer.
            Array.Copy(data, command.Data, len);
            m_listBatchCommand.Items.Add(command);
        }

        void QueueCommand(string name, Func<byte[], int, int> prepare)
        {
            // Each command is encoded into a fresh 1024-byte buffer; the prepare function returns
            // the encoded length, which AddIntoCommandBatch checks.
            byte[] TX = new byte[1024];
            AddIntoCommandBatch(name, 0x00FF9989, TX, prepare(TX, TX.Length));
        }

        /// <summary>
        /// In batch mode queues the step, otherwise runs it on the current transaction.
        /// </summary>
        void TicketStep(string name, Func<byte[], int, int> prepare, Func<ulong, uint> run)
        {
            // The live path gets the interface's foreground handle, 0 when none is open.
            if (m_rbBatchMode.Checked)
                QueueCommand(name, prepare);
            else
                HandleErrorCode(run(GetTransactionHandle(CurrentInterface)));
        }

        /// <summary>
        /// Sends the commands queued since the last send as one batch and shows each command's result and the ticket.
        /// </summary>
        private void m_btnSendOnCable_Click(object sender, EventArgs e)
        {
            // Both flags are needed: a cancel while nothing prints has already voided the ticket
            // directly.
            if (inPrinting && isCancelled)
            {
                // iptal.xml came while a receipt file prints: the queue is dropped and an open
                // ticket is voided instead.
                m_listBatchCommand.Items.Clear();
                // In batch mode the void only queues prepare_VoidAll into the emptied list, so it
                // becomes the batch sent below; otherwise the void runs directly and the empty
                // queue returns below.
                if (GetTransactionHandle(CurrentInterface) != 0)
                    OnBnClickedButtonVoidAll();
            }
            // Only unsent commands are taken; since queueing after a send clears the old entries,
            // their positions match the list box items.
            List<BatchCommand> commands = m_listBatchCommand.Items.OfType<BatchCommand>().Where(c => c.Data != null).ToList();
            if (commands.Count == 0)
                return;
            // The command encodings are joined in queue order into one buffer.
            byte[] buffer = commands.SelectMany(c => c.Data).ToArray();
            // Marked as sent before the call, so a failing batch is not sent again and the next
            // queued command starts a new list.
            commands.ForEach(c => c.Data = null);
            ulong before = GetTransactionHandle(CurrentInterface);
            ulong hTrx = before;
            uint[] returnCodes = new uint[0];
            ST_TICKET stTicket = new ST_TICKET();

            // hTrx goes in and comes back: the batch may open, change or end the transaction.
            uint ret = Json_GMPSmartDLL.FP3_MultipleCommand(CurrentInterface, ref hTrx, buffer, buffer.Length, ref returnCodes, ref stTicket, TIMEOUT * 12);

            // A changed handle replaces the old entry, using the background flag from
            // chkBackground: before 0 and after 1A2B adds 00001A2B. When the batch ended the
            // transaction (0), the old entry is only removed and the unique ID cleared.
            if (hTrx != before)
            {
                DeleteTrxHandles(CurrentInterface, before);
                AddTrxHandles(CurrentInterface, hTrx, isBackground);
                if (hTrx == 0)
                    ClearTransactionUniqueId(CurrentInterface);
            }
            // Result codes pair with commands by position; extra codes or commands are left as
            // they are.
            for (int i = 0; i < returnCodes.Length && i < commands.Count; i++)
            {
                commands[i].Text += String.Format(" -> 0x{0:X4}", returnCodes[i]);
                // Reassigning the item makes the list box redraw it with the new text.
                m_listBatchCommand.Items[i] = commands[i];
            }
            DisplayTransaction(stTicket, false);
            HandleErrorCode(ret);
        }

        #endregion

        #region Ticket steps

        private void m_openHandleMenuItem_Click(object sender, EventArgs e)
        {
            // The ID and sign length are captured once, so the batch encoding and the live start
            // use the same values; a missing TsmSign gives length 0.
            byte[] uniqueId = GetUniqueIdByInterface(CurrentInterface);
            int signLen = TsmSign == null ? 0 : TsmSign.Length;
            TicketStep("prepare_Start", (tx, len) => GMPSmartDLL.prepare_Start(tx, len, uniqueId, uniqueId.Length, TsmSign, signLen), h =>
            {
                // h starts as the current foreground handle; the handle the call returns in it is
                // what gets recorded.
                uint ret = GMPSmartDLL.FP3_Start(CurrentInterface, ref h, isBackground, uniqueId, uniqueId.Length, TsmSign, signLen, null, 0, TIMEOUT);
                if (ret == 0)
                {
                    AddTrxHandles(CurrentInterface, h, isBackground);
                    SetUniqueIdByInterface(CurrentInterface, uniqueId);
                }
                return ret;
            });
        }

        private void ticketHeader_001_Click(object sender, EventArgs e)
        {
            // Both paths use the sale ticket type.
            TicketStep("prepare_TicketHeader", (tx, len) => GMPSmartDLL.prepare_TicketHeader(tx, len, TTicketType.TProcessSale),
                h => GMPSmartDLL.FP3_TicketHeader(CurrentInterface, h, TTicketType.TProcessSale, TIMEOUT));
        }

        private void m_printBeforeMfMenuItem_Click(object sender, EventArgs e)
        {
            TicketStep("prepare_PrintBeforeMF", GMPSmartDLL.prepare_PrintBeforeMF, h => GMPSmartDLL.FP3_PrintBeforeMF(CurrentInterface, h, TIMEOUT));
        }

        private void m_printMfMenuItem_Click(object sender, EventArgs e)
        {
            TicketStep("prepare_PrintMF", GMPSmartDLL.prepare_PrintMF, h => GMPSmartDLL.FP3_PrintMF(CurrentInterface, h, TIMEOUT + 90000));
        }

        private void m_closeHandleMenuItem_Click(object sender, EventArgs e)
        {
            TicketStep("prepare_Close", GMPSmartDLL.prepare_Close, h =>
            {
                // The unique ID is dropped before the close, even if the close fails; the handle
                // is removed only when the close succeeds.
                ClearTransactionUniqueId(CurrentInterface);
                uint ret = GMPSmartDLL.FP3_Close(CurrentInterface, h, TIMEOUT);
                if (ret == 0)
                    DeleteTrxHandles(CurrentInterface, h);
                return ret;
            });
        }

        private void m_btn_049_Click(object sender, EventArgs e)
        {
            // Hides the other groups, then shows groupBox14 on tabPage5.
            clearGroupBox();
            groupBox14.Visible = true;
            tabControl1.SelectedTab = tabPage5;
        }

        private void m_btnSendInvoice_Click(object sender, EventArgs e)
        {
            ST_INVIOCE_INFO stInvoice = new ST_INVIOCE_INFO();
            // No selection (-1) becomes 0.
            stInvoice.source = (byte)Math.Max(0, m_cmbInvoiceType.SelectedIndex);
            stInvoice.amount = (ulong)getAmount(m_txtInvoiceAmount.Text);
            stInvoice.currency = (ushort)ECurrency.CURRENCY_TL;
            stInvoice.no = new byte[25];
            // The invoice number, TCK and VKN are copied as ASCII into fixed 25, 12 and 12-byte
            // fields, cut when longer.
            ConvertAscToBcdArray(m_txtInvoiceNo.Text, ref stInvoice.no, stInvoice.no.Length);
            stInvoice.tck_no = new byte[12];
            ConvertAscToBcdArray(m_txtTCK_No.Text, ref stInvoice.tck_no, stInvoice.tck_no.Length);
            stInvoice.vk_no = new byte[12];
            ConvertAscToBcdArray(m_txtVKN.Text, ref stInvoice.vk_no, stInvoice.vk_no.Length);
            stInvoice.date = new byte[3];
            // The date is packed from its ddMMyy digits and then reversed: 15.10.2022 gives 15 10
            // 22, stored as 22 10 15.
            ConvertStringToHexArray(m_dateInvoiceDate.Value.ToString("ddMMyy"), ref stInvoice.date, 3);
            Array.Reverse(stInvoice.date);
            // Bit 0 of flag follows m_chcIrsaliye.
            if (m_chcIrsaliye.Checked)
                stInvoice.flag |= 1;

            if (m_rbBatchMode.Checked)
            {
                // Batch mode queues only the invoice data, with no start or header.
                QueueCommand("prepare_SetInvoice", (tx, len) => Json_GMPSmartDLL.prepare_SetInvoice(tx, len, ref stInvoice));
                return;
            }
            ST_TICKET stTicket = new ST_TICKET();
            // Opens an invoice ticket first; when a foreground transaction is already open, the
            // invoice goes to that one.
            uint ret = StartTicket(TTicketType.TInvoice);
            if (ret == 0)
                ret = Json_GMPSmartDLL.FP3_SetInvoice(CurrentInterface, GetTransactionHandle(CurrentInterface), ref stInvoice, ref stTicket, TIMEOUT);
            if (ret == 0)
                DisplayTransaction(stTicket, false);
            HandleErrorCode(ret);
        }

        private void m_btn_053_Click(object sender, EventArgs e)
        {
            clearGroupBox();
            groupBox12.Visible = true;
            // Adjustment type 1 is chosen each time this panel opens.
            m_type = 1;
            tabControl1.SelectedTab = tabPage5;
        }

        private void m_btn_032_Click(object sender, EventArgs e)
        {
            m_btn_053_Click(sender, e);
            // An empty line number makes the adjustment apply to the whole ticket.
            m_txtItemOrderNo.Text = "";
        }

        /// <summary>
        /// The typed line number (from 1) picks the item; an empty one means the whole ticket.
        /// </summary>
        private void m_btnJustOneItem_Click(object sender, EventArgs e)
        {
            // Typed 3 becomes index 2 and empty text gives 0xFFFF; non-numeric text makes
            // Convert.ToUInt16 throw.
            ItemProc(m_txtItemOrderNo.Text == "" ? (ushort)0xFFFF : (ushort)(Convert.ToUInt16(m_txtItemOrderNo.Text) - 1));
        }

        private void m_btnOtherPayment_034_Click(object sender, EventArgs e)
        {
            clearGroupBox();
            groupBox13.Visible = true;
            tabControl1.SelectedTab = tabPage5;
        }

        private void m_btnCompleteOtherPayment_Click(object sender, EventArgs e)
        {
            // The first checked radio button in groupBox13 gives the payment type, its Tag holding
            // the numeric type.
            RadioButton type = groupBox13.Controls.OfType<RadioButton>().FirstOrDefault(r => r.Checked);
            if (type == null)
            {
                MessageBox.Show("Ödeme tipi seçiniz");
                return;
            }
            ST_PAYMENT_REQUEST[] paymentRequest = { new ST_PAYMENT_REQUEST() };
            paymentRequest[0].typeOfPayment = Convert.ToUInt32(type.Tag);
            // The amount comes from the shared input box, which is then cleared.
            paymentRequest[0].payAmount = (uint)getAmount(m_txtInputData.Text);
            paymentRequest[0].payAmountCurrencyCode = (ushort)ECurrency.CURRENCY_TL;
            m_txtInputData.Text = "";
            // Sends a single TL payment request.
            GetPaymentTest(paymentRequest, 1);
        }

        /// <summary>
        /// Voids the open ticket; while a receipt file prints (iptal.xml) it cancels that receipt.
        /// </summary>
        private void btnCancelReceipt_Click(object sender, EventArgs e)
        {
            // With no receipt file printing, the open ticket is voided at once.
            if (!inPrinting)
            {
                OnBnClickedButtonVoidAll();
                return;
            }
            // Only marks the cancel; the next m_btnSendOnCable_Click acts on it.
            isCancelled = true;
            // BeginInvoke posts the log entry to the form's UI thread, so it is added there even
            // when this runs on another thread.
            BeginInvoke((Action)(() => AddToLog("Fiş iptal istendi", Color.Red)));
        }

        #endregion
    }
}
