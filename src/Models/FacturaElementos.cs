/*
 * Maps an XML document with parties, delivery terms, advances, discounts, taxes, withholdings,
 * totals, item lines and extension blocks onto plain classes that System.Xml.Serialization reads
 * and writes. Each class is one element. Properties marked XmlAttribute become attributes,
 * XmlElement properties become child elements, and XmlText captures the element's own character
 * data. Lists marked XmlElement hold repeated sibling elements with no extra wrapper, so each
 * plural class such as Impuestos is itself the wrapper for its singular items. Linea and Detalle
 * can contain each other, and Extensiones reuses Detalle and Totales for amounts in another
 * currency.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;


namespace SendEmailDelay.Models
{
    /// <summary>
    /// XmlRoot names the element only when Transportador is the top object given to the serializer;
    /// when it is nested, as under Entrega, the XmlElement name on the parent's property decides
    /// the tag.
    /// </summary>
    [XmlRoot(ElementName = "Transportador")]
    public class Transportador
    {
        /// <summary>
        /// Child elements are written in the order their properties are declared, so moving these
        /// properties changes the output order.
        /// </summary>
        [XmlElement(ElementName = "Direccion")]
        public Direccion Direccion { get; set; }
        [XmlElement(ElementName = "ObligacionesTransportador")]
        public ObligacionesTransportador ObligacionesTransportador { get; set; }
        [XmlElement(ElementName = "DireccionFiscal")]
        public DireccionFiscal DireccionFiscal { get; set; }
        [XmlElement(ElementName = "TributoTransportador")]
        public TributoTransportador TributoTransportador { get; set; }
        [XmlElement(ElementName = "Contacto")]
        public Contacto Contacto { get; set; }
        /// <summary>
        /// String attributes left null are omitted when writing, while the int attributes below are
        /// always written, as 0 when unset.
        /// </summary>
        [XmlAttribute(AttributeName = "NombreComercial")]
        public string NombreComercial { get; set; }
        [XmlAttribute(AttributeName = "RazonSocial")]
        public string RazonSocial { get; set; }
        [XmlAttribute(AttributeName = "TipoRegimen")]
        public int TipoRegimen { get; set; }
        [XmlAttribute(AttributeName = "TipoIdentificacion")]
        public int TipoIdentificacion { get; set; }
        /// <summary>
        /// Parsed as a 32-bit integer, so on reading, text outside that range or containing
        /// separators such as dots makes Deserialize throw an InvalidOperationException.
        /// </summary>
        [XmlAttribute(AttributeName = "NumeroIdentificacion")]
        public int NumeroIdentificacion { get; set; }
        [XmlAttribute(AttributeName = "DV")]
        public int DV { get; set; }
        [XmlAttribute(AttributeName = "NumeroMatriculaMercantil")]
        public int NumeroMatriculaMercantil { get; set; }
        /// <summary>
        /// Collects character data that sits directly inside the element, alongside the child
        /// elements above.
        /// </summary>
        [XmlText]
        public string Text { get; set; }
    }

    [XmlRoot(ElementName = "Entrega")]
    public class Entrega
    {
        [XmlElement(ElementName = "Direccion")]
        public Direccion Direccion { get; set; }
        [XmlElement(ElementName = "Transportador")]
        public Transportador Transportador { get; set; }
        /// <summary>
        /// Both values use the xs:dateTime format, so a time-only value such as 14:30:00 in
        /// HoraSalida fails to parse, and when writing, HoraSalida carries a full date as well as
        /// its time.
        /// </summary>
        [XmlAttribute(AttributeName = "FechaSalida")]
        public DateTime FechaSalida { get; set; }
        [XmlAttribute(AttributeName = "HoraSalida")]
        public DateTime HoraSalida { get; set; }
        [XmlText]
        public string Text { get; set; }
    }

    [XmlRoot(ElementName = "TerminoEntrega")]
    public class TerminoEntrega
    {
        /// <summary>
        /// A missing ID attribute reads as 0, which cannot be told apart from an explicit ID of 0.
        /// </summary>
        [XmlAttribute(AttributeName = "ID")]
        public int ID { get; set; }
        [XmlAttribute(AttributeName = "TerminosEspeciales")]
        public string TerminosEspeciales { get; set; }
        [XmlAttribute(AttributeName = "Incoterms")]
        public string Incoterms { get; set; }
        [XmlAttribute(AttributeName = "DescripcionIncoterms")]
        public string DescripcionIncoterms { get; set; }
    }

    [XmlRoot(ElementName = "TerminosEntrega")]
    public class TerminosEntrega
    {
        /// <summary>
        /// Each TerminoEntrega child of the TerminosEntrega element becomes one list item in
        /// document order, with no inner array wrapper because XmlElement is on the list.
        /// </summary>
        [XmlElement(ElementName = "TerminoEntrega")]
        public List<TerminoEntrega> TerminoEntrega { get; set; }
    }

    [XmlRoot(ElementName = "Anticipo")]
    public class Anticipo
    {
        [XmlAttribute(AttributeName = "IDPago")]
        public string IDPago { get; set; }
        /// <summary>
        /// Decimal keeps the amount exactly as written, e.g. 1500.75 reads back as 1500.75 without
        /// binary rounding.
        /// </summary>
        [XmlAttribute(AttributeName = "ValorPagoAnticipo")]
        public decimal ValorPagoAnticipo { get; set; }
        [XmlAttribute(AttributeName = "MonedaAnticipo")]
        public string MonedaAnticipo { get; set; }
        /// <summary>
        /// FechaRecepcion and FechaPago are DateTime, while HoraPago is a string, so the hour is
        /// kept as raw text and neither validated nor converted.
        /// </summary>
        [XmlAttribute(AttributeName = "FechaRecepcion")]
        public DateTime FechaRecepcion { get; set; }
        [XmlAttribute(AttributeName = "FechaPago")]
        public DateTime FechaPago { get; set; }
        [XmlAttribute(AttributeName = "HoraPago")]
        public string HoraPago { get; set; }
        [XmlAttribute(AttributeName = "InstruccionesAnticipos")]
        public string InstruccionesAnticipos { get; set; }
    }

    [XmlRoot(ElementName = "Anticipos")]
    public class Anticipos
    {
        [XmlElement(ElementName = "Anticipo")]
        public List<Anticipo> Anticipo { get; set; }
    }

    [XmlRoot(ElementName = "DescuentoOCargo")]
    public class DescuentoOCargo
    {
        /// <summary>
        /// Every attribute here is a value type, so an absent one reads as 0 or false and is
        /// written back explicitly.
        /// </summary>
        [XmlAttribute(AttributeName = "ID")]
        public int ID { get; set; }
        /// <summary>
        /// Reading accepts only true, false, 1 and 0 for this flag, and any other spelling,
        /// including True with a capital, makes deserialization fail. Writing emits true or false.
        /// </summary>
        [XmlAttribute(AttributeName = "Indicador")]
        public bool Indicador { get; set; }
        [XmlAttribute(AttributeName = "CodigoDescuento")]
        public int CodigoDescuento { get; set; }
        [XmlAttribute(AttributeName = "Justificacion")]
        public string Justificacion { get; set; }
        /// <summary>
        /// Porcentaje is a double but Valor and ValorBase are int, so Porcentaje="10.5" Valor="150"
        /// reads, while Valor="150.5" does not.
        /// </summary>
        [XmlAttribute(AttributeName = "Porcentaje")]
        public double Porcentaje { get; set; }
        [XmlAttribute(AttributeName = "Valor")]
        public int Valor { get; set; }
        [XmlAttribute(AttributeName = "ValorBase")]
        public int ValorBase { get; set; }
    }

    [XmlRoot(ElementName = "DescuentosOCargos")]
    public class DescuentosOCargos
    {
        [XmlElement(ElementName = "DescuentoOCargo")]
        public List<DescuentoOCargo> DescuentoOCargo { get; set; }
    }

    /// <summary>
    /// TasaDeCambio has no origin currency attribute. TasaDeCambioAlterna adds MonedaOrigen and
    /// names its date attribute differently.
    /// </summary>
    [XmlRoot(ElementName = "TasaDeCambio")]
    public class TasaDeCambio
    {
        [XmlAttribute(AttributeName = "MonedaDestino")]
        public string MonedaDestino { get; set; }
        [XmlAttribute(AttributeName = "ValorTasaDeCambio")]
        public decimal ValorTasaDeCambio { get; set; }
        [XmlAttribute(AttributeName = "FechaTasaDeCambio")]
        public DateTime FechaTasaDeCambio { get; set; }
    }

    [XmlRoot(ElementName = "TasaDeCambioAlterna")]
    public class TasaDeCambioAlterna
    {
        [XmlAttribute(AttributeName = "MonedaOrigen")]
        public string MonedaOrigen { get; set; }
        [XmlAttribute(AttributeName = "MonedaDestino")]
        public string MonedaDestino { get; set; }
        [XmlAttribute(AttributeName = "ValorTasaDeCambio")]
        public decimal ValorTasaDeCambio { get; set; }
        [XmlAttribute(AttributeName = "FechaTasaCambioAlterna")]
        public DateTime FechaTasaCambioAlterna { get; set; }
    }

    /// <summary>
    /// Subtotal is shared by Impuesto and Retencion, so a change to its attributes alters both
    /// elements.
    /// </summary>
    [XmlRoot(ElementName = "Subtotal")]
    public class Subtotal
    {
        [XmlAttribute(AttributeName = "ValorBase")]
        public decimal ValorBase { get; set; }
        [XmlAttribute(AttributeName = "Valor")]
        public decimal Valor { get; set; }
        [XmlAttribute(AttributeName = "Porcentaje")]
        public decimal Porcentaje { get; set; }
    }

    [XmlRoot(ElementName = "Impuesto")]
    public class Impuesto
    {
        /// <summary>
        /// The tax's Valor and its Subtotal's Valor are read independently; nothing here computes
        /// one from the other or from ValorBase and Porcentaje.
        /// </summary>
        [XmlElement(ElementName = "Subtotal")]
        public Subtotal Subtotal { get; set; }
        [XmlAttribute(AttributeName = "Valor")]
        public decimal Valor { get; set; }
        [XmlAttribute(AttributeName = "Tipo")]
        public string Tipo { get; set; }
        [XmlAttribute(AttributeName = "Nombre")]
        public string Nombre { get; set; }
        /// <summary>
        /// Redondeo is a double while Valor is decimal, so the rounding adjustment is held in
        /// binary floating point.
        /// </summary>
        [XmlAttribute(AttributeName = "Redondeo")]
        public double Redondeo { get; set; }
    }

    [XmlRoot(ElementName = "Impuestos")]
    public class Impuestos
    {
        [XmlElement(ElementName = "Impuesto")]
        public List<Impuesto> Impuesto { get; set; }
    }

    [XmlRoot(ElementName = "Retencion")]
    public class Retencion
    {
        /// <summary>
        /// Retencion reuses Subtotal but types Tipo as int and Valor as double, unlike Impuesto. A
        /// Tipo containing letters is accepted in Impuesto but fails to read here.
        /// </summary>
        [XmlElement(ElementName = "Subtotal")]
        public Subtotal Subtotal { get; set; }
        [XmlAttribute(AttributeName = "Valor")]
        public double Valor { get; set; }
        [XmlAttribute(AttributeName = "Tipo")]
        public int Tipo { get; set; }
        [XmlAttribute(AttributeName = "Nombre")]
        public string Nombre { get; set; }
    }

    [XmlRoot(ElementName = "Retenciones")]
    public class Retenciones
    {
        [XmlElement(ElementName = "Retencion")]
        public List<Retencion> Retencion { get; set; }
    }

    /// <summary>
    /// All amounts are decimal except Redondeo, which is int, so a rounding value such as 0.5 fails
    /// to deserialize.
    /// </summary>
    [XmlRoot(ElementName = "Totales")]
    public class Totales
    {
        [XmlAttribute(AttributeName = "Bruto")]
        public decimal Bruto { get; set; }
        [XmlAttribute(AttributeName = "BaseImponible")]
        public decimal BaseImponible { get; set; }
        [XmlAttribute(AttributeName = "BrutoMasImpuestos")]
        public decimal BrutoMasImpuestos { get; set; }
        [XmlAttribute(AttributeName = "Cargos")]
        public decimal Cargos { get; set; }
        [XmlAttribute(AttributeName = "Descuentos")]
        public decimal Descuentos { get; set; }
        [XmlAttribute(AttributeName = "Impuestos")]
        public decimal Impuestos { get; set; }
        [XmlAttribute(AttributeName = "Retenciones")]
        public decimal Retenciones { get; set; }
        /// <summary>
        /// Each total is read exactly as written. The class does not derive General from Bruto,
        /// Impuestos, Retenciones or Anticipo, so the values stay consistent only if the producer
        /// of the XML keeps them so.
        /// </summary>
        [XmlAttribute(AttributeName = "General")]
        public decimal General { get; set; }
        [XmlAttribute(AttributeName = "Anticipo")]
        public decimal Anticipo { get; set; }
        [XmlAttribute(AttributeName = "Redondeo")]
        public int Redondeo { get; set; }
        [XmlAttribute(AttributeName = "TotalDescuentosLineas")]
        public decimal TotalDescuentosLineas { get; set; }
        [XmlAttribute(AttributeName = "TotalCargosLineas")]
        public decimal TotalCargosLineas { get; set; }
        [XmlAttribute(AttributeName = "TotalOtros1")]
        public decimal TotalOtros1 { get; set; }
        [XmlAttribute(AttributeName = "TotalOtros2")]
        public decimal TotalOtros2 { get; set; }
        [XmlAttribute(AttributeName = "TotalReteFuente")]
        public decimal TotalReteFuente { get; set; }
        [XmlAttribute(AttributeName = "TotalReteIva")]
        public decimal TotalReteIva { get; set; }
        [XmlAttribute(AttributeName = "TotalReteIca")]
        public decimal TotalReteIca { get; set; }
        [XmlAttribute(AttributeName = "Base")]
        public decimal Base { get; set; }
        [XmlAttribute(AttributeName = "TotalIva")]
        public decimal TotalIva { get; set; }
        [XmlAttribute(AttributeName = "TotalImpoconsumo")]
        public decimal TotalImpoconsumo { get; set; }
        [XmlAttribute(AttributeName = "TotalIca")]
        public decimal TotalIca { get; set; }
    }

    /// <summary>
    /// DescuentoLineas and Subtotales hold whole-number amounts only, unlike the decimal fields in
    /// Totales.
    /// </summary>
    [XmlRoot(ElementName = "DescuentoLineas")]
    public class DescuentoLineas
    {
        [XmlAttribute(AttributeName = "Valor")]
        public int Valor { get; set; }
    }

    [XmlRoot(ElementName = "Subtotales")]
    public class Subtotales
    {
        [XmlAttribute(AttributeName = "SubtotalBrutoLineas")]
        public int SubtotalBrutoLineas { get; set; }
        [XmlAttribute(AttributeName = "SubtotalBruto")]
        public int SubtotalBruto { get; set; }
    }

    [XmlRoot(ElementName = "InformacionAdicional")]
    public class InformacionAdicional
    {
        [XmlElement(ElementName = "DescuentoLineas")]
        public DescuentoLineas DescuentoLineas { get; set; }
        [XmlElement(ElementName = "Subtotales")]
        public Subtotales Subtotales { get; set; }
        [XmlElement(ElementName = "DocumentoReferencia")]
        public DocumentoReferencia DocumentoReferencia { get; set; }
    }

    /// <summary>
    /// Describes one item line through attributes. Its only child element is Linea, which can hold
    /// another Detalle, so the XML decides how deep the nesting goes. When writing, an object graph
    /// in which a Detalle leads back to one of its ancestors makes the serializer throw on the
    /// circular reference.
    /// </summary>
    [XmlRoot(ElementName = "Detalle")]
    public class Detalle
    {
        [XmlAttribute(AttributeName = "NumeroLinea")]
        public int NumeroLinea { get; set; }
        [XmlAttribute(AttributeName = "Nota")]
        public string Nota { get; set; }
        /// <summary>
        /// Cantidad, CantidadXEmpaque and CantidadBase are int, so a fractional quantity such as
        /// 2.5 cannot be read, whereas amounts such as PrecioUnitario are decimal.
        /// </summary>
        [XmlAttribute(AttributeName = "Cantidad")]
        public int Cantidad { get; set; }
        [XmlAttribute(AttributeName = "UnidadMedida")]
        public string UnidadMedida { get; set; }
        [XmlAttribute(AttributeName = "SubTotalLinea")]
        public decimal SubTotalLinea { get; set; }
        [XmlAttribute(AttributeName = "Descripcion")]
        public string Descripcion { get; set; }
        [XmlAttribute(AttributeName = "CantidadXEmpaque")]
        public int CantidadXEmpaque { get; set; }
        [XmlAttribute(AttributeName = "Marca")]
        public string Marca { get; set; }
        [XmlAttribute(AttributeName = "NombreModelo")]
        public string NombreModelo { get; set; }
        [XmlAttribute(AttributeName = "CantidadBase")]
        public int CantidadBase { get; set; }
        [XmlAttribute(AttributeName = "UnidadCantidadBase")]
        public string UnidadCantidadBase { get; set; }
        [XmlAttribute(AttributeName = "PrecioUnitario")]
        public decimal PrecioUnitario { get; set; }
        [XmlAttribute(AttributeName = "ValorTotalItem")]
        public decimal ValorTotalItem { get; set; }
        /// <summary>
        /// Ocultar uses the same true, false, 1 or 0 parsing as Indicador in DescuentoOCargo.
        /// </summary>
        [XmlAttribute(AttributeName = "Ocultar")]
        public bool Ocultar { get; set; }
        [XmlAttribute(AttributeName = "Agrupador")]
        public string Agrupador { get; set; }
        [XmlAttribute(AttributeName = "OrdenCompra")]
        public string OrdenCompra { get; set; }
        /// <summary>
        /// An absent date reads as DateTime.MinValue and is written back as 0001-01-01T00:00:00, so
        /// a round trip adds these attributes even when the source lacked them.
        /// </summary>
        [XmlAttribute(AttributeName = "FechaOrdenCompra")]
        public DateTime FechaOrdenCompra { get; set; }
        [XmlAttribute(AttributeName = "OrdenRecibo")]
        public string OrdenRecibo { get; set; }
        [XmlAttribute(AttributeName = "FechaOrdenRecibo")]
        public DateTime FechaOrdenRecibo { get; set; }
        [XmlAttribute(AttributeName = "IdentificadorBS")]
        public int IdentificadorBS { get; set; }
        [XmlAttribute(AttributeName = "IdentificadorUnico")]
        public string IdentificadorUnico { get; set; }
        /// <summary>
        /// Although declared last, this element is written after every attribute, since the
        /// serializer puts all attributes in the start tag before any child element.
        /// </summary>
        [XmlElement(ElementName = "Linea")]
        public Linea Linea { get; set; }
    }

    [XmlRoot(ElementName = "DescripcionesAdicionales")]
    public class DescripcionesAdicionales
    {
        /// <summary>
        /// The text of each Descripcion child becomes one string, in document order; the items
        /// carry no attributes of their own.
        /// </summary>
        [XmlElement(ElementName = "Descripcion")]
        public List<string> Descripcion { get; set; }
    }

    [XmlRoot(ElementName = "NotasAdicionales")]
    public class NotasAdicionales
    {
        [XmlElement(ElementName = "Nota")]
        public List<string> Nota { get; set; }
    }

    [XmlRoot(ElementName = "PrecioReferencia")]
    public class PrecioReferencia
    {
        [XmlAttribute(AttributeName = "ValorArticulo")]
        public decimal ValorArticulo { get; set; }
        [XmlAttribute(AttributeName = "CodigoTipoPrecio")]
        public string CodigoTipoPrecio { get; set; }
        [XmlAttribute(AttributeName = "MonedaPrecioReferencia")]
        public string MonedaPrecioReferencia { get; set; }
    }

    [XmlRoot(ElementName = "CodificacionVendedor")]
    public class CodificacionVendedor
    {
        [XmlAttribute(AttributeName = "CodigoArticulo")]
        public string CodigoArticulo { get; set; }
        [XmlAttribute(AttributeName = "CodigoExtendido")]
        public string CodigoExtendido { get; set; }
    }

    [XmlRoot(ElementName = "CodificacionEstandar")]
    public class CodificacionEstandar
    {
        /// <summary>
        /// Both codes are int, while CodificacionVendedor uses strings. Vendor codes therefore keep
        /// leading zeros and letters, but standard codes do not: 00123 reads as 123 and is written
        /// back as 123.
        /// </summary>
        [XmlAttribute(AttributeName = "CodigoArticulo")]
        public int CodigoArticulo { get; set; }
        [XmlAttribute(AttributeName = "CodigoEstandar")]
        public int CodigoEstandar { get; set; }
    }

    [XmlRoot(ElementName = "CodificacionesEstandar")]
    public class CodificacionesEstandar
    {
        /// <summary>
        /// Holds a single CodificacionEstandar despite the plural element name.
        /// </summary>
        [XmlElement(ElementName = "CodificacionEstandar")]
        public CodificacionEstandar CodificacionEstandar { get; set; }
    }

    [XmlRoot(ElementName = "CodificacionComprador")]
    public class CodificacionComprador
    {
        [XmlAttribute(AttributeName = "ID")]
        public string ID { get; set; }
        [XmlAttribute(AttributeName = "Codigo")]
        public string Codigo { get; set; }
    }

    [XmlRoot(ElementName = "CampoAdicional")]
    public class CampoAdicional
    {
        [XmlAttribute(AttributeName = "Nombre")]
        public string Nombre { get; set; }
        [XmlAttribute(AttributeName = "Valor")]
        public string Valor { get; set; }
        /// <summary>
        /// Nombre and Valor hold a free-form name and value as text. Cantidad is the only numeric
        /// attribute, so it is written as 0 even for fields that carry no quantity.
        /// </summary>
        [XmlAttribute(AttributeName = "Cantidad")]
        public int Cantidad { get; set; }
        [XmlAttribute(AttributeName = "Unidad")]
        public string Unidad { get; set; }
        [XmlAttribute(AttributeName = "NombreEsquema")]
        public string NombreEsquema { get; set; }
        [XmlAttribute(AttributeName = "IDEsquema")]
        public string IDEsquema { get; set; }
        [XmlAttribute(AttributeName = "Categoria")]
        public string Categoria { get; set; }
    }

    [XmlRoot(ElementName = "DatosAdicionales")]
    public class DatosAdicionales
    {
        /// <summary>
        /// DatosAdicionales, Categoria and InformacionAdicionalRow all reuse CampoAdicional as
        /// repeated children, each adding one distinguishing attribute: a category string, a name,
        /// or a numeric ID.
        /// </summary>
        [XmlElement(ElementName = "CampoAdicional")]
        public List<CampoAdicional> CampoAdicional { get; set; }
        [XmlAttribute(AttributeName = "Categoria")]
        public string Categoria { get; set; }
    }

    [XmlRoot(ElementName = "Mandante")]
    public class Mandante
    {
        /// <summary>
        /// Nit is long, so it accepts numbers up to 9223372036854775807, wider than the int
        /// NumeroIdentificacion of Transportador.
        /// </summary>
        [XmlAttribute(AttributeName = "Nit")]
        public long Nit { get; set; }
        /// <summary>
        /// DV and TipoIdentificacion stay int here, as in Transportador; only Nit is widened.
        /// </summary>
        [XmlAttribute(AttributeName = "DV")]
        public int DV { get; set; }
        [XmlAttribute(AttributeName = "TipoIdentificacion")]
        public int TipoIdentificacion { get; set; }
    }

    /// <summary>
    /// Gathers the parts of an item line. Every member is an optional child element, and null
    /// members are left out when writing.
    /// </summary>
    [XmlRoot(ElementName = "Linea")]
    public class Linea
    {
        [XmlElement(ElementName = "Detalle")]
        public Detalle Detalle { get; set; }
        [XmlElement(ElementName = "DescripcionesAdicionales")]
        public DescripcionesAdicionales DescripcionesAdicionales { get; set; }
        [XmlElement(ElementName = "NotasAdicionales")]
        public NotasAdicionales NotasAdicionales { get; set; }
        [XmlElement(ElementName = "PrecioReferencia")]
        public PrecioReferencia PrecioReferencia { get; set; }
        [XmlElement(ElementName = "DescuentosOCargos")]
        public DescuentosOCargos DescuentosOCargos { get; set; }
        /// <summary>
        /// Linea accepts both the Impuestos wrapper and a single Impuesto element, so a tax may
        /// appear in either form, and code reading taxes has to check both properties.
        /// </summary>
        [XmlElement(ElementName = "Impuestos")]
        public Impuestos Impuestos { get; set; }
        [XmlElement(ElementName = "Retenciones")]
        public Retenciones Retenciones { get; set; }
        [XmlElement(ElementName = "CodificacionVendedor")]
        public CodificacionVendedor CodificacionVendedor { get; set; }
        [XmlElement(ElementName = "CodificacionesEstandar")]
        public CodificacionesEstandar CodificacionesEstandar { get; set; }
        [XmlElement(ElementName = "CodificacionComprador")]
        public CodificacionComprador CodificacionComprador { get; set; }
        [XmlElement(ElementName = "DatosAdicionales")]
        public DatosAdicionales DatosAdicionales { get; set; }
        [XmlElement(ElementName = "Mandante")]
        public Mandante Mandante { get; set; }
        [XmlElement(ElementName = "InformacionAdicional")]
        public InformacionAdicional InformacionAdicional { get; set; }
        [XmlElement(ElementName = "Impuesto")]
        public Impuesto Impuesto { get; set; }
        /// <summary>
        /// Descuento is a simpler form than DescuentosOCargos, carrying only a whole-number
        /// Porcentaje and DescuentoValor.
        /// </summary>
        [XmlElement(ElementName = "Descuento")]
        public Descuento Descuento { get; set; }
    }

    [XmlRoot(ElementName = "Descuento")]
    public class Descuento
    {
        [XmlAttribute(AttributeName = "Porcentaje")]
        public int Porcentaje { get; set; }
        [XmlAttribute(AttributeName = "DescuentoValor")]
        public int DescuentoValor { get; set; }
    }

    /// <summary>
    /// Reuses Detalle and Totales, so amounts restated in Currency take the same shape as the main
    /// ones. ExchangeRate is a separate decimal, and nothing here multiplies values by it.
    /// </summary>
    [XmlRoot(ElementName = "ForeignCurrency")]
    public class ForeignCurrency
    {
        [XmlElement(ElementName = "Detalle")]
        public Detalle Detalle { get; set; }
        [XmlElement(ElementName = "Totales")]
        public Totales Totales { get; set; }
        [XmlAttribute(AttributeName = "Currency")]
        public string Currency { get; set; }
        [XmlAttribute(AttributeName = "ExchangeRate")]
        public decimal ExchangeRate { get; set; }
    }

    [XmlRoot(ElementName = "Categoria")]
    public class Categoria
    {
        [XmlElement(ElementName = "CampoAdicional")]
        public List<CampoAdicional> CampoAdicional { get; set; }
        [XmlAttribute(AttributeName = "Nombre")]
        public string Nombre { get; set; }
    }

    /// <summary>
    /// Grupo holds one Categoria and Interoperabilidad holds one Grupo, giving a fixed three-level
    /// path down to the CampoAdicional list.
    /// </summary>
    [XmlRoot(ElementName = "Grupo")]
    public class Grupo
    {
        [XmlElement(ElementName = "Categoria")]
        public Categoria Categoria { get; set; }
        [XmlAttribute(AttributeName = "Nombre")]
        public string Nombre { get; set; }
    }

    [XmlRoot(ElementName = "Interoperabilidad")]
    public class Interoperabilidad
    {
        [XmlElement(ElementName = "Grupo")]
        public Grupo Grupo { get; set; }
        /// <summary>
        /// URLAdjunto is kept as plain text with no format check.
        /// </summary>
        [XmlAttribute(AttributeName = "URLAdjunto")]
        public string URLAdjunto { get; set; }
    }

    [XmlRoot(ElementName = "InformacionAdicionalRow")]
    public class InformacionAdicionalRow
    {
        [XmlElement(ElementName = "CampoAdicional")]
        public List<CampoAdicional> CampoAdicional { get; set; }
        /// <summary>
        /// ID is int, so a row whose ID attribute is missing reads as 0.
        /// </summary>
        [XmlAttribute(AttributeName = "ID")]
        public int ID { get; set; }
    }

    [XmlRoot(ElementName = "InformacionAdicionalRows")]
    public class InformacionAdicionalRows
    {
        [XmlElement(ElementName = "InformacionAdicionalRow")]
        public List<InformacionAdicionalRow> InformacionAdicionalRow { get; set; }
    }

    /// <summary>
    /// Groups optional extension blocks. Each member stays null unless its element is present, and
    /// writing an Extensiones object whose members are all null produces an empty Extensiones
    /// element.
    /// </summary>
    [XmlRoot(ElementName = "Extensiones")]
    public class Extensiones
    {
        [XmlElement(ElementName = "ForeignCurrency")]
        public ForeignCurrency ForeignCurrency { get; set; }
        [XmlElement(ElementName = "DatosAdicionales")]
        public DatosAdicionales DatosAdicionales { get; set; }
        [XmlElement(ElementName = "Interoperabilidad")]
        public Interoperabilidad Interoperabilidad { get; set; }
        [XmlElement(ElementName = "InformacionAdicionalRows")]
        public InformacionAdicionalRows InformacionAdicionalRows { get; set; }
    }
}
