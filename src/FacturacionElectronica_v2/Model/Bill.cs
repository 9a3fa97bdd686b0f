/*
 * Plain property classes that model an electronic invoice, a credit note, a debit note and the
 * reply to them, as a nested object graph for serialization. ElectronicBill, CreditNote and
 * DebitNote each hold the customer and supplier parties, payment means, a list of TaxTotal and a
 * LegalMonetaryTotal, and differ mainly in their line lists. Only ElectronicBill carries
 * document-level allowance charges and the InvoiceAuthorization, StartDate/EndDate and From/To
 * fields. No type computes or checks anything, so totals and codes go out exactly as assigned.
 * Every list and object property starts null until the caller sets it.
 */
using System;
using System.Collections.Generic;

namespace FacturacionElectronica_v2.Model.Bill
{
	internal class Bill
	{
	}

	//Cliente

	public class PartyName
	{
		public string Name { get; set; }
	}

	public class AddressLine
	{
		public string Line { get; set; }
	}

	public class Country
	{
		public string IdentificationCode { get; set; }
		public string Name { get; set; }
	}

	public class Address
	{
		/// <summary>
		/// ID and CountrySubentityCode are strings here but ints in Address2, so a code such as
		/// "05" keeps its leading zero here and becomes 5 there.
		/// </summary>
		public string ID { get; set; }
		public string CityName { get; set; }
		public string PostalZone { get; set; }
		public string CountrySubentity { get; set; }
		public string CountrySubentityCode { get; set; }
		/// <summary>
		/// Both lists start null; assign a list before adding lines or countries to it.
		/// </summary>
		public List<AddressLine> AddressLines { get; set; }
		public List<Country> Countries { get; set; }
	}

	public class PhysicalLocation
	{
		public List<Address> Addresses { get; set; }
	}

	public class TaxScheme
	{
		public string ID { get; set; }
		public string Name { get; set; }
	}

	public class PartyTaxScheme
	{
		public string RegistrationName { get; set; }
		public string CompanyID { get; set; }
		public string TaxLevelCode { get; set; }
		/// <summary>
		/// Typed object, so any value is accepted and its serialized form depends on the runtime
		/// type assigned; it is null when left unset.
		/// </summary>
		public object RegistrationAddress { get; set; }
		public List<TaxScheme> TaxSchemes { get; set; }
	}

	public class CorporateRegistrationScheme
	{
		public string ID { get; set; }
		public string Name { get; set; }
	}

	public class PartyLegalEntity
	{
		public string RegistrationName { get; set; }
		public string CompanyID { get; set; }
		/// <summary>
		/// A byte, so only values from 0 to 255 can be stored.
		/// </summary>
		public byte TypeCompanyID { get; set; }
		/// <summary>
		/// Value-type properties like this one default to 0 when not set, so an omitted check digit
		/// holds 0 rather than null.
		/// </summary>
		public int CheckDigit { get; set; }
		public CorporateRegistrationScheme CorporateRegistrationScheme { get; set; }
	}

	public class Contact
	{
		public string Telephone { get; set; }
		public string ElectronicMail { get; set; }
	}

	public class Party
	{
		public List<PartyName> PartyNames { get; set; }
		public PhysicalLocation PhysicalLocation { get; set; }
		public PartyTaxScheme PartyTaxScheme { get; set; }
		public PartyLegalEntity PartyLegalEntity { get; set; }
		public Contact Contact { get; set; }
	}

	public class AccountingCustomerParty
	{
		public int AdditionalAccountID { get; set; }
		public Party Party { get; set; }
	}

	//Prestador

	public class AddressLine2
	{
		public string Line { get; set; }
	}

	public class Country2
	{
		public string IdentificationCode { get; set; }
		public string Name { get; set; }
	}

	public class Address2
	{
		public int ID { get; set; }
		public string CityName { get; set; }
		public string CountrySubentity { get; set; }
		public int CountrySubentityCode { get; set; }
		public List<AddressLine2> AddressLines { get; set; }
		public List<Country2> Countries { get; set; }
	}

