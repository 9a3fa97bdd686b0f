/*
 * Credit-note result model: id, number, name and date, the invoice it refers to, customer, seller,
 * total, item and payment arrays, and metadata. It contains only properties.
 */
namespace SendEmailDelay.SiigoResponseNC
{
    public class NotaCreditoResponse
    {
        public string id { get; set; }
        public Document document { get; set; }
        public int number { get; set; }
        public string name { get; set; }
        public string date { get; set; }
        public Invoice invoice { get; set; }
        public Invoice_Data invoice_data { get; set; }
        public int reason { get; set; }
        public Customer customer { get; set; }
        public int seller { get; set; }
        /// <summary>
        /// total is a decimal, while the ids and numbers are strings or ints.
        /// </summary>
        public decimal total { get; set; }
        public Item[] items { get; set; }
        public Payment[] payments { get; set; }
        public Metadata metadata { get; set; }
      
    }
    public class Document
    {
        public int id { get; set; }
    }
    public class Invoice
    {
        public string id { get; set; }
        public string name { get; set; }
    }

    /// <summary>
    /// Invoice_Data adds the referenced invoice's CUFE, number, date and prefix, with the date kept
    /// as a string.
    /// </summary>
    public class Invoice_Data
    {
        public string cufe { get; set; }
        public int number { get; set; }
        public string date { get; set; }
        public string prefix { get; set; }
    }

    
}
