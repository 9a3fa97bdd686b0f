/*
 * As with DocumentosDeDespacho, collects each DocumentoRecibo child element into a list in
 * document order.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SendEmailDelay.Models
{
    [XmlRoot(ElementName="DocumentosDeRecibo")]
    public class DocumentosDeRecibo { 
        [XmlElement(ElementName="DocumentoRecibo")]
        public List<DocumentoRecibo> DocumentoRecibo { get; set; } 
    }
}
