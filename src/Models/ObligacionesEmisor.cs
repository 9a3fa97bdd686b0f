/*
 * Same shape as ObligacionesCliente: every CodigoObligacion child becomes one string, in document
 * order.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SendEmailDelay.Models
{
    [XmlRoot(ElementName="ObligacionesEmisor")]
    public class ObligacionesEmisor { 
        [XmlElement(ElementName="CodigoObligacion")]
        public List<string> CodigoObligacion { get; set; }
    }
}
