/*
 * Collects every DocumentoDespacho child element into a list, keeping the order of the XML.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SendEmailDelay.Models
{
    [XmlRoot(ElementName="DocumentosDeDespacho")]
    public class DocumentosDeDespacho { 
        [XmlElement(ElementName="DocumentoDespacho")]
        public List<DocumentoDespacho> DocumentoDespacho { get; set; } 
    }
}
