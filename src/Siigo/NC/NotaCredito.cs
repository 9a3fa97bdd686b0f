/*
 * Credit note request body that refers to an invoice by string and to a reason by number. Its
 * Document, Item and Payment shadow the same-named types of the parent namespace.
 */
namespace SendEmailDelay.Siigo.NC
{
     public class CreditNoteCreate
    {
        public Document document { get; set; }
        public string date { get; set; }
        public string invoice { get; set; }
        public int reason { get; set; }
        public Item[] items { get; set; }
        public Payment[] payments { get; set; }
    }

    public class Document
    {
        public int id { get; set; }
    }

    public class Item
    {
        public string code { get; set; }
        public string description { get; set; }
        public string quantity { get; set; }
        public int price { get; set; }
        /// <summary>
        /// No Tax is declared in this namespace, so this resolves to the parent namespace's Tax.
        /// </summary>
        public Tax[] taxes { get; set; }
    }

    public class Payment
    {
        public string id { get; set; }
        public int value { get; set; }
        public string due_date { get; set; }
    }
}
