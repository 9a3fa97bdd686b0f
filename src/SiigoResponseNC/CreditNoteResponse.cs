/*
 * Subset of the credit note reply shapes: customer, creation metadata, items and payments, with
 * amounts as decimal. These items carry no taxes list, unlike the invoice response items.
 */
using Newtonsoft.Json;
using System;

namespace SendEmailDelay.SiigoResponseNC
{
    public class Customer
    {
        public string id { get; set; }
        public string identification { get; set; }
        public int branch_office { get; set; }
    }
    public class Metadata
    {
        public DateTime created { get; set; }
    }

    public class Item
    {
        public string id { get; set; }
        public string code { get; set; }
        /// <summary>
        /// Amounts are decimal, so peso totals keep every unit and cent.
        /// </summary>
        public decimal quantity { get; set; }
        public decimal price { get; set; }
        public string description { get; set; }
        public decimal total { get; set; }
    }

    public class Payment
    {
        /// <summary>
        /// Payment id is an int here, while the request payment id is a string.
        /// </summary>
        public int id { get; set; }
        public string name { get; set; }
        public decimal value { get; set; }
    }
}
