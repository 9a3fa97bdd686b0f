/*
 * Holds one FacturaRelacionada child, not a list; it is null when that child is absent.
 */
using System.Xml.Serialization;

namespace SendEmailDelay.Models
{
    [XmlRoot(ElementName="FacturasRelacionadas")]
    public class FacturasRelacionadas { 
        [XmlElement(ElementName="FacturaRelacionada")]
        public FacturaRelacionada FacturaRelacionada { get; set; } 
    }
}
