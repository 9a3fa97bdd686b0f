/*
 * Request shapes sent to an invoicing web API: a credential pair exchanged for a bearer token, the
 * token reply, and an invoice body built from nested customer, item, tax and payment objects.
 * Property names are lowercase with underscores, so a serializer that keeps names as written emits
 * them as JSON keys unchanged, and renaming a property changes the field on the wire.
 */
namespace SendEmailDelay.Siigo
{
    public class SiigoTokenRequest
    {
        public string username { get; set; }
        public string access_key { get; set; }
    }
    public class Document
    {
        public int id { get; set; }
    }

    public class Address
    {
        public string address { get; set; }
        public City city { get; set; }
    }

    public class Phone
    {
        public string number { get; set; }
    }
    public class Item
    {
        public string code { get; set; }
        public string description { get; set; }

        /// <summary>
        /// Taxes are referenced only by numeric id, and no rate or amount travels with them in the
        /// request.
        /// </summary>
        public Tax[] taxes { get; set; }
        /// <summary>
        /// Quantity travels as text while price is an int, so a price here holds no fractional
        /// part.
        /// </summary>
        public string quantity { get; set; }
        public int price { get; set; }
    }

    public class Tax
    {
        public int id { get; set; }
    }

    public class Payment
    {
        public string id { get; set; }
        public int value { get; set; }
        public string due_date { get; set; }
    }

    public class Stamp
    {
        public bool send { get; set; }
    }

    public class Mail
    {
        public bool send { get; set; }
    }

    public class SendEmailSiigo
    {
        public string mail_to { get; set; }
        public string copy_to { get; set; }
    }
    public class SiigoTokenResponse
    {
        public string access_token { get; set; }
        public int expires_in { get; set; }
        public string scope { get; set; }
        public string token_type { get; set; }
    }

    public class City
    {
        public string country_code { get; set; }
        public string state_code { get; set; }
        public string city_code { get; set; }
    }

    public class Contact
    {
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string email { get; set; }
    }

    public class Customer
    {
        public string person_type { get; set; }
        public string id_type { get; set; }
        public string identification { get; set; }
        /// <summary>
        /// Branch office is a string here but an int in the response customer types.
        /// </summary>
        public string branch_office { get; set; }
        /// <summary>
        /// Name is an array of strings rather than a single value.
        /// </summary>
        public string[] name { get; set; }
        public Address address { get; set; }
        public Phone[] phones { get; set; }
        public Contact[] contacts { get; set; }
    }

    public class InvoiceCreate
    {
        public Document document { get; set; }
        /// <summary>
        /// Date is kept as a string, so its format is whatever the caller puts in.
        /// </summary>
        public string date { get; set; }
        public Customer customer { get; set; }
        public int seller { get; set; }
        public Stamp stamp { get; set; }
        public Mail mail { get; set; }
        public string observations { get; set; }
        public Item[] items { get; set; }
        public Payment[] payments { get; set; }
    }
}
