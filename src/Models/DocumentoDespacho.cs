/*
 * Maps a DocumentoDespacho element. Numero is kept as text, and FechaEmision is parsed as an XML
 * date-time that reads as DateTime.MinValue when absent.
 */
using System;
using System.Xml.Serialization;

namespace SendEmailDelay.Models
{
    [XmlRoot(ElementName="DocumentoDespacho")]
    public class DocumentoDespacho {
        
        [XmlAttribute(AttributeName="Numero")]
        public string Numero { get; set; } 
        [XmlAttribute(AttributeName="FechaEmision")]
        public DateTime FechaEmision { get; set; } 
    }
}
