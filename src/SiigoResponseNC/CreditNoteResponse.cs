using Newtonsoft.Json;
using System;

namespace SendEmailDelay.SiigoResponseNC
{
    /// <summary>
    /// Property names are lowercase so Newtonsoft.Json maps them straight to the service's JSON
    /// keys; renaming a property changes the key it binds to.
    /// </summary>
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
        /// Amounts arrive as float, so large totals or many decimals can lose precision.
        /// </summary>
        public float quantity { get; set; }
        public float price { get; set; }
        public string description { get; set; }
        public float total { get; set; }
    }

    public class Payment
    {
        public int id { get; set; }
        public string name { get; set; }
        public float value { get; set; }
    }
}
