/*
 * Declares the records and enum codes that Json_GMPSmartDLL serializes into requests and fills
 * from answers, plus the enums that GMPSmartDLL passes straight to native calls. The classes are
 * reference types, so the wrappers' Fill can populate an existing instance and keep whatever an
 * answer leaves out. The structs are value types and are always replaced whole. Strings
 * initialized to "" serialize as empty strings and the others as JSON null. Arrays of class
 * records start with null entries until an answer supplies them.
 */
using System;

namespace GmpSampleSim
{
    // Data types exchanged with GMPSmartDLL.dll. The JSON calls of Json_GMPSmartDLL carry them
    // with these field names; byte[] fields travel as base64.

    public enum TTicketType
    {
        /// <summary>
        /// The values are not contiguous: there is no 4, and the list then jumps to 21 through 24.
        /// FP3_TicketHeader and prepare_TicketHeader take this enum type, so the number itself
        /// reaches the DLL. A new member therefore needs its exact value, not the next free one.
        /// </summary>
        TProcessSale = 1,
        TInvoice = 2,
        TRefund = 3,
        TTaxFree = 5,
        TOtopark = 6,
        TAvans = 21,
        TKasaAvans = 22,
        TPayment = 23,
        TCariHesap = 24
    }

    /// <summary>
    /// Currency fields such as ST_ITEM.currency and ST_PAYMENT.payAmountCurrencyCode are plain
    /// ushorts, so a member here must be cast to be stored. An unset field reads as CURRENCY_NONE.
    /// </summary>
    public enum ECurrency
    {
        CURRENCY_NONE = 0,
        CURRENCY_TL = 949
    }

    /// <summary>
    /// ST_ITEM.type is a byte, so this value is stored by casting. An unset type reads as 0, which
    /// no member here names.
    /// </summary>
    public enum ETypeOfItem
    {
        ITEMTYPE_MATRAHSIZ = 9
    }

    /// <summary>
    /// Numbered from 1, so a zeroed field meant for this enum matches no member.
    /// </summary>
    public enum ETypeOfMatrahsiz
    {
        MATRAHSIZ_TYPE_ILAC = 1,
        MATRAHSIZ_TYPE_MUAYANE = 2,
        MATRAHSIZ_TYPE_MUAYANE_RECETE = 3,
        MATRAHSIZ_TYPE_INVOICE_COLLECTION = 4
    }

    /// <summary>
    /// ST_DEPARTMENT.iUnitType holds this enum directly, and Newtonsoft writes it as its number by
    /// default. ST_ITEM.unitType and ST_PLU_RECORD.unitType are plain bytes, so a member reaches
    /// them only by cast.
    /// </summary>
    public enum EItemUnitTypes
    {
        ITEM_NONE = 0,
        ITEM_NUMBER = 1,
        ITEM_KILOGRAM = 2,
        ITEM_GRAM = 3,
        ITEM_LITRE = 4
    }

    public enum ESaleType
    {
        SALE_TYPE_PLU = 2
    }

    public enum EItemSubType
    {
        ITEM_TYPE_INCREASE = 0
    }

    public enum EConditionIds
    {
    }

    public enum EConditionTest
    {
    }

    /// <summary>
    /// FPE_SUCCESS, gmp3Ret.GMP3_OK and GMPSmartDLL.GMP_OK are all 0. This enum needs a cast before
    /// it can be compared with the uint return codes, while the two constants can be compared
    /// directly.
    /// </summary>
    public enum ErrorCodes
    {
        FPE_SUCCESS = 0
    }

    /// <summary>
    /// ST_ITEM.countPrecition and ST_SALEINFO.ItemCountPrecision are bytes, so this value reaches
    /// them only by cast.
    /// </summary>
    public enum countPrecitionConstraints
    {
        Three = 3
    }

    public static class gmp3Ret
    {
        public const uint GMP3_OK = 0;
    }

    /// <summary>
    /// Sent under the key stItem by FP3_ItemSale and prepare_ItemSale. amount and count are
    /// unsigned, so a negative value cannot be expressed. name and barcode start as "" and go out
    /// as empty strings, while tckno, firm, invoiceNo, subscriberId and Date start null and go out
    /// as JSON null unless set.
    /// </summary>
    public class ST_ITEM
    {
        public byte type;
        public byte subType;
        public byte deptIndex;
        public uint amount;
        public ushort currency;
        public uint count;
        public byte unitType;
        public byte pluPriceIndex;
        public byte countPrecition;
        public uint flag;
        public string name = "";
        public string barcode = "";
        public ushort OnlineInvoiceItemExceptionCode;
        public string tckno;
        public string firm;
        public string invoiceNo;
        public string subscriberId;
        public byte[] Date;
    }