	public class PhysicalLocation2
	{
		public List<Address2> Addresses { get; set; }
	}

	public class TaxScheme2
	{
		public string ID { get; set; }
		public string Name { get; set; }
	}

	public class PartyTaxScheme2
	{
		/// <summary>
		/// Holds only the tax scheme list, with none of the registration fields that PartyTaxScheme
		/// has.
		/// </summary>
		public List<TaxScheme2> TaxSchemes { get; set; }
	}

	public class Party2
	{
		public PhysicalLocation2 PhysicalLocation { get; set; }
		public PartyTaxScheme2 PartyTaxScheme { get; set; }
	}

	public class AccountingSupplierParty
	{
		/// <summary>
		/// Uses the same Party type as the customer, so supplier data has room for the full name,
		/// location, tax, legal-entity and contact fields.
		/// </summary>
		public Party Party { get; set; }
	}

	//Formas de Pago

	public class PaymentMeans
	{
		public int ID { get; set; }
		public int PaymentMeansCode { get; set; }
		/// <summary>
		/// Not nullable, so an unset due date holds DateTime.MinValue (year 1) instead of being
		/// empty.
		/// </summary>
		public DateTime PaymentDueDate { get; set; }
	}

	//Cargo

	public class AllowanceCharge
	{
		public int ID { get; set; }
		/// <summary>
		/// A plain bool, so an entry whose indicator is never set holds false.
		/// </summary>
		public bool ChargeIndicator { get; set; }
		public int AllowanceChargeReasonCode { get; set; }
		public string AllowanceChargeReason { get; set; }
		/// <summary>
		/// An int, so a factor such as 2.5 has to be rounded or cast first, and (int)2.5 gives 2.
		/// </summary>
		public int MultiplierFactorNumeric { get; set; }
		/// <summary>
		/// Amounts in the allowance charges are int, so fractional currency values cannot be
		/// represented and must be rounded before assignment.
		/// </summary>
		public int Amount { get; set; }
		public int BaseAmount { get; set; }
	}

	//Impuestos

	public class TaxScheme3
	{
		public string ID { get; set; }
		public string Name { get; set; }
	}

	public class TaxCategory
	{
		/// <summary>
		/// Decimal, so a rate such as 19.5 is kept exactly, while TaxCategory2.Percent is an int
		/// and could hold only 19 or 20.
		/// </summary>
		public decimal Percent { get; set; }
		/// <summary>
		/// Typed as TaxScheme, the same class used in PartyTaxScheme.TaxSchemes.
		/// </summary>
		public TaxScheme TaxScheme { get; set; }
	}

	public class TaxSubtotal
	{
		public decimal TaxableAmount { get; set; }
		public decimal TaxAmount { get; set; }
		public TaxCategory TaxCategory { get; set; }
	}

	/// <summary>
	/// TaxSubtotal is a list (named in the singular), so one TaxTotal entry can carry several
	/// tax categories.
	/// </summary>
	public class TaxTotal
	{
		public decimal TaxAmount { get; set; }
		public List<TaxSubtotal> TaxSubtotal { get; set; }
	}

	//Totales

	public class LegalMonetaryTotal
	{
		public decimal LineExtensionAmount { get; set; }
		public decimal TaxExclusiveAmount { get; set; }
		public decimal TaxInclusiveAmount { get; set; }
		public decimal AllowanceTotalAmount { get; set; }
		public decimal ChargeTotalAmount { get; set; }
		/// <summary>
		/// Each total is stored as given; no property here is derived from the others or from the
		/// invoice lines.
		/// </summary>
		public decimal PayableAmount { get; set; }
	}

	//Línea de factura

	//Cargo

	public class AllowanceCharge2
	{
		public int ID { get; set; }
		public bool ChargeIndicator { get; set; }
		public int AllowanceChargeReasonCode { get; set; }
		public string AllowanceChargeReason { get; set; }
		public int MultiplierFactorNumeric { get; set; }
		/// <summary>
		/// Same fields and int amounts as the document-level AllowanceCharge, but a distinct type,
		/// so values move between the two only by copying field by field.
		/// </summary>
		public int Amount { get; set; }
		public int BaseAmount { get; set; }
	}

