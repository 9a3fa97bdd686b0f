using System.Xml.Serialization;

namespace SendEmailDelay.Models
{
    /// <summary>
    /// Authorized person.
    /// </summary>
    [XmlRoot(ElementName="Autorizado")]
    public class Autorizado {
        [XmlAttribute(AttributeName="TipoIdentificacion")]
        public int TipoIdentificacion { get; set; } 
        /// <summary>
        /// Integer: identifiers above Int32 fail deserialization, and leading zeros are lost.
        /// </summary>
        [XmlAttribute(AttributeName="NumeroIdentificacion")]
        public int NumeroIdentificacion { get; set; } 
        [XmlAttribute(AttributeName="DV")]
        public int DV { get; set; } 
        [XmlAttribute(AttributeName="Nombre")]
        public string Nombre { get; set; } 
    }
}
