/*
 * Holds a single NCRelacionada child rather than a list; it is null when absent.
 */
using System.Xml.Serialization;

namespace SendEmailDelay.Models
{
    [XmlRoot(ElementName="NCRelacionadas")]
    public class NCRelacionadas { 
        [XmlElement(ElementName="NCRelacionada")]
        public NCRelacionada NCRelacionada { get; set; } 
    }
}