    /// <summary>
    /// Entries of ST_TICKET.SaleInfo. They come only from answers, because no wrapper sends a
    /// ticket.
    /// </summary>
    public class ST_SALEINFO
    {
        public byte ItemType;
        public byte ItemDeptIndex;
        public uint ItemAmount;
        public uint ItemCount;
        public byte ItemCountPrecision;
        public uint DecAmount;
        public uint IncAmount;
        public string Name = "";
        public string Barcode = "";
    }

    public class ST_CARD_INFO
    {
        public string pan = "";
        public string expireDate = "";
        public string holderName = "";
    }

    public class ST_PAYMENT_ERR_MESSAGE
    {
        public string ErrorCode = "";
        public string ErrorMsg = "";
        public string AppErrorCode = "";
        public string AppErrorMsg = "";
    }

    /// <summary>
    /// stCard and stPaymentErrMessage exist from construction. A reader can therefore reach
    /// stCard.pan or stPaymentErrMessage.ErrorCode without a null check unless an answer replaces
    /// them.
    /// </summary>
    public class ST_BANK_PAYMENT_INFO
    {
        public string bankName = "";
        public string authorizeCode = "";
        public ST_CARD_INFO stCard = new ST_CARD_INFO();
        public ST_PAYMENT_ERR_MESSAGE stPaymentErrMessage = new ST_PAYMENT_ERR_MESSAGE();
    }

    /// <summary>
    /// Appears inside ST_TICKET.stPayment. stBankPayment is built with the object, together with
    /// its two nested records.
    /// </summary>
    public class ST_PAYMENT
    {
        public uint typeOfPayment;
        public uint subtypeOfPayment;
        public uint payAmount;
        public ushort payAmountCurrencyCode;
        public ST_BANK_PAYMENT_INFO stBankPayment = new ST_BANK_PAYMENT_INFO();
    }

    /// <summary>
    /// Filled by most transaction wrappers from the answer's stTicket key. SaleInfo, stPayment and
    /// stLoyaltyService start with 128, 24 and 32 null slots, so code that walks them must skip
    /// null entries. The ushort counters are separate fields that the answer sets.
    /// </summary>
    public class ST_TICKET
    {
        public byte ticketType;
        public uint ZNo;
        public uint FNo;
        public byte[] uniqueId;
        public uint TotalReceiptAmount;
        public uint TotalReceiptPayment;
        public uint CashBackAmount;
        public uint KatkiPayiAmount;
        public uint KasaAvansAmount;
        public uint KasaPaymentAmount;
        public uint invoiceAmount;
        public ushort totalNumberOfItems;
        public ST_SALEINFO[] SaleInfo = new ST_SALEINFO[128];
        public ushort totalNumberOfPayments;
        public ST_PAYMENT[] stPayment = new ST_PAYMENT[24];
        public ushort numberOfLoyaltyInThis;
        public ST_LOYALTY_SERVICE_INFO[] stLoyaltyService = new ST_LOYALTY_SERVICE_INFO[32];
    }

    /// <summary>
    /// This is a struct held in ST_PAYMENT_REQUEST.OrgTransData, so reading that field gives a
    /// copy. Editing the copy changes nothing in the request until it is assigned back. Its byte[]
    /// fields still default to null and serialize as null.
    /// </summary>
    public struct ST_ORG_TRANS_DATA
    {
        public byte TransactionType;
        public uint TransactionAmount;
        public uint LoyaltyAmount;
        public ushort NumberOfinstallments;
        public byte[] TransactionDate;
        public byte[] rrn;
        public byte[] MerchantId;
        public byte[] AuthorizationCode;
        public byte[] referenceCodeOfTransaction;
    }

    /// <summary>
    /// Sent by FP3_Payment and prepare_Payment. The two refund wrappers also send it and then
    /// populate it from the answer, so afterwards it may hold values returned by the device.
    /// rawDataLen is a separate field, and nothing here ties it to rawData.Length.
    /// </summary>
    public class ST_PAYMENT_REQUEST
    {
        public uint typeOfPayment;
        public uint subtypeOfPayment;
        public uint payAmount;
        public uint payAmountBonus;
        public ushort payAmountCurrencyCode;
        public ushort bankBkmId;
        public ushort numberOfinstallments;
        public uint transactionFlag;
        public byte[] terminalId;
        public uint batchNo;
        public uint stanNo;
        public string PaymentProvisionId;
        public ushort LoyaltyServiceId;
        public byte[] rawData;
        public ushort rawDataLen;
        public ST_ORG_TRANS_DATA OrgTransData;
    }

