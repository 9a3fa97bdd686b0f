/*
 * Reads each Direccion child as plain text, not as a Direccion object, in document order.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SendEmailDelay.Models
{
    [XmlRoot(ElementName="DireccionesAdicionales")]
    public class DireccionesAdicionales { 
        [XmlElement(ElementName="Direccion")]
        public List<string> Direccion { get; set; } 
    }
}
