/*
 * Binds GMPSmartDLL.dll in two ways. GMPSmartDLL declares exports that take plain arguments and
 * caller buffers, and Json_GMPSmartDLL wraps exports that trade a UTF-8 JSON request for a JSON
 * answer. Most JSON wrappers build an anonymous object whose property names become the request
 * keys, pass it through Call to serialize it, run the export and parse the answer, then copy named
 * answer fields into their ref and out parameters with Fill or Get. Each Call-based wrapper
 * returns the export's code unchanged, even on failure, after the answer has been applied. Batches
 * are encoded by the prepare_ calls and run by FP3_MultipleCommand.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GmpSampleSim
{
    /// <summary>
    /// Native exports of GMPSmartDLL.dll that take plain arguments.
    /// </summary>
    public static class GMPSmartDLL
    {
        /// <summary>
        /// Every import here resolves the DLL by this name on its first call, so the DLL must be on
        /// the process's native search path.
        /// </summary>
        const string Dll = "GMPSmartDLL.dll";

        public const uint GMP_OK = 0;

        [DllImport(Dll)]
        public static extern uint FiscalPrinter_GetHandle();
        /// <summary>
        /// [In, Out] makes the handles the DLL writes into handleList visible to the caller.
        /// maxCount is passed as given, and nothing here checks it against handleList.Length.
        /// </summary>
        [DllImport(Dll)]
        public static extern uint FP3_GetInterfaceHandleList([In, Out] uint[] handleList, uint maxCount);
        [DllImport(Dll)]
        public static extern uint FP3_GetInterfaceID(uint hInt, [In, Out] byte[] interfaceId, uint len);
        [DllImport(Dll)]
        public static extern uint FP3_IsGmpPairingDone(uint hInt);
        /// <summary>
        /// hTrx is passed by reference so the DLL can write a value back, and the later
        /// per-transaction calls take that ulong. Each length argument travels separately from its
        /// array, so it has to match the bytes meant to be read.
        /// </summary>
        [DllImport(Dll)]
        public static extern uint FP3_Start(uint hInt, ref ulong hTrx, byte isBackground, [In, Out] byte[] uniqueId, int uniqueIdLen,
            byte[] tsmSign, int tsmSignLen, byte[] userData, int userDataLen, int timeout);
        [DllImport(Dll)]
        public static extern uint FP3_Close(uint hInt, ulong hTrx, int timeout);
        [DllImport(Dll)]
        public static extern uint FP3_OptionFlags(uint hInt, ulong hTrx, ref ulong flags, ulong flagsToSet, ulong flagsToClear, int timeout);
        [DllImport(Dll)]
        public static extern uint FP3_TicketHeader(uint hInt, ulong hTrx, TTicketType ticketType, int timeout);
        [DllImport(Dll)]
        public static extern uint FP3_PrintTotalsAndPayments(uint hInt, ulong hTrx, int timeout);
        [DllImport(Dll)]
        public static extern uint FP3_PrintBeforeMF(uint hInt, ulong hTrx, int timeout);
        [DllImport(Dll)]
        public static extern uint FP3_PrintMF(uint hInt, ulong hTrx, int timeout);
        [DllImport(Dll)]
        public static extern uint FP3_FunctionOpenDrawer(uint hInt);
        [DllImport(Dll)]
        public static extern uint FP3_FunctionBankingParameter(uint hInt, int timeout);
        [DllImport(Dll)]
        public static extern uint FP3_FunctionEcrParameter(uint hInt, int timeout);
        /// <summary>
        /// maxLen and dataLen are shorts, so a buffer larger than 32767 bytes cannot be described.
        /// dataLen is ref and receives what the DLL writes.
        /// </summary>
        [DllImport(Dll)]
        public static extern uint FP3_GetTlvData(uint hInt, int tag, [In, Out] byte[] data, short maxLen, ref short dataLen);
        /// <summary>
        /// CharSet.Ansi marshals dirName as a null-terminated single-byte string. The two calls
        /// below take the file name as raw bytes instead.
        /// </summary>
        [DllImport(Dll, CharSet = CharSet.Ansi)]
        public static extern uint FP3_FileSystem_DirChange(uint hInt, string dirName);
        [DllImport(Dll)]
        public static extern uint FP3_FileSystem_FileRemove(uint hInt, byte[] fileName);
        /// <summary>
        /// len is a short, so one call can carry at most 32767 bytes.
        /// </summary>
        [DllImport(Dll)]
        public static extern uint FP3_FileSystem_FileWrite(uint hInt, byte[] fileName, int offset, int flag, byte[] data, short len);

        // Batch encoders: each writes one command into buffer and returns its length.
        [DllImport(Dll)]
        public static extern int prepare_Start([In, Out] byte[] buffer, int bufferLen, byte[] uniqueId, int uniqueIdLen, byte[] tsmSign, int tsmSignLen);
        [DllImport(Dll)]
        public static extern int prepare_TicketHeader([In, Out] byte[] buffer, int bufferLen, TTicketType ticketType);
        [DllImport(Dll)]
        public static extern int prepare_OptionFlags([In, Out] byte[] buffer, int bufferLen, ulong flagsToSet, ulong flagsToClear);
        [DllImport(Dll)]
        public static extern int prepare_JumpToECR([In, Out] byte[] buffer, int bufferLen, ulong options);
        /// <summary>
        /// amount is a signed int here, unlike the uint amounts in the record types. The strings
        /// are marshalled as ANSI.
        /// </summary>
        [DllImport(Dll, CharSet = CharSet.Ansi)]
        public static extern int prepare_KasaAvans([In, Out] byte[] buffer, int bufferLen, int amount, string name, string tckNo, string vkNo);
        [DllImport(Dll, CharSet = CharSet.Ansi)]
        public static extern int prepare_CariHesap([In, Out] byte[] buffer, int bufferLen, int amount, string name, string tckNo, string vkNo, string documentNo, string documentDate);
        [DllImport(Dll, CharSet = CharSet.Ansi)]
        public static extern int prepare_SetTaxFree([In, Out] byte[] buffer, int bufferLen, int flag, string name, string surname, string idNo, string city, string country);
        /// <summary>
        /// Takes the same adjustType, index and value parameters as Json_GMPSmartDLL.FP3_Adjust,
        /// but encodes the command instead of running it.
        /// </summary>
        [DllImport(Dll)]
        public static extern int prepare_Adjust([In, Out] byte[] buffer, int bufferLen, byte adjustType, ushort index, uint value);
        [DllImport(Dll)]
        public static extern int prepare_VoidAll([In, Out] byte[] buffer, int bufferLen);
        [DllImport(Dll)]
        public static extern int prepare_PrintBeforeMF([In, Out] byte[] buffer, int bufferLen);
        [DllImport(Dll)]
        public static extern int prepare_PrintMF([In, Out] byte[] buffer, int bufferLen);
        [DllImport(Dll)]
        public static extern int prepare_Close([In, Out] byte[] buffer, int bufferLen);
    }

    /// <summary>
    /// JSON exports of GMPSmartDLL.dll. Each request is one JSON object whose keys are the
    /// parameter names below; the answer is one JSON object whose keys are the names of the
    /// ref and out parameters it fills.
    /// </summary>
    public static class Json_GMPSmartDLL
    {
        const string Dll = "GMPSmartDLL.dll";

        /// <summary>
        /// The shape shared by all the Json_FP3_ exports, which lets Call accept any of them as a
        /// method group. The three Json_prepare_ exports return int and are therefore called
        /// directly.
        /// </summary>
        delegate uint JsonExport(byte[] jsonIn, [In, Out] byte[] jsonOut, int outLen);

        /// <summary>
        /// i carries the request ending in a zero byte, o receives the answer, and l is the length
        /// of o.
        /// </summary>
        [DllImport(Dll)] static extern uint Json_FP3_Echo(byte[] i, [In, Out] byte[] o, int l);
        [DllImport(Dll)] static extern uint Json_FP3_StartPairingInit(byte[] i, [In, Out] byte[] o, int l);
        [DllImport(Dll)] static extern uint Json_FP3_GetTicket(byte[] i, [In, Out] byte[] o, int l);
        [DllImport(Dll)] static extern uint Json_FP3_ItemSale(byte[] i, [In, Out] byte[] o, int l);
        [DllImport(Dll)] static extern uint Json_FP3_Adjust(byte[] i, [In, Out] byte[] o, int l);
        [DllImport(Dll)] static extern uint Json_FP3_VoidAll(byte[] i, [In, Out] byte[] o, int l);
        [DllImport(Dll)] static extern uint Json_FP3_Payment(byte[] i, [In, Out] byte[] o, int l);
        [DllImport(Dll)] static extern uint Json_FP3_PrintUserMessage(byte[] i, [In, Out] byte[] o, int l);
        [DllImport(Dll)] static extern uint Json_FP3_KasaAvans(byte[] i, [In, Out] byte[] o, int l);
        [DllImport(Dll)] static extern uint Json_FP3_KasaPayment(byte[] i, [In, Out] byte[] o, int l);
        [DllImport(Dll)] static extern uint Json_FP3_CustomerAvans(byte[] i, [In, Out] byte[] o, int l);
        [DllImport(Dll)] static extern uint Json_FP3_CariHesap(byte[] i, [In, Out] byte[] o, int l);
        [DllImport(Dll)] static extern uint Json_FP3_SetTaxFree(byte[] i, [In, Out] byte[] o, int l);
        [DllImport(Dll)] static extern uint Json_FP3_SetParkingTicket(byte[] i, [In, Out] byte[] o, int l);
        [DllImport(Dll)] static extern uint Json_FP3_SetInvoice(byte[] i, [In, Out] byte[] o, int l);
        [DllImport(Dll)] static extern uint Json_FP3_JumpToECR(byte[] i, [In, Out] byte[] o, int l);
        [DllImport(Dll)] static extern uint Json_FP3_GetTicketHeader(byte[] i, [In, Out] byte[] o, int l);
        [DllImport(Dll)] static extern uint Json_FP3_FunctionChangeTicketHeader(byte[] i, [In, Out] byte[] o, int l);
        [DllImport(Dll)] static extern uint Json_FP3_GetTaxRates(byte[] i, [In, Out] byte[] o, int l);
        [DllImport(Dll)] static extern uint Json_FP3_GetDepartments(byte[] i, [In, Out] byte[] o, int l);
        [DllImport(Dll)] static extern uint Json_FP3_SetDepartments(byte[] i, [In, Out] byte[] o, int l);
        [DllImport(Dll)] static extern uint Json_FP3_GetCurrencyTable(byte[] i, [In, Out] byte[] o, int l);
        [DllImport(Dll)] static extern uint Json_FP3_GetCashierTable(byte[] i, [In, Out] byte[] o, int l);
        [DllImport(Dll)] static extern uint Json_FP3_GetJournal(byte[] i, [In, Out] byte[] o, int l);
        [DllImport(Dll)] static extern uint Json_FP3_GetPLU(byte[] i, [In, Out] byte[] o, int l);
        [DllImport(Dll)] static extern uint Json_FP3_GetPaymentApplicationInfo(byte[] i, [In, Out] byte[] o, int l);
        [DllImport(Dll)] static extern uint Json_FP3_GetVasApplicationInfo(byte[] i, [In, Out] byte[] o, int l);
        [DllImport(Dll)] static extern uint Json_FP3_GetVasLoyaltyServiceInfo(byte[] i, [In, Out] byte[] o, int l);
        [DllImport(Dll)] static extern uint Json_FP3_LoyaltyCustomerQuery(byte[] i, [In, Out] byte[] o, int l);
        [DllImport(Dll)] static extern uint Json_FP3_LoyaltyDiscount(byte[] i, [In, Out] byte[] o, int l);
        [DllImport(Dll)] static extern uint Json_FP3_FunctionVasPaymentRefund(byte[] i, [In, Out] byte[] o, int l);
        [DllImport(Dll)] static extern uint Json_FP3_FunctionBankingRefund(byte[] i, [In, Out] byte[] o, int l);
        [DllImport(Dll)] static extern uint Json_FP3_FunctionBankingBatch(byte[] i, [In, Out] byte[] o, int l);
        [DllImport(Dll)] static extern uint Json_FP3_FunctionReports(byte[] i, [In, Out] byte[] o, int l);
        [DllImport(Dll)] static extern uint Json_FP3_FunctionReadZReport(byte[] i, [In, Out] byte[] o, int l);
        [DllImport(Dll)] static extern uint Json_FP3_FunctionEkuReadInfo(byte[] i, [In, Out] byte[] o, int l);
        [DllImport(Dll)] static extern uint Json_FP3_FunctionGetUniqueIdList(byte[] i, [In, Out] byte[] o, int l);
        [DllImport(Dll)] static extern uint Json_FP3_FunctionGetHandleList(byte[] i, [In, Out] byte[] o, int l);
        [DllImport(Dll)] static extern uint Json_FP3_FunctionReadCard(byte[] i, [In, Out] byte[] o, int l);
        [DllImport(Dll)] static extern uint Json_FP3_FileSystem_DirListFiles(byte[] i, [In, Out] byte[] o, int l);
        [DllImport(Dll)] static extern uint Json_FP3_MultipleCommand(byte[] i, [In, Out] byte[] o, int l);
        /// <summary>
        /// These write an encoded command into buffer instead of a JSON answer, and return an int.
        /// </summary>
        [DllImport(Dll)] static extern int Json_prepare_ItemSale(byte[] i, [In, Out] byte[] buffer, int bufferLen);
        [DllImport(Dll)] static extern int Json_prepare_Payment(byte[] i, [In, Out] byte[] buffer, int bufferLen);
        [DllImport(Dll)] static extern int Json_prepare_SetInvoice(byte[] i, [In, Out] byte[] buffer, int bufferLen);

        /// <summary>
        /// Newtonsoft names each key after its property, so renaming a wrapper parameter renames
        /// the key. The trailing "\0" marks the end for the native side, which receives only the
        /// array and no length. For example, new { hInt = 3u, timeout = 5000 } becomes
        /// {"hInt":3,"timeout":5000} followed by one zero byte.
        /// </summary>
        static byte[] ToJson(object request)
        {
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(request) + "\0");
        }

        static uint Call(JsonExport export, object request, out JObject answer)
        {
            // A fresh buffer of 1,048,576 bytes is allocated on every call. Its length is passed
            // so the export knows the limit.
            byte[] output = new byte[1 << 20];
            // ret is held and returned unchanged after parsing, so a failed call still applies any
            // fields its answer holds.
            uint ret = export(ToJson(request), output, output.Length);
            // The answer ends at the first zero byte. IndexOf returns 0 when the export wrote
            // nothing, and -1 when no zero byte appears in all 1,048,576 bytes. Both fail len > 0
            // and yield an empty JObject, so every Fill then leaves its target unchanged. Text
            // that is not a JSON object makes JObject.Parse throw.
            int len = Array.IndexOf(output, (byte)0);
            answer = len > 0 ? JObject.Parse(Encoding.UTF8.GetString(output, 0, len)) : new JObject();
            return ret;
        }

        /// <summary>
        /// Copies the answer's field into the caller's variable: an object is filled in place, so
        /// what the answer leaves out keeps its value; anything else is replaced.
        /// </summary>
        static void Fill<T>(JObject answer, string name, ref T target)
        {
            // The key must match exactly. A missing key or an explicit null leaves target
            // untouched, so a value the wrapper assigned beforehand survives.
            JToken token = answer[name];
            if (token == null || token.Type == JTokenType.Null)
                return;
            // An in-place populate needs a non-null reference-type target and a JSON object.
            // Arrays, numbers and structs always take the else branch, as does a null class
            // target, which receives a newly built object. Example: with stTicket holding ZNo 7
            // and an answer of {"stTicket":{"FNo":3}}, the ticket keeps ZNo 7 and gets FNo 3.
            if (target != null && token.Type == JTokenType.Object && !typeof(T).IsValueType)
                JsonConvert.PopulateObject(token.ToString(), target);
            else
                target = token.ToObject<T>();
        }

        /// <summary>
        /// Starts from default(T), so a missing key yields 0 for numbers and null for arrays or
        /// classes. Callers that need a non-null array add their own fallback.
        /// </summary>
        static T Get<T>(JObject answer, string name)
        {
            T value = default(T);
            Fill(answer, name, ref value);
            return value;
        }

        /// <summary>
        /// Only the answer's stEcho key is read. An existing stEcho keeps any fields the answer
        /// omits.
        /// </summary>
        public static uint FP3_Echo(uint hInt, ref ST_ECHO stEcho, int timeout)
        {
            JObject a; uint r = Call(Json_FP3_Echo, new { hInt, timeout }, out a);
            Fill(a, "stEcho", ref stEcho); return r;
        }

        /// <summary>
        /// stPair is only sent, never refilled. The result lands in stPairResp, which Fill creates
        /// if the caller passed null.
        /// </summary>
        public static uint FP3_StartPairingInit(uint hInt, ref ST_GMP_PAIR stPair, ref ST_GMP_PAIR_RESP stPairResp, int timeout)
        {
            JObject a; uint r = Call(Json_FP3_StartPairingInit, new { hInt, stPair, timeout }, out a);
            Fill(a, "stPairResp", ref stPairResp); return r;
        }

        /// <summary>
        /// No ticket goes out; the caller's ticket is only updated from the answer.
        /// </summary>
        public static uint FP3_GetTicket(uint hInt, ulong hTrx, ref ST_TICKET stTicket, int timeout)
        {
            JObject a; uint r = Call(Json_FP3_GetTicket, new { hInt, hTrx, timeout }, out a);
            Fill(a, "stTicket", ref stTicket); return r;
        }

        /// <summary>
        /// stItem is sent but not read back, even though it is ref; only the ticket is refreshed.
        /// </summary>
        public static uint FP3_ItemSale(uint hInt, ulong hTrx, ref ST_ITEM stItem, ref ST_TICKET stTicket, int timeout)
        {
            JObject a; uint r = Call(Json_FP3_ItemSale, new { hInt, hTrx, stItem, timeout }, out a);
            Fill(a, "stTicket", ref stTicket); return r;
        }

        /// <summary>
        /// adjustType 1: discount by amount, 2: increase by amount, 3: discount by percent,
        /// 4: increase by percent; index 0xFFFF is the whole ticket.
        /// </summary>
        public static uint FP3_Adjust(uint hInt, ulong hTrx, byte adjustType, ushort index, uint value, ref ST_TICKET stTicket, int timeout)
        {
            // index travels as a JSON number, so 0xFFFF arrives as 65535.
            JObject a; uint r = Call(Json_FP3_Adjust, new { hInt, hTrx, adjustType, index, value, timeout }, out a);
            Fill(a, "stTicket", ref stTicket); return r;
        }

        /// <summary>
        /// Only the handles and timeout are sent, and the ticket is refreshed from the answer as in
        /// the other transaction calls.
        /// </summary>
        public static uint FP3_VoidAll(uint hInt, ulong hTrx, ref ST_TICKET stTicket, int timeout)
        {
            JObject a; uint r = Call(Json_FP3_VoidAll, new { hInt, hTrx, timeout }, out a);
            Fill(a, "stTicket", ref stTicket); return r;
        }

        /// <summary>
        /// stTicket is out, so a new ST_TICKET is made first. The caller always gets a non-null
        /// ticket, even when the answer has no stTicket, and such a ticket has zero totals and null
        /// array slots.
        /// </summary>
        public static uint FP3_Payment(uint hInt, ulong hTrx, ref ST_PAYMENT_REQUEST stPaymentRequest, out ST_TICKET stTicket, int timeout)
        {
            JObject a; uint r = Call(Json_FP3_Payment, new { hInt, hTrx, stPaymentRequest, timeout }, out a);
            stTicket = new ST_TICKET(); Fill(a, "stTicket", ref stTicket); return r;
        }

        /// <summary>
        /// numberOfMessage is sent as given, separately from stUserMessage.Length. The whole array
        /// is serialized, with any null entries as JSON null.
        /// </summary>
        public static uint FP3_PrintUserMessage(uint hInt, ulong hTrx, ref ST_USER_MESSAGE[] stUserMessage, ushort numberOfMessage, out ST_TICKET stTicket, int timeout)
        {
            JObject a; uint r = Call(Json_FP3_PrintUserMessage, new { hInt, hTrx, stUserMessage, numberOfMessage, timeout }, out a);
            stTicket = new ST_TICKET(); Fill(a, "stTicket", ref stTicket); return r;
        }

        /// <summary>
        /// amount is a signed int, so a negative value goes into the JSON as it is.
        /// </summary>
        public static uint FP3_KasaAvans(uint hInt, ulong hTrx, int amount, ref ST_TICKET stTicket, int timeout)
        {
            JObject a; uint r = Call(Json_FP3_KasaAvans, new { hInt, hTrx, amount, timeout }, out a);
            Fill(a, "stTicket", ref stTicket); return r;
        }

        /// <summary>
        /// Identical in shape to FP3_KasaAvans but calls the KasaPayment export.
        /// </summary>
        public static uint FP3_KasaPayment(uint hInt, ulong hTrx, int amount, ref ST_TICKET stTicket, int timeout)
        {
            JObject a; uint r = Call(Json_FP3_KasaPayment, new { hInt, hTrx, amount, timeout }, out a);
            Fill(a, "stTicket", ref stTicket); return r;
        }

        /// <summary>
        /// This public method shares its name with the extern above. Passing Json_FP3_CustomerAvans
        /// to Call resolves to the extern because only that overload matches JsonExport. Changing
        /// either signature so that both or neither fit would break that line.
        /// </summary>
        public static uint Json_FP3_CustomerAvans(uint hInt, ulong hTrx, int amount, ref ST_TICKET stTicket, string name, string tckNo, string vkNo, int timeout)
        {
            JObject a; uint r = Call(Json_FP3_CustomerAvans, new { hInt, hTrx, amount, name, tckNo, vkNo, timeout }, out a);
            Fill(a, "stTicket", ref stTicket); return r;
        }

        /// <summary>
        /// Uses the same overload arrangement as Json_FP3_CustomerAvans. Here stTicket is out and
        /// starts as a fresh ticket.
        /// </summary>
        public static uint Json_FP3_CariHesap(uint hInt, ulong hTrx, int amount, out ST_TICKET stTicket, string name, string tckNo, string vkNo,
            string documentNo, string documentDate, int timeout)
        {
            JObject a; uint r = Call(Json_FP3_CariHesap, new { hInt, hTrx, amount, name, tckNo, vkNo, documentNo, documentDate, timeout }, out a);
            stTicket = new ST_TICKET(); Fill(a, "stTicket", ref stTicket); return r;
        }

        /// <summary>
        /// The six values after hTrx are sent as separate keys rather than as one record. A null
        /// string goes out as JSON null.
        /// </summary>
        public static uint FP3_SetTaxFree(uint hInt, ulong hTrx, int flag, string name, string surname, string idNo, string city, string country,
            ref ST_TICKET stTicket, int timeout)
        {
            JObject a; uint r = Call(Json_FP3_SetTaxFree, new { hInt, hTrx, flag, name, surname, idNo, city, country, timeout }, out a);
            Fill(a, "stTicket", ref stTicket); return r;
        }

        /// <summary>
        /// carInfo goes out as its own key, and only the ticket is read back.
        /// </summary>
        public static uint FP3_SetParkingTicket(uint hInt, ulong hTrx, string carInfo, ref ST_TICKET stTicket, int timeout)
        {
            JObject a; uint r = Call(Json_FP3_SetParkingTicket, new { hInt, hTrx, carInfo, timeout }, out a);
            Fill(a, "stTicket", ref stTicket); return r;
        }

        /// <summary>
        /// stInvoice goes out whole and is not refilled from the answer.
        /// </summary>
        public static uint FP3_SetInvoice(uint hInt, ulong hTrx, ref ST_INVIOCE_INFO stInvoice, ref ST_TICKET stTicket, int timeout)
        {
            JObject a; uint r = Call(Json_FP3_SetInvoice, new { hInt, hTrx, stInvoice, timeout }, out a);
            Fill(a, "stTicket", ref stTicket); return r;
        }

        /// <summary>
        /// options goes out as a JSON number, and the ticket is then refreshed like the other
        /// transaction calls.
        /// </summary>
        public static uint FP3_JumpToECR(uint hInt, ulong hTrx, ulong options, ref ST_TICKET stTicket, int timeout)
        {
            JObject a; uint r = Call(Json_FP3_JumpToECR, new { hInt, hTrx, options, timeout }, out a);
            Fill(a, "stTicket", ref stTicket); return r;
        }

        /// <summary>
        /// index is sent as an int, while the header record carries its own ushort index.
        /// numberOfHeader changes only when the answer has that key.
        /// </summary>
        public static uint FP3_GetTicketHeader(uint hInt, int index, ref ST_TICKET_HEADER stTicketHeader, ref ushort numberOfHeader, int timeout)
        {
            JObject a; uint r = Call(Json_FP3_GetTicketHeader, new { hInt, index, timeout }, out a);
            Fill(a, "stTicketHeader", ref stTicketHeader); Fill(a, "numberOfHeader", ref numberOfHeader); return r;
        }

        public static uint FP3_FunctionChangeTicketHeader(uint hInt, string password, ref ushort numberOfHeader, ref ushort indexOfHeader,
            ref ST_TICKET_HEADER stTicketHeader, int timeout)
        {
            // The request carries only password and stTicketHeader. numberOfHeader and
            // indexOfHeader are not sent; they are set only from the answer and stay unchanged if
            // it lacks them. The header is then populated in place from the answer's copy.
            JObject a; uint r = Call(Json_FP3_FunctionChangeTicketHeader, new { hInt, password, stTicketHeader, timeout }, out a);
            Fill(a, "numberOfHeader", ref numberOfHeader); Fill(a, "indexOfHeader", ref indexOfHeader);
            Fill(a, "stTicketHeader", ref stTicketHeader); return r;
        }

        /// <summary>
        /// maxCount is sent as given. stTaxRates is replaced by the answer's array, so its length
        /// follows the answer, not maxCount or the array passed in.
        /// </summary>
        public static uint FP3_GetTaxRates(uint hInt, ref int numberOfTotal, ref int numberOfReceived, ref ST_TAX_RATE[] stTaxRates, int maxCount)
        {
            JObject a; uint r = Call(Json_FP3_GetTaxRates, new { hInt, maxCount }, out a);
            Fill(a, "numberOfTotal", ref numberOfTotal); Fill(a, "numberOfReceived", ref numberOfReceived);
            Fill(a, "stTaxRates", ref stTaxRates); return r;
        }

        /// <summary>
        /// As with tax rates, the array is replaced rather than written into. numberOfReceived is
        /// whatever the answer says and is not checked against the array length.
        /// </summary>
        public static uint FP3_GetDepartments(uint hInt, ref int numberOfTotal, ref int numberOfReceived, ref ST_DEPARTMENT[] stDepartments, int maxCount)
        {
            JObject a; uint r = Call(Json_FP3_GetDepartments, new { hInt, maxCount }, out a);
            Fill(a, "numberOfTotal", ref numberOfTotal); Fill(a, "numberOfReceived", ref numberOfReceived);
            Fill(a, "stDepartments", ref stDepartments); return r;
        }

        /// <summary>
        /// The answer is parsed but never read, so only the return code reports the outcome. The
        /// array is sent whole even if numberOfDepartments is smaller.
        /// </summary>
        public static uint FP3_SetDepartments(uint hInt, ref ST_DEPARTMENT[] stDepartments, int numberOfDepartments, string password)
        {
            JObject a; return Call(Json_FP3_SetDepartments, new { hInt, stDepartments, numberOfDepartments, password }, out a);
        }

        /// <summary>
        /// If stCurrency is missing from the answer, the caller's array and count stay as they
        /// were.
        /// </summary>
        public static uint FP3_GetCurrencyTable(uint hInt, ref ST_CURRENCY[] stCurrency, ref int numberOfCurrency, int timeout)
        {
            JObject a; uint r = Call(Json_FP3_GetCurrencyTable, new { hInt, timeout }, out a);
            Fill(a, "stCurrency", ref stCurrency); Fill(a, "numberOfCurrency", ref numberOfCurrency); return r;
        }

        /// <summary>
        /// The count and the array are filled independently, so one can change while the other
        /// keeps its old value.
        /// </summary>
        public static uint FP3_GetCashierTable(uint hInt, ref ST_CASHIER[] stCashier, ref int numberOfCashier, int timeout)
        {
            JObject a; uint r = Call(Json_FP3_GetCashierTable, new { hInt, timeout }, out a);
            Fill(a, "stCashier", ref stCashier); Fill(a, "numberOfCashier", ref numberOfCashier); return r;
        }

        /// <summary>
        /// When the answer has stRecords, the caller's variable is pointed at a new array, and
        /// other references to the old array keep its old contents.
        /// </summary>
        public static uint FP3_GetJournal(uint hInt, ref ST_JOURNAL_RECORD[] stRecords, ref int numberOfRecords, int timeout)
        {
            JObject a; uint r = Call(Json_FP3_GetJournal, new { hInt, timeout }, out a);
            Fill(a, "stRecords", ref stRecords); Fill(a, "numberOfRecords", ref numberOfRecords); return r;
        }

        /// <summary>
        /// Unlike the table reads above, stPluGroup is written into the caller's array rather than
        /// replaced. The answer's groups are copied to the front, and slots past the copied count
        /// keep their old values.
        /// </summary>
        public static uint FP3_GetPLU(uint hInt, string barcode, ref ST_PLU_RECORD stPluRecord, ref ST_PLU_GROUP_RECORD[] stPluGroup, int maxGroup, int timeout)
        {
            JObject a; uint r = Call(Json_FP3_GetPLU, new { hInt, barcode, maxGroup, timeout }, out a);
            Fill(a, "stPluRecord", ref stPluRecord);
            ST_PLU_GROUP_RECORD[] groups = Get<ST_PLU_GROUP_RECORD[]>(a, "stPluGroup");
            if (groups != null)
                Array.Copy(groups, stPluGroup, Math.Min(groups.Length, stPluGroup.Length));
            return r;
        }

        /// <summary>
        /// The counts are bytes in this wrapper, unlike the int counts of the tax and department
        /// reads.
        /// </summary>
        public static uint FP3_GetPaymentApplicationInfo(uint hInt, ref byte numberOfTotal, ref byte numberOfReceived,
            ref ST_PAYMENT_APPLICATION_INFO[] stPaymentApplicationInfo, int maxCount)
        {
            JObject a; uint r = Call(Json_FP3_GetPaymentApplicationInfo, new { hInt, maxCount }, out a);
            Fill(a, "numberOfTotal", ref numberOfTotal); Fill(a, "numberOfReceived", ref numberOfReceived);
            Fill(a, "stPaymentApplicationInfo", ref stPaymentApplicationInfo); return r;
        }

        public static uint FP3_GetVasApplicationInfo(uint hInt, ref byte numberOfTotal, ref byte numberOfReceived,
            ref ST_PAYMENT_APPLICATION_INFO[] stPaymentApplicationInfo, int appType)
        {
            // appType is sent where FP3_GetPaymentApplicationInfo sends maxCount.
            JObject a; uint r = Call(Json_FP3_GetVasApplicationInfo, new { hInt, appType }, out a);
            Fill(a, "numberOfTotal", ref numberOfTotal); Fill(a, "numberOfReceived", ref numberOfReceived);
            Fill(a, "stPaymentApplicationInfo", ref stPaymentApplicationInfo); return r;
        }

        public static uint FP3_GetVasLoyaltyServiceInfo(uint hInt, ref byte numberOfTotal, ref byte numberOfReceived,
            ref ST_LOYALTY_SERVICE_INFO[] stLoyaltyServiceInfo, ushort u16AppId)
        {
            // The maxCount key carries the caller's incoming numberOfTotal, so that ref value sets
            // the limit before the answer overwrites it. For example, numberOfTotal 8 goes out as
            // maxCount 8 and may come back as 3.
            JObject a; uint r = Call(Json_FP3_GetVasLoyaltyServiceInfo, new { hInt, maxCount = numberOfTotal, u16AppId }, out a);
            Fill(a, "numberOfTotal", ref numberOfTotal); Fill(a, "numberOfReceived", ref numberOfReceived);
            Fill(a, "stLoyaltyServiceInfo", ref stLoyaltyServiceInfo); return r;
        }

        /// <summary>
        /// stRequest is sent and not refilled. The ticket is a fresh instance, as in FP3_Payment.
        /// </summary>
        public static uint FP3_LoyaltyCustomerQuery(uint hInt, ulong hTrx, ref ST_LOYALTY_SERVICE_REQ stRequest, out ST_TICKET stTicket, int timeout)
        {
            JObject a; uint r = Call(Json_FP3_LoyaltyCustomerQuery, new { hInt, hTrx, stRequest, timeout }, out a);
            stTicket = new ST_TICKET(); Fill(a, "stTicket", ref stTicket); return r;
        }

        public static uint FP3_LoyaltyDiscount(uint hInt, ulong hTrx, byte discountType, uint amount, byte rate, string customerId, string text,
            ushort index, out int numberOfDiscount, out ST_TICKET stTicket, int timeout)
        {
            JObject a; uint r = Call(Json_FP3_LoyaltyDiscount, new { hInt, hTrx, discountType, amount, rate, customerId, text, index, timeout }, out a);
            // A missing numberOfDiscount yields 0 through Get, so the out value is always
            // assigned.
            numberOfDiscount = Get<int>(a, "numberOfDiscount");
            stTicket = new ST_TICKET(); Fill(a, "stTicket", ref stTicket); return r;
        }

        /// <summary>
        /// stPaymentRequest is sent and then populated in place from the answer's key of the same
        /// name, so fields the answer omits keep what the caller set.
        /// </summary>
        public static uint FP3_FunctionVasPaymentRefund(uint hInt, ref ST_PAYMENT_REQUEST stPaymentRequest, int timeout)
        {
            JObject a; uint r = Call(Json_FP3_FunctionVasPaymentRefund, new { hInt, stPaymentRequest, timeout }, out a);
            Fill(a, "stPaymentRequest", ref stPaymentRequest); return r;
        }

        /// <summary>
        /// The same round trip as FP3_FunctionVasPaymentRefund, on a different export.
        /// </summary>
        public static uint FP3_FunctionBankingRefund(uint hInt, ref ST_PAYMENT_REQUEST stPaymentRequest, int timeout)
        {
            JObject a; uint r = Call(Json_FP3_FunctionBankingRefund, new { hInt, stPaymentRequest, timeout }, out a);
            Fill(a, "stPaymentRequest", ref stPaymentRequest); return r;
        }

        /// <summary>
        /// Only u16BKMId and timeout go with hInt. numberOfBank is not sent; it comes back
        /// separately from the replaced stBankResponse array.
        /// </summary>
        public static uint FP3_FunctionBankingBatch(uint hInt, ushort u16BKMId, ref ushort numberOfBank, ref ST_MULTIPLE_BANK_RESPONSE[] stBankResponse, int timeout)
        {
            JObject a; uint r = Call(Json_FP3_FunctionBankingBatch, new { hInt, u16BKMId, timeout }, out a);
            Fill(a, "numberOfBank", ref numberOfBank); Fill(a, "stBankResponse", ref stBankResponse); return r;
        }

        /// <summary>
        /// stParameters is sent, but the answer is ignored, so nothing is updated.
        /// </summary>
        public static uint FP3_FunctionReports(uint hInt, int functionFlag, ref ST_FUNCTION_PARAMETERS stParameters, int timeout)
        {
            JObject a; return Call(Json_FP3_FunctionReports, new { hInt, functionFlag, stParameters, timeout }, out a);
        }

        /// <summary>
        /// stParameters goes out and stays as sent. stZReport is created if null and otherwise
        /// populated in place.
        /// </summary>
        public static uint FP3_FunctionReadZReport(uint hInt, ref ST_FUNCTION_PARAMETERS stParameters, ref ST_Z_REPORT stZReport, int timeout)
        {
            JObject a; uint r = Call(Json_FP3_FunctionReadZReport, new { hInt, stParameters, timeout }, out a);
            Fill(a, "stZReport", ref stZReport); return r;
        }

        /// <summary>
        /// infoType is sent as given, and the module info is populated in place when non-null.
        /// </summary>
        public static uint FP3_FunctionEkuReadInfo(uint hInt, int infoType, ref ST_EKU_MODULE_INFO stEkuModuleInfo, int timeout)
        {
            JObject a; uint r = Call(Json_FP3_FunctionEkuReadInfo, new { hInt, infoType, timeout }, out a);
            Fill(a, "stEkuModuleInfo", ref stEkuModuleInfo); return r;
        }

        public static uint FP3_FunctionGetUniqueIdList(uint hInt, ref ST_UNIQUE_ID[] stUniqueId, ushort maxCount, ushort index,
            ref ushort numberOfTotal, ref ushort numberOfReceived, int timeout)
        {
            // As in FP3_GetPLU, the ids are copied into the caller's array up to its length
            // instead of replacing it. stUniqueId must therefore be non-null when ids come back.
            JObject a; uint r = Call(Json_FP3_FunctionGetUniqueIdList, new { hInt, maxCount, index, timeout }, out a);
            Fill(a, "numberOfTotal", ref numberOfTotal); Fill(a, "numberOfReceived", ref numberOfReceived);
            ST_UNIQUE_ID[] ids = Get<ST_UNIQUE_ID[]>(a, "stUniqueId");
            if (ids != null)
                Array.Copy(ids, stUniqueId, Math.Min(ids.Length, stUniqueId.Length));
            return r;
        }

        public static uint FP3_FunctionGetHandleList(uint hInt, out ST_HANDLE_LIST[] stHandleList, byte status, ushort index, ushort maxCount,
            out ushort numberOfTotal, out ushort numberOfReceived, int timeout)
        {
            JObject a; uint r = Call(Json_FP3_FunctionGetHandleList, new { hInt, status, index, maxCount, timeout }, out a);
            // Here the array is always replaced. A missing list becomes an empty array, never
            // null, and missing counts become 0.
            stHandleList = Get<ST_HANDLE_LIST[]>(a, "stHandleList") ?? new ST_HANDLE_LIST[0];
            numberOfTotal = Get<ushort>(a, "numberOfTotal"); numberOfReceived = Get<ushort>(a, "numberOfReceived"); return r;
        }

        public static uint FP3_FunctionReadCard(uint hInt, int cardReadFlags, ref ST_CARD_INFO stCardInfo, int timeout)
        {
            // Fields the answer omits keep their earlier values when the same instance is reused
            // across reads.
            JObject a; uint r = Call(Json_FP3_FunctionReadCard, new { hInt, cardReadFlags, timeout }, out a);
            Fill(a, "stCardInfo", ref stCardInfo); return r;
        }

        public static uint FP3_FileSystem_DirListFiles(uint hInt, string dirName, ref ST_FILE[] stFiles, short maxCount, ref short numberOfFiles)
        {
            // maxCount is a short. Files are copied into the caller's stFiles like the PLU groups,
            // and numberOfFiles comes from the answer, not from how many were copied.
            JObject a; uint r = Call(Json_FP3_FileSystem_DirListFiles, new { hInt, dirName, maxCount }, out a);
            Fill(a, "numberOfFiles", ref numberOfFiles);
            ST_FILE[] files = Get<ST_FILE[]>(a, "stFiles");
            if (files != null)
                Array.Copy(files, stFiles, Math.Min(files.Length, stFiles.Length));
            return r;
        }

        /// <summary>
        /// Runs the commands that the prepare_ calls encoded into buffer, in order, on hTrx; a
        /// batch that starts with prepare_Start opens the transaction. hTrx comes back as the
        /// transaction still open afterwards (0 once closed or voided).
        /// </summary>
        public static uint FP3_MultipleCommand(uint hInt, ref ulong hTrx, byte[] buffer, int bufferLen, ref uint[] returnCodes, ref ST_TICKET stTicket, int timeout)
        {
            // Only the first bufferLen bytes are sent, and anything past that length in buffer is
            // left out. A bufferLen larger than buffer.Length makes Array.Copy throw.
            byte[] commands = new byte[bufferLen];
            Array.Copy(buffer, commands, bufferLen);
            JObject a; uint r = Call(Json_FP3_MultipleCommand, new { hInt, hTrx, commands, timeout }, out a);
            // hTrx is sent and then replaced by the answer's value when present. returnCodes
            // becomes the answer's array, and stTicket follows the usual Fill rules.
            Fill(a, "hTrx", ref hTrx); Fill(a, "returnCodes", ref returnCodes); Fill(a, "stTicket", ref stTicket); return r;
        }

        public static int prepare_ItemSale(byte[] buffer, int bufferLen, ref ST_ITEM stItem)
        {
            // Not routed through Call: the request is an object with the single key stItem, and
            // the export's int result is returned unchanged.
            return Json_prepare_ItemSale(ToJson(new { stItem }), buffer, bufferLen);
        }

        public static int prepare_Payment(byte[] buffer, int bufferLen, ref ST_PAYMENT_REQUEST stPaymentRequest)
        {
            // Same pattern as prepare_ItemSale, with the single key stPaymentRequest.
            return Json_prepare_Payment(ToJson(new { stPaymentRequest }), buffer, bufferLen);
        }

        public static int prepare_SetInvoice(byte[] buffer, int bufferLen, ref ST_INVIOCE_INFO stInvoice)
        {
            // Same pattern, with the single key stInvoice.
            return Json_prepare_SetInvoice(ToJson(new { stInvoice }), buffer, bufferLen);
        }
    }
}
