/*
 * Unlike NCRelacionadas, collects every NDRelacionada child into a list, in document order.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SendEmailDelay.Models
{
    [XmlRoot(ElementName="NDRelacionadas")]
    public class NDRelacionadas { 
        [XmlElement(ElementName="NDRelacionada")]
        public List<NDRelacionada> NDRelacionada { get; set; } 
    }
}
