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
        /// Integer phone numbers: leading zeros are lost, and more than ten digits, or values above
        /// Int32, fail deserialization.
        /// </summary>
        [XmlAttribute(AttributeName="Telefono")]
        public int Telefono { get; set; } 
        [XmlAttribute(AttributeName="Telfax")]
        public int Telfax { get; set; } 
        [XmlAttribute(AttributeName="Email")]
        public string Email { get; set; } 
        [XmlAttribute(AttributeName="Notas")]
        public string Notas { get; set; } 
    }
}
