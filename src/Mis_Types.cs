using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;




namespace GmpSampleSim
{
    public struct MEMORY_INFO_t
    {
        public byte[] ID;
        public System.UInt16 Size;
    }

    public struct Z_invoice
    {
        /// <summary>
        /// Amounts are signed 64-bit, so refunds or corrections can be carried as negative values
        /// without overflow.
        /// </summary>
        public System.Int64 TotalAmount;                    // total amount of all invoices
        public System.Int64 classicTotalAmount;             // total amount of classic fiscal invoices in Z Report
        public System.Int64 e_invoiceTotalAmount;            // total amount of e_invoices in Z Report
        public System.Int64 e_archiveTotalAmount;           // total amount of e_archives in Z Report
        public System.Int64 creditTotalAmount;				// total amount of credit invoices
        public System.Int64 cashTotalAmount;                 // total amount of cash invoices
    }

    public struct Z_invoiceSale
    {
        public System.UInt16 KoltukSayisi;    // koltuk sayisi
        /// <summary>
        /// Keeps the two UInt16 fields together ahead of the Int64 totals; Z_refund and Z_sale use
        /// the same layout.
        /// </summary>
        public System.UInt16 reserved;            // reserved
        public System.Int64 totalAmount;    // total amount
        public System.Int64 totalTax;       // total tax
    }

    public struct Z_refund
    {
        public System.UInt16 KoltukSayisi;// koltuk sayisi
        public System.UInt16 reserved;        // reserved
        public System.Int64 totalAmount;// total amount
        public System.Int64 totalTax;   // total tax
    }

    public struct Z_sale
    {
        public System.UInt16 KoltukSayisi;    // koltuk sayisi
        public System.UInt16 reserved;            // reserved
        public System.Int64 totalAmount;    // total amount
        public System.Int64 totalTax;       // total tax
    }

    public struct ST_PLU_GROUP_RECORD
    {
        public System.UInt32 groupId;
        public System.UInt32 groupFlag;
        public System.String name;
    }

    public struct ST_FILE
    {
        public string fileName;
        public int fileSize;
    }

    public struct ST_FUNCTION_PARAMETERS
    {
        /// <summary>
        /// Field order and the explicit U4 and fixed-size array attributes set the native layout;
        /// reordering or resizing any field shifts every field after it.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public System.UInt32 EKUNo;
        /// <summary>
        /// ByValArray with SizeConst 13 means exactly 13 bytes are marshalled; the array must be
        /// allocated with 13 elements before marshalling, or marshalling fails or truncates.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 13)]
        public byte[] supervisor;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 13)]
        public byte[] cashier;
        /// <summary>
        /// Start and finish pairs bound a report range; which of Z number, receipt number or date
        /// and time applies depends on the report function requested.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public System.UInt32 ZNo_Start;
        [MarshalAs(UnmanagedType.U4)]
        public System.UInt32 FNo_Start;
        public ST_DATE date_Start;
        public ST_TIME time_Start;
        [MarshalAs(UnmanagedType.U4)]
        public System.UInt32 ZNo_Finish;
        [MarshalAs(UnmanagedType.U4)]
        public System.UInt32 FNo_Finish;
        public ST_DATE date_Finish;
        public ST_TIME time_Finish;
    }

    public struct ST_DATE_TIME
    {
        public System.UInt16 year;
        public byte month;
        public byte day;
        public byte hour;
        public byte minute;
        public byte second;
    }

    /// <summary>
    /// Day comes before month and year here, while ST_DATE_TIME starts with year, so the two
    /// layouts are not interchangeable byte for byte.
    /// </summary>
    public struct ST_DATE
    {
        public byte day;
        public byte month;
        public System.UInt16 year;
    }

    public struct ST_TIME
    {
        public byte hour;
        public byte minute;
        public byte second;
    }
}
