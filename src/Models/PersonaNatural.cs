/*
 * Maps a PersonaNatural element. Direccion is a nested child and is null when absent. The names
 * and identification are attributes, and Text takes the element's own text.
 */
using System.Xml.Serialization;

namespace SendEmailDelay.Models
{
    [XmlRoot(ElementName="PersonaNatural")]
    public class PersonaNatural {
        [XmlElement(ElementName="Direccion")]
        public Direccion Direccion { get; set; }
        [XmlAttribute(AttributeName="TipoIdentificacion")]
        public int TipoIdentificacion { get; set; } 
        /// <summary>
        /// NumeroIdentificacion is an int, unlike the long in Cliente, so values above
        /// 2,147,483,647 make deserialization throw.
        /// </summary>
        [XmlAttribute(AttributeName="NumeroIdentificacion")]
        public int NumeroIdentificacion { get; set; } 
        [XmlAttribute(AttributeName="PrimerNombre")]
        public string PrimerNombre { get; set; } 
        [XmlAttribute(AttributeName="SegundoNombre")]
        public string SegundoNombre { get; set; } 
        [XmlAttribute(AttributeName="Apellido")]
        public string Apellido { get; set; } 
        [XmlText]
        public string Text { get; set; }
    }
}
