/*
 * Gathers each Participante child element into a list, keeping document order.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SendEmailDelay.Models
{
    [XmlRoot(ElementName="Consorcio")]
    public class Consorcio { 
        [XmlElement(ElementName="Participante")]
        public List<Participante> Participante { get; set; } 
    }
}
