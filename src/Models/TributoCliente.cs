/*
 * Maps a TributoCliente element's two attributes. CodigoTributo parses as an int and reads as 0
 * when absent.
 */
using System.Xml.Serialization;

namespace SendEmailDelay.Models
{
    [XmlRoot(ElementName="TributoCliente")]
    public class TributoCliente {
        [XmlAttribute(AttributeName="CodigoTributo")]
        public int CodigoTributo { get; set; } 
        [XmlAttribute(AttributeName="NombreTributo")]
        public string NombreTributo { get; set; } 
    }
}