    public class ST_PAYMENT_APPLICATION_INFO
    {
        public ushort u16BKMId;
        public ushort u16AppId;
        public byte AppType;
        public byte[] name;
    }

    public class ST_LOYALTY_SERVICE_INFO
    {
        public ushort u16AppId;
        public ushort ServiceId;
        public byte[] name;
        public string CustomerId;
    }

    public class ST_LOYALTY_SERVICE_REQ
    {
        public string CustomerId;
        public byte CustomerIdType;
        public ushort ServiceId;
        public ushort u16AppId;
        public uint Amount;
        public byte[] rawData;
        public ushort rawDataLen;
    }

    public class ST_MULTIPLE_BANK_RESPONSE
    {
        public ushort u16BKMId;
        public uint retcode;
    }

    /// <summary>
    /// A struct held in ST_Z_REPORT.countOf, so reading report.countOf yields a copy. Changes must
    /// be made through the field itself.
    /// </summary>
    public struct ST_Z_COUNTERS
    {
        public uint increaments;
        public uint decreases;
        public uint corrections;
        public uint fiscalReceipts;
        public uint nonfiscalReceipts;
        public uint customerReceipts;
        public uint voidReceipts;
        public uint invoiceSaleReceipts;
        public uint yemekcekiReceipts;
        public uint carParkingEntryReceipts;
        public uint fiscalReportReceipts;
        public uint tasnifDisiReceipts;
        public uint invoiceReceipts;
        public uint matrahsizReceipts;
        public uint serviceModeEntry;
    }

    /// <summary>
    /// Each total is a ulong, wider than the uint amounts used on tickets.
    /// </summary>
    public struct ST_Z_OTHER_PAYMENT
    {
        public ulong mobil;
        public ulong hediyeCeki;
        public ulong ikram;
        public ulong odemesiz;
        public ulong kapora;
        public ulong puan;
        public ulong giderPusulasi;
    }

    public struct ST_Z_PAYMENT
    {
        public ulong cashTotal;
        public ulong creditTotal;
        public ulong otherTotal;
        public ST_Z_OTHER_PAYMENT other;
    }

    /// <summary>
    /// ST_Z_REPORT.department starts as 12 zeroed structs, each with a null name, rather than as
    /// null entries.
    /// </summary>
    public struct ST_Z_DEPARTMENT
    {
        public byte[] name;
        public ulong totalAmount;
        public uint totalQuantity;
    }

    /// <summary>
    /// FP3_FunctionReadZReport populates an existing instance in place or builds a new one when the
    /// caller passes null. Its struct members are replaced whole by whatever the answer holds.
    /// </summary>
    public class ST_Z_REPORT
    {
        public uint ZNo;
        public uint FNo;
        public uint EJNo;
        public byte[] Date;
        public byte[] Time;
        public ST_Z_COUNTERS countOf;
        public ulong IncTotAmount;
        public ulong DecTotAmount;
        public ulong SaleVoidTotAmount;
        public ulong CorrectionTotAmount;
        public ulong DailyTotAmount;
        public ulong DailyTotTax;
        public ulong CumulativeTotAmount;
        public ulong CumulativeTotTax;
        public ulong AvansTotalAmount;
        public ulong OdemeTotalAmount;
        public ulong TaxRefundTotalAmount;
        public ulong MatrahsizTotalAmount;
        public ST_Z_PAYMENT payment;
        public ST_Z_DEPARTMENT[] department = new ST_Z_DEPARTMENT[12];
    }

    /// <summary>
    /// Read by FP3_GetDepartments and sent by FP3_SetDepartments. The two enum fields travel as
    /// their numbers, and szDeptName starts as "" rather than null.
    /// </summary>
    public class ST_DEPARTMENT
    {
        public string szDeptName = "";
        public byte u8TaxIndex;
        public EItemUnitTypes iUnitType;
        public ulong u64Price;
        public ECurrency iCurrencyType;
        public ulong u64Limit;
    }

