/*
 * Wraps the repeated ClienteAdicional children; each child element becomes one list entry, in
 * document order.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SendEmailDelay.Models
{
    [XmlRoot(ElementName="ClientesAdicionales")]
    public class ClientesAdicionales { 
        [XmlElement(ElementName="ClienteAdicional")]
        public List<ClienteAdicional> ClienteAdicional { get; set; } 
    }
}
