/*
 * Reads each ReferenciaPago child element as a string and collects them in document order.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SendEmailDelay.Models
{
    [XmlRoot(ElementName="IdentificadorPago")]
    public class IdentificadorPago { 
        [XmlElement(ElementName="ReferenciaPago")]
        public List<string> ReferenciaPago { get; set; }
    }
}
