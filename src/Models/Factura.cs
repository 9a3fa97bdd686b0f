/*
 * Maps an invoice XML document onto objects for XmlSerializer. Factura is the root and exposes
 * each block as a child element, while Cabecera and NumeracionDIAN carry their data as attributes
 * of their own element. ObservacionesAdicionales collects repeated Observaciones elements into a
 * list. Most values stay strings, so dates and numbers pass through exactly as written. The few
 * int properties are parsed on read and written back as numbers.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace SendEmailDelay.Models
{
    /// <summary>
    /// The XmlRoot name applies only when Factura itself is the top-level object. On the nested
    /// classes below it matters only if they are serialized alone, because the XmlElement name on
    /// the parent property decides their tag inside Factura.
    /// </summary>
    [XmlRoot(ElementName = "Factura")]
    public class Factura
    {
        [XmlElement(ElementName = "Cabecera")]
        public Cabecera Cabecera { get; set; }
        [XmlElement(ElementName = "NumeracionDIAN")]
        public NumeracionDIAN NumeracionDIAN { get; set; }
        [XmlElement(ElementName = "Emisor")]
        public Emisor Emisor { get; set; }
        [XmlElement(ElementName = "Cliente")]
        public Cliente Cliente { get; set; }
        [XmlElement(ElementName = "MediosDePago")]
        public MediosDePago MediosDePago { get; set; }
        [XmlElement(ElementName = "DescuentosOCargos")]
        public DescuentosOCargos DescuentosOCargos { get; set; }
        [XmlElement(ElementName = "Totales")]
        public Totales Totales { get; set; }
        [XmlElement(ElementName = "Linea")]
        public Linea Linea { get; set; }
        [XmlElement(ElementName = "Extensiones")]
        public Extensiones Extensiones { get; set; }
    }

    [XmlRoot(ElementName = "Cabecera")]
    public class Cabecera
    {
        [XmlAttribute(AttributeName = "Numero")]
        public string Numero { get; set; }
        [XmlAttribute(AttributeName = "OrdenCompra")]
        public string OrdenCompra { get; set; }
        [XmlAttribute(AttributeName = "FechaOrdenCompra")]
        public string FechaOrdenCompra { get; set; }
        /// <summary>
        /// Dates and times are plain strings, so no format is checked or normalized when reading or
        /// writing.
        /// </summary>
        [XmlAttribute(AttributeName = "FechaEmision")]
        public string FechaEmision { get; set; }
        [XmlAttribute(AttributeName = "Vencimiento")]
        public string Vencimiento { get; set; }
        [XmlAttribute(AttributeName = "HoraEmision")]
        public string HoraEmision { get; set; }
        [XmlAttribute(AttributeName = "MonedaFactura")]
        public string MonedaFactura { get; set; }
        [XmlAttribute(AttributeName = "Observaciones")]
        public string Observaciones { get; set; }
        [XmlAttribute(AttributeName = "TipoFactura")]
        public string TipoFactura { get; set; }
        /// <summary>
        /// Being int, this attribute must hold an integer: a non-numeric or empty value makes
        /// deserialization throw, and when writing, an unset value is emitted as 0.
        /// </summary>
        [XmlAttribute(AttributeName = "FormaDePago")]
        public int FormaDePago { get; set; }
        [XmlAttribute(AttributeName = "LineasDeFactura")]
        public int LineasDeFactura { get; set; }
        [XmlAttribute(AttributeName = "TipoOperacion")]
        public string TipoOperacion { get; set; }
        [XmlAttribute(AttributeName = "SubTipoOperacion")]
        public string SubTipoOperacion { get; set; }
        [XmlAttribute(AttributeName = "FormatoContingencia")]
        public string FormatoContingencia { get; set; }
        [XmlAttribute(AttributeName = "OrdenCompraVendedor")]
        public string OrdenCompraVendedor { get; set; }
        [XmlAttribute(AttributeName = "NitFabricanteSoftware")]
        public string NitFabricanteSoftware { get; set; }
        [XmlAttribute(AttributeName = "RazonSocialFabricanteSoftware")]
        public string RazonSocialFabricanteSoftware { get; set; }
        [XmlAttribute(AttributeName = "NombreSoftware")]
        public string NombreSoftware { get; set; }
        [XmlAttribute(AttributeName = "Ambiente")]
        public int Ambiente { get; set; }
    }

    [XmlRoot(ElementName = "ObservacionesAdicionales")]
    public class ObservacionesAdicionales
    {
        /// <summary>
        /// Without XmlArray there is no wrapper element: each Observaciones element sits directly
        /// under this element and becomes one list entry.
        /// </summary>
        [XmlElement(ElementName = "Observaciones")]
        public List<string> Observaciones { get; set; }
    }

    [XmlRoot(ElementName = "NumeracionDIAN")]
    public class NumeracionDIAN
    {
        [XmlAttribute(AttributeName = "NumeroResolucion")]
        public string NumeroResolucion { get; set; }
        [XmlAttribute(AttributeName = "FechaInicio")]
        public string FechaInicio { get; set; }
        [XmlAttribute(AttributeName = "FechaFin")]
        public string FechaFin { get; set; }
        [XmlAttribute(AttributeName = "PrefijoNumeracion")]
        public string PrefijoNumeracion { get; set; }
        /// <summary>
        /// All numbering fields are strings, so consecutive numbers keep any leading zeros and no
        /// range between ConsecutivoInicial and ConsecutivoFinal is enforced here.
        /// </summary>
        [XmlAttribute(AttributeName = "ConsecutivoInicial")]
        public string ConsecutivoInicial { get; set; }
        [XmlAttribute(AttributeName = "ConsecutivoFinal")]
        public string ConsecutivoFinal { get; set; }
    }
}
