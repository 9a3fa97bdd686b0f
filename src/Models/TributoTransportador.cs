/*
 * Same shape as TributoCliente and TributoEmisor, with CodigoTributo read as an int and
 * NombreTributo kept as text.
 */
using System.Xml.Serialization;

namespace SendEmailDelay.Models
{
    [XmlRoot(ElementName="TributoTransportador")]
    public class TributoTransportador {
        [XmlAttribute(AttributeName="CodigoTributo")]
        public int CodigoTributo { get; set; } 
        [XmlAttribute(AttributeName="NombreTributo")]
        public string NombreTributo { get; set; } 
    }
}
