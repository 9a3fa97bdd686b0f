/*
 * Collects every DocumentoAdicionalReferencia child into a list in document order; each entry
 * follows that model's attribute rules.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SendEmailDelay.Models
{
    [XmlRoot(ElementName="DocumentosAdicionalesReferencia")]
    public class DocumentosAdicionalesReferencia { 
        [XmlElement(ElementName="DocumentoAdicionalReferencia")]
        public List<DocumentoAdicionalReferencia> DocumentoAdicionalReferencia { get; set; } 
    }
}
