/*
 * Holds one CodigoObligacion child as text, unlike the list in ObligacionesCliente.
 */
using System.Xml.Serialization;

namespace SendEmailDelay.Models
{
    [XmlRoot(ElementName="Obligaciones")]
    public class Obligaciones { 
        [XmlElement(ElementName="CodigoObligacion")]
        public string CodigoObligacion { get; set; } 
    }
}