    /// <summary>
    /// Filled in place by FP3_GetTicketHeader and FP3_FunctionChangeTicketHeader; the latter also
    /// sends it.
    /// </summary>
    public class ST_TICKET_HEADER
    {
        public ushort index;
        public string szMerchName1;
        public string szMerchName2;
        public string szMerchAddr1;
        public string szMerchAddr2;
        public string szMerchAddr3;
        public string VATOffice;
        public string VATNumber;
        public string MersisNo;
        public string TicariSicilNo;
        public string WebAddress;
    }

    public class ST_ECHO
    {
        public string ecrSerialNumber;
        public string activeCashier;
        public ST_DATE date;
        public ST_TIME time;
    }

    /// <summary>
    /// Sent by FP3_StartPairingInit and never refilled. The answer arrives in a separate
    /// ST_GMP_PAIR_RESP instead.
    /// </summary>
    public class ST_GMP_PAIR
    {
        public string szExternalDeviceBrand;
        public string szExternalDeviceModel;
        public string szExternalDeviceSerialNumber;
        public string szEcrSerialNumber;
        public string szProcOrderNumber;
        public string szProcDate;
        public string szProcTime;
    }

    public class ST_GMP_PAIR_RESP
    {
        public string szEcrBrand;
        public string szEcrModel;
        public string szEcrSerialNumber;
        public string szProcOrderNumber;
    }

    public class ST_EKU_DEVICE_INFO
    {
        public byte[] SoftVersion;
        public byte[] HardVersion;
        public byte[] CompileDate;
        public byte[] Description;
        public byte[] HardwareReference;
        public byte[] HardwareSerial;
        public byte[] CpuID;
    }

    public class ST_EKU_RECORD
    {
        public uint ZNo;
        public uint FNo;
        public byte Type;
        public string DateTime;
        public byte Status;
    }

    /// <summary>
    /// LastRecord exists from construction, as do Device and Eku in ST_EKU_MODULE_INFO, so readers
    /// need no null check unless an answer sets one to null.
    /// </summary>
    public class ST_EKU_INFO
    {
        public ST_EKU_RECORD LastRecord = new ST_EKU_RECORD();
        public uint DataUsedArea;
        public uint DataFreeArea;
        public ushort HeaderUsed;
        public ushort HeaderTotal;
    }

    public class ST_EKU_MODULE_INFO
    {
        public ST_EKU_DEVICE_INFO Device = new ST_EKU_DEVICE_INFO();
        public ST_EKU_INFO Eku = new ST_EKU_INFO();
    }

    public class ST_UNIQUE_ID
    {
        public byte[] uniqueId;
    }

    /// <summary>
    /// Handle is a ulong, the same width as the hTrx transaction handles that the wrappers take.
    /// </summary>
    public class ST_HANDLE_LIST
    {
        public ulong Handle;
    }

    /// <summary>
    /// amount and currency start as three zeros each, not as null.
    /// </summary>
    public class ST_PLU_RECORD
    {
        public string barcode;
        public string name;
        public byte deptIndex;
        public byte unitType;
        public uint lastModified;
        public uint flag;
        public uint[] amount = new uint[3];
        public ushort[] currency = new ushort[3];
    }

    /// <summary>
    /// Sent by FP3_SetInvoice and prepare_SetInvoice. amount here is a ulong, while
    /// ST_TICKET.invoiceAmount is a uint.
    /// </summary>
    public class ST_INVIOCE_INFO
    {
        public byte source;
        public ulong amount;
        public ushort currency;
        public byte[] no;
        public byte[] tck_no;
        public byte[] vk_no;
        public byte[] date;
        public uint flag;
    }

    /// <summary>
    /// An array of these goes to FP3_PrintUserMessage together with numberOfMessage. That wrapper
    /// sends the count as given instead of taking it from the array length.
    /// </summary>
    public class ST_USER_MESSAGE
    {
        public uint flag;
        public string message;
        public byte len;
    }

    public class ST_CURRENCY
    {
        public ushort code;
        public string name;
    }

    public class ST_CASHIER
    {
        public byte index;
        public string name;
    }

    /// <summary>
    /// Built only from FP3_GetJournal answers. dateTime is a string here, while ST_Z_REPORT keeps
    /// Date and Time as byte arrays.
    /// </summary>
    public class ST_JOURNAL_RECORD
    {
        public uint ZNo;
        public uint FNo;
        public byte ticketType;
        public uint amount;
        public byte[] uniqueId;
        public string dateTime;
    }
}
