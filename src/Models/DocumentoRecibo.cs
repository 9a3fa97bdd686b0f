/*
 * Has the same shape as DocumentoDespacho: Numero is kept as text, and FechaEmision is parsed as
 * an XML date-time that is DateTime.MinValue when missing.
 */
using System;
using System.Xml.Serialization;

namespace SendEmailDelay.Models
{
    [XmlRoot(ElementName="DocumentoRecibo")]
    public class DocumentoRecibo {
        
        [XmlAttribute(AttributeName="Numero")]
        public string Numero { get; set; } 
        [XmlAttribute(AttributeName="FechaEmision")]
        public DateTime FechaEmision { get; set; } 
    }
}
