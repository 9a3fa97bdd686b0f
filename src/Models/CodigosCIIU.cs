/*
 * Reads every CIIU child element as an int and keeps them in document order.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SendEmailDelay.Models
{
    [XmlRoot(ElementName="CodigosCIIU")]
    public class CodigosCIIU { 
        [XmlElement(ElementName="CIIU")]
        public List<int> CIIU { get; set; }
    }
}
