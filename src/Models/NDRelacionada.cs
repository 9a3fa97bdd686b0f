/*
 * Maps an NDRelacionada element's three attributes. FechaEmisionND is parsed as an XML date-time
 * and is DateTime.MinValue when absent; Numero and CUDE stay text.
 */
using System;
using System.Xml.Serialization;

namespace SendEmailDelay.Models
{
    [XmlRoot(ElementName="NDRelacionada")]
    public class NDRelacionada {
        
        [XmlAttribute(AttributeName="Numero")]
        public string Numero { get; set; } 
        [XmlAttribute(AttributeName="CUDE")]
        public string CUDE { get; set; } 
        [XmlAttribute(AttributeName="FechaEmisionND")]
        public DateTime FechaEmisionND { get; set; } 
    }
}
