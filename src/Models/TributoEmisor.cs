/*
 * Same shape as TributoCliente: CodigoTributo is parsed as an int and is 0 when absent, while
 * NombreTributo stays text.
 */
using System.Xml.Serialization;

namespace SendEmailDelay.Models
{
    [XmlRoot(ElementName="TributoEmisor")]
    public class TributoEmisor {
        [XmlAttribute(AttributeName="CodigoTributo")]
        public int CodigoTributo { get; set; } 
        [XmlAttribute(AttributeName="NombreTributo")]
        public string NombreTributo { get; set; } 
    }
}
