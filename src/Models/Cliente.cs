/*
 * Maps a Cliente element. PersonaNatural, Direccion and ObligacionesCliente are nested child
 * elements, and the rest are attributes. A child element that is absent leaves its property null,
 * so callers must check these three before use. XmlRoot only applies when Cliente is the document
 * root; when nested, the parent's XmlElement name governs.
 */
using System.Xml.Serialization;

namespace SendEmailDelay.Models
{
    [XmlRoot(ElementName="Cliente")]
    public class Cliente {
        [XmlElement(ElementName="PersonaNatural")]
        public PersonaNatural PersonaNatural { get; set; } 
        [XmlElement(ElementName="Direccion")]
        public Direccion Direccion { get; set; } 
        [XmlElement(ElementName="ObligacionesCliente")]
        public ObligacionesCliente ObligacionesCliente { get; set; } 
        [XmlAttribute(AttributeName="TipoPersona")]
        public int TipoPersona { get; set; } 
        /// <summary>
        /// TipoRegimen is read as text here, unlike the integer TipoRegimen in Emisor, so any value
        /// passes through unparsed.
        /// </summary>
        [XmlAttribute(AttributeName="TipoRegimen")]
        public string TipoRegimen { get; set; } 
        [XmlAttribute(AttributeName="TipoIdentificacion")]
        public int TipoIdentificacion { get; set; } 
        [XmlAttribute(AttributeName="NumeroIdentificacion")]
        public long NumeroIdentificacion { get; set; } 
        [XmlAttribute(AttributeName="DV")]
        public int DV { get; set; } 
        [XmlAttribute(AttributeName="NombreComercial")]
        public string NombreComercial { get; set; } 
        [XmlAttribute(AttributeName="RazonSocial")]
        public string RazonSocial { get; set; } 
        [XmlAttribute(AttributeName="NumeroMatriculaMercantil")]
        public string NumeroMatriculaMercantil { get; set; } 
        /// <summary>
        /// Receives text that sits directly inside the element, outside its child elements and
        /// attributes.
        /// </summary>
        [XmlText]
        public string Text { get; set; }
    }
}
