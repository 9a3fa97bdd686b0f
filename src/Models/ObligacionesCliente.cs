/*
 * Reads each CodigoObligacion child as text and collects them in document order.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SendEmailDelay.Models
{
    [XmlRoot(ElementName="ObligacionesCliente")]
    public class ObligacionesCliente { 
        [XmlElement(ElementName="CodigoObligacion")]
        public List<string> CodigoObligacion { get; set; }
    }
}
