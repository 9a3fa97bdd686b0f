/*
 * Maps four attributes of a referenced document. Only Numero is parsed, as an int, so it reads as
 * 0 when absent; FechaEmision stays unparsed text.
 */
using System.Xml.Serialization;

namespace SendEmailDelay.Models
{
    [XmlRoot(ElementName="DocumentoAdicionalReferencia")]
    public class DocumentoAdicionalReferencia {
        [XmlAttribute(AttributeName="Numero")]
        public int Numero { get; set; } 
        [XmlAttribute(AttributeName="FechaEmision")]
        public string FechaEmision { get; set; } 
        [XmlAttribute(AttributeName="TipoDocumento")]
        public string TipoDocumento { get; set; } 
        [XmlAttribute(AttributeName="UrlAdjunto")]
        public string UrlAdjunto { get; set; } 
    }
}
