using System.Collections.Generic;
using System.Xml.Serialization;

namespace GmpSampleSim
{
    /// <summary>
    /// A receipt file dropped into the watched folder.
    /// </summary>
    [XmlRoot("SalesCollection")]
    public class SalesCollection
    {
        public string SalesType;
        [XmlArray("Satirlar"), XmlArrayItem("Satir")]
        public List<Satir> Satirlar = new List<Satir>();
        public double AmountDecreaseAll;
        public double WithoutTaxBase;
        public string NationalId;
        public string TaxId;
        public string InvoiceId;
        public int InvoiceType;
        public string InvoiceDate;
        public double Total;
        public double CashTotal;
        public double CreditCardTotal;
        public int InstallmentCount;
        public double OpenAccount;
    }

    /// <summary>
    /// One sale line of a receipt file.
    /// </summary>
    public class Satir
    {
        public string Name;
        public string Barcode;
        public int DepartmentNo;
        public double Quantity;
        public double Price;
        public double BrutPrice;
        public double AmountDecrease;
    }

    /// <summary>
    /// One department of the ECR with its tax rate, as GetDepartments reads them.
    /// </summary>
    public class DepartmentsTaxRates
    {
        public int index;
        public string name;
        public int taxRate;
    }
}