	//Impuestos

	public class TaxScheme4
	{
		public string ID { get; set; }
		public string Name { get; set; }
	}

	public class TaxCategory2
	{
		public int Percent { get; set; }
		public TaxScheme4 TaxScheme { get; set; }
	}

	public class TaxSubtotal2
	{
		public int TaxableAmount { get; set; }
		/// <summary>
		/// Amounts here are int, unlike the decimal amounts of TaxSubtotal, so 1500.75 would have
		/// to become a whole number.
		/// </summary>
		public int TaxAmount { get; set; }
		public TaxCategory2 TaxCategory { get; set; }
	}

	public class TaxTotal2
	{
		public int TaxAmount { get; set; }
		/// <summary>
		/// TaxTotal2 holds a single TaxSubtotal2, where TaxTotal holds a list.
		/// </summary>
		public TaxSubtotal2 TaxSubtotal { get; set; }
	}

	//Item

	public class SellersItemIdentification
	{
		public string ID { get; set; }
	}

	public class StandardItemIdentification
	{
		public string ID { get; set; }
	}

	public class Item
	{
		public string Description { get; set; }
		public SellersItemIdentification SellersItemIdentification { get; set; }
		public StandardItemIdentification StandardItemIdentification { get; set; }
	}

	public class Price
	{
		public decimal PriceAmount { get; set; }
		/// <summary>
		/// BaseQuantity is an int while PriceAmount is decimal, so the quantity a price refers to
		/// must be whole.
		/// </summary>
		public int BaseQuantity { get; set; }
	}

	/// <summary>
	/// InvoiceLine has its own AllowanceCharge2 type, separate from the document-level one,
	/// but shares the document-level TaxTotal.
	/// </summary>
	public class InvoiceLine
	{
		/// <summary>
		/// An int, so only whole quantities fit and 1.5 units cannot be expressed, while the line
		/// amount below is decimal.
		/// </summary>
		public int InvoicedQuantity { get; set; }
		public decimal LineExtensionAmount { get; set; }
		public bool FreeOfChargeIndicator { get; set; }
		/// <summary>
		/// A single charge per line, where the document holds a list of AllowanceCharge.
		/// </summary>
		public AllowanceCharge2 AllowanceCharge { get; set; }
		/// <summary>
		/// Typed object like PartyTaxScheme.RegistrationAddress, so any value is accepted; null
		/// when unset.
		/// </summary>
		public object PricingReference { get; set; }
		public TaxTotal TaxTotal { get; set; }
		public Item Item { get; set; }
		public Price Price { get; set; }
	}

	/// <summary>
	/// Top-level invoice request; dates are DateTime, so their text form is left to the JSON
	/// serializer.
	/// </summary>
	public class ElectronicBill
	{
		public string Login { get; set; }
		public string InvoiceAuthorization { get; set; }
		/// <summary>
		/// Dates are non-nullable DateTime, so each one left unset holds DateTime.MinValue.
		/// </summary>
		public DateTime StartDate { get; set; }
		public DateTime EndDate { get; set; }
		public int From { get; set; }
		public int To { get; set; }
		public string TechnicalKey { get; set; }
		public DateTime IssueDate { get; set; }
		public int BillId { get; set; }
		public string IssuerId { get; set; }
		public int CountryId { get; set; }
		public int SubsidiaryId { get; set; }
		public int ModuleId { get; set; }
		public int TypeIdClient { get; set; }
		public string Prefix { get; set; }
		public DateTime DueDate { get; set; }
		public string InvoiceTypeCode { get; set; }
		public string Note { get; set; }
		public string DocumentCurrencyCode { get; set; }
		public AccountingCustomerParty AccountingCustomerParty { get; set; }
		public AccountingSupplierParty AccountingSupplierParty { get; set; }
		public PaymentMeans PaymentMeans { get; set; }
		/// <summary>
		/// AllowanceCharges, TaxTotals and InvoiceLines start null; create each list before adding
		/// entries.
		/// </summary>
		public List<AllowanceCharge> AllowanceCharges { get; set; }
		public List<TaxTotal> TaxTotals { get; set; }
		public LegalMonetaryTotal LegalMonetaryTotal { get; set; }
		public List<InvoiceLine> InvoiceLines { get; set; }
	}

