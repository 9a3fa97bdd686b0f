/*
 * Holds a single CodigoObligacion child as text; it is null when the child is absent.
 */
using System.Xml.Serialization;

namespace SendEmailDelay.Models
{
    [XmlRoot(ElementName="ObligacionesTransportador")]
    public class ObligacionesTransportador { 
        [XmlElement(ElementName="CodigoObligacion")]
        public string CodigoObligacion { get; set; } 
    }
}
