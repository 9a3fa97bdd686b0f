/*
 * Holds one ReferenciaTransaccion child, not a list; the property stays null when it is absent.
 */
using System.Xml.Serialization;

namespace SendEmailDelay.Models
{
    [XmlRoot(ElementName="ReferenciasTransacciones")]
    public class ReferenciasTransacciones { 
        [XmlElement(ElementName="ReferenciaTransaccion")]
        public ReferenciaTransaccion ReferenciaTransaccion { get; set; } 
    }
}
