using System.Xml.Serialization;

namespace SendEmailDelay.Models
{
    /// <summary>
    /// Contact details.
    /// </summary>
    [XmlRoot(ElementName="Contacto")]
    public class Contacto {
        [XmlAttribute(AttributeName="Nombre")]
        public string Nombre { get; set; } 
        /// <summary>
        /// Phone numbers are kept as text, with their leading zeros and any length.
        /// </summary>
        [XmlAttribute(AttributeName="Telefono")]
        public string Telefono { get; set; } 
        [XmlAttribute(AttributeName="Telfax")]
        public string Telfax { get; set; } 
        [XmlAttribute(AttributeName="Email")]
        public string Email { get; set; } 
        [XmlAttribute(AttributeName="Notas")]
        public string Notas { get; set; } 
    }
}