	//Notas crédito y débito

	/// <summary>
	/// Credit-note line; TaxTotal is a single object here, not a list as on the document.
	/// </summary>
	public class CreditNoteLine
	{
		/// <summary>
		/// Quantities are int here too, as on InvoiceLine, so fractional amounts cannot be credited
		/// by quantity.
		/// </summary>
		public int CreditedQuantity { get; set; }
		public decimal LineExtensionAmount { get; set; }
		public object PricingReference { get; set; }
		public TaxTotal TaxTotal { get; set; }
		public Item Item { get; set; }
		public Price Price { get; set; }
	}

	/// <summary>
	/// Same shape as CreditNoteLine except that the quantity is named DebitedQuantity.
	/// </summary>
	public class DebitNoteLine
	{
		public int DebitedQuantity { get; set; }
		public decimal LineExtensionAmount { get; set; }
		public object PricingReference { get; set; }
		public TaxTotal TaxTotal { get; set; }
		public Item Item { get; set; }
		public Price Price { get; set; }
	}

	/// <summary>
	/// Credit-note request; BillId is the referenced invoice number as text, unlike the int
	/// BillId of ElectronicBill.
	/// </summary>
	public class CreditNote
	{
		public string Login { get; set; }
		public DateTime IssueDate { get; set; }
		public string BillId { get; set; }
		public int CreditNoteId { get; set; }
		public string IssuerId { get; set; }
		public int CountryId { get; set; }
		public int TypeIdClient { get; set; }
		public string Prefix { get; set; }
		public string Note { get; set; }
		public string DocumentCurrencyCode { get; set; }
		public AccountingCustomerParty AccountingCustomerParty { get; set; }
		public AccountingSupplierParty AccountingSupplierParty { get; set; }
		public PaymentMeans PaymentMeans { get; set; }
		public List<TaxTotal> TaxTotals { get; set; }
		public LegalMonetaryTotal LegalMonetaryTotal { get; set; }
		public List<CreditNoteLine> CreditNoteLines { get; set; }
	}

	/// <summary>
	/// Mirrors CreditNote field for field, with DebitNoteId and DebitNoteLines in place of the
	/// credit-note members.
	/// </summary>
	public class DebitNote
	{
		public string Login { get; set; }
		public DateTime IssueDate { get; set; }
		public string BillId { get; set; }
		public int DebitNoteId { get; set; }
		public string IssuerId { get; set; }
		public int CountryId { get; set; }
		public int TypeIdClient { get; set; }
		public string Prefix { get; set; }
		public string Note { get; set; }
		public string DocumentCurrencyCode { get; set; }
		public AccountingCustomerParty AccountingCustomerParty { get; set; }
		public AccountingSupplierParty AccountingSupplierParty { get; set; }
		public PaymentMeans PaymentMeans { get; set; }
		public List<TaxTotal> TaxTotals { get; set; }
		public LegalMonetaryTotal LegalMonetaryTotal { get; set; }
		public List<DebitNoteLine> DebitNoteLines { get; set; }
	}

	//Respuesta

	/// <summary>
	/// Tax API answer to an invoice or note. CodeMessage is the result code in the body (400 =
	/// sent with an expired date, 300 and above = rejected); QR is Base64 of UTF-8 text.
	/// </summary>
	public class ServiceResponse
	{
		public string CUFE { get; set; }
		public string QR { get; set; }
		public int CodeMessage { get; set; }
		public string Message { get; set; }
	}
}
