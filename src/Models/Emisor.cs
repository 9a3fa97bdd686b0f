/*
 * Maps an Emisor element. CodigosCIIU and Direccion are nested child objects and stay null when
 * absent; the rest are attributes.
 */
using System.Xml.Serialization;

namespace SendEmailDelay.Models
{   
    [XmlRoot(ElementName="Emisor")]
    public class Emisor {
        [XmlElement(ElementName="CodigosCIIU")]
        public CodigosCIIU CodigosCIIU { get; set; }
        [XmlElement(ElementName="Direccion")]
        public Direccion Direccion { get; set; } 
        [XmlAttribute(AttributeName="TipoPersona")]
        public int TipoPersona { get; set; } 
        /// <summary>
        /// TipoRegimen is parsed as an int here, while Cliente keeps it as text; a non-numeric
        /// value makes deserialization throw.
        /// </summary>
        [XmlAttribute(AttributeName="TipoRegimen")]
        public int TipoRegimen { get; set; } 
        [XmlAttribute(AttributeName="TipoIdentificacion")]
        public int TipoIdentificacion { get; set; } 
        [XmlAttribute(AttributeName="NumeroIdentificacion")]
        public long NumeroIdentificacion { get; set; } 
        [XmlAttribute(AttributeName="DV")]
        public int DV { get; set; } 
        [XmlAttribute(AttributeName="RazonSocial")]
        public string RazonSocial { get; set; } 
        /// <summary>
        /// NumeroMatriculaMercantil is an int here, so values above 2,147,483,647 or with
        /// non-digits throw, and leading zeros are dropped.
        /// </summary>
        [XmlAttribute(AttributeName="NumeroMatriculaMercantil")]
        public int NumeroMatriculaMercantil { get; set; } 
        [XmlAttribute(AttributeName="NombreComercial")]
        public string NombreComercial { get; set; } 
        [XmlText]
        public string Text { get; set; }
    }
}
