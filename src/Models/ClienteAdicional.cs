/*
 * Maps one ClienteAdicional element entirely from attributes. The numeric ones are parsed, so a
 * missing one reads as 0 and unparseable text makes deserialization throw.
 */
using System.Xml.Serialization;

namespace SendEmailDelay.Models
{
    [XmlRoot(ElementName="ClienteAdicional")]
    public class ClienteAdicional {
        [XmlAttribute(AttributeName="RazonSocial")]
        public string RazonSocial { get; set; } 
        /// <summary>
        /// The identification number is text here, so leading zeros and non-digit characters
        /// survive.
        /// </summary>
        [XmlAttribute(AttributeName="NumeroIdentificacion")]
        public string NumeroIdentificacion { get; set; } 
        [XmlAttribute(AttributeName="DV")]
        public int DV { get; set; } 
        [XmlAttribute(AttributeName="TipoIdentificacion")]
        public long TipoIdentificacion { get; set; } 
        [XmlAttribute(AttributeName="NumeroMatriculaMercantil")]
        public long NumeroMatriculaMercantil { get; set; } 
        [XmlAttribute(AttributeName="Porcentaje")]
        public float Porcentaje { get; set; } 
    }
}
