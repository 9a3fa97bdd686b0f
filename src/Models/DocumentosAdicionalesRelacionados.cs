/*
 * Holds a single DocumentoAdicionalRelacionado child rather than a list; the property stays null
 * when the child is absent.
 */
using System.Xml.Serialization;

namespace SendEmailDelay.Models
{
    [XmlRoot(ElementName="DocumentosAdicionalesRelacionados")]
    public class DocumentosAdicionalesRelacionados { 
        [XmlElement(ElementName="DocumentoAdicionalRelacionado")]
        public DocumentoAdicionalRelacionado DocumentoAdicionalRelacionado { get; set; } 
    }
}
