/*
 * Maps an Autorizado element's four attributes onto properties for XmlSerializer. The integer ones
 * are parsed, so a missing one reads as 0 and non-numeric text makes deserialization throw.
 */
using System.Xml.Serialization;

namespace SendEmailDelay.Models
{
    [XmlRoot(ElementName="Autorizado")]
    public class Autorizado {
        [XmlAttribute(AttributeName="TipoIdentificacion")]
        public int TipoIdentificacion { get; set; } 
        /// <summary>
        /// Long, as in Cliente, so ten-digit identifiers fit.
        /// </summary>
        [XmlAttribute(AttributeName="NumeroIdentificacion")]
        public long NumeroIdentificacion { get; set; } 
        [XmlAttribute(AttributeName="DV")]
        public int DV { get; set; } 
        [XmlAttribute(AttributeName="Nombre")]
        public string Nombre { get; set; } 
    }
}
