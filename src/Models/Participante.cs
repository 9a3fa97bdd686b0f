/*
 * Maps a Participante element. Obligaciones is a nested child and is null when absent; the rest
 * are attributes read by XmlSerializer.
 */
using System.Xml.Serialization;

namespace SendEmailDelay.Models
{
    [XmlRoot(ElementName="Participante")]
    public class Participante {
        [XmlElement(ElementName="Obligaciones")]
        public Obligaciones Obligaciones { get; set; } 
        [XmlAttribute(AttributeName="RazonSocial")]
        public string RazonSocial { get; set; } 
        /// <summary>
        /// Nit is a long, so ten-digit values fit.
        /// </summary>
        [XmlAttribute(AttributeName="Nit")]
        public long Nit { get; set; } 
        [XmlAttribute(AttributeName="DV")]
        public int DV { get; set; } 
        [XmlAttribute(AttributeName="Regimen")]
        public string Regimen { get; set; } 
        [XmlAttribute(AttributeName="CodigoTributo")]
        public string CodigoTributo { get; set; } 
        [XmlAttribute(AttributeName="NombreTributo")]
        public string NombreTributo { get; set; } 
        /// <summary>
        /// Porcentaje is a float, so a value like 33.33 is stored only approximately, to about
        /// seven significant digits.
        /// </summary>
        [XmlAttribute(AttributeName="Porcentaje")]
        public float Porcentaje { get; set; } 
    }
}
