/*
 * Shapes for reading an invoice reply back from the API. They mirror the request types and add
 * server-assigned ids, prefix and number, totals, stamp and mail status, creation metadata and a
 * public URL. Amounts are decimal here even where the request sent ints, and item quantity is
 * numeric rather than text.
 */
using System;

namespace SendEmailDelay.SiigoResponse
{
    public class InvoiceResponse
    {
        public string id { get; set; }
        public Document document { get; set; }
        public string prefix { get; set; }
        /// <summary>
        /// Number is a long, so it can hold values past the int range.
        /// </summary>
        public long number { get; set; }
        public string name { get; set; }
        public string date { get; set; }
        public Customer customer { get; set; }
        public int cost_center { get; set; }
        public int seller { get; set; }
        public decimal total { get; set; }
        public decimal balance { get; set; }
        public Item[] items { get; set; }
        public Payment[] payments { get; set; }

        public Stamp stamp { get; set; }
        public Mail mail { get; set; }
        public Metadata metadata { get; set; }
        public string public_url { get; set; }

    }

    public class Document
    {
        public int id { get; set; }
    }

    public class Customer
    {
        public string id { get; set; }
        public string identification { get; set; }
        /// <summary>
        /// Branch office comes back as an int, although the request sends it as a string.
        /// </summary>
        public int branch_office { get; set; }

    }

    public class Stamp
    {
        public string status { get; set; }
        public string cufe { get; set; }
    }

    public class Mail
    {
        public string status { get; set; }
        public string observations { get; set; }
    }
    public class Metadata
    {
        /// <summary>
        /// Created is a DateTime, so the deserializer must parse the timestamp, while the invoice
        /// date above stays a string.
        /// </summary>
        public DateTime created { get; set; }
    }

    public class Item
    {
        public string id { get; set; }
        public string code { get; set; }
        public decimal quantity { get; set; }
        public decimal price { get; set; }
        public string description { get; set; }

        public Tax[] taxes { get; set; }
        public decimal total { get; set; }

    }



    public class Payment
    {
        public int id { get; set; }
        public string name { get; set; }
        public decimal value { get; set; }
    }

    public class Tax
    {
        public int id { get; set; }
        public string name { get; set; }
        public string type { get; set; }
        public decimal percentage { get; set; }
        public decimal value { get; set; }
    }

}
