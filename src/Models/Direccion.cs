/*
 * Maps the attributes of an address element onto properties. CodigoMunicipio, CodigoDepartamento
 * and CodigoCiudad are parsed as integers. CodigoPostal, CodigoDANE and CodigoPais stay text, so
 * their leading zeros are kept.
 */
using System.Xml.Serialization;

namespace SendEmailDelay.Models
{
    [XmlRoot(ElementName="Direccion")]
    public class Direccion {
        /// <summary>
        /// A missing code reads as 0. Leading zeros are lost, so "05001" reads as 5001.
        /// </summary>
        [XmlAttribute(AttributeName="CodigoMunicipio")]
        public int CodigoMunicipio { get; set; } 
        [XmlAttribute(AttributeName="NombreCiudad")]
        public string NombreCiudad { get; set; } 
        [XmlAttribute(AttributeName="CodigoPostal")]
        public string CodigoPostal { get; set; } 
        [XmlAttribute(AttributeName="NombreDepartamento")]
        public string NombreDepartamento { get; set; } 
        /// <summary>
        /// Follows the same int rules as CodigoMunicipio: an absent value reads as 0 and leading
        /// zeros are dropped.
        /// </summary>
        [XmlAttribute(AttributeName="CodigoDepartamento")]
        public int CodigoDepartamento { get; set; } 
        /// <summary>
        /// Named Direccion1 because C# forbids a member with the same name as its enclosing class.
        /// The XmlAttribute name still reads and writes it as Direccion.
        /// </summary>
        [XmlAttribute(AttributeName="Direccion")]
        public string Direccion1 { get; set; } 
        [XmlAttribute(AttributeName="CodigoCiudad")]
        public int CodigoCiudad { get; set; } 
        [XmlAttribute(AttributeName="CodigoDANE")]
        public string CodigoDANE { get; set; } 
        [XmlAttribute(AttributeName="NombrePais")]
        public string NombrePais { get; set; } 
        [XmlAttribute(AttributeName="CodigoPais")]
        public string CodigoPais { get; set; } 
        [XmlAttribute(AttributeName="IdiomaPais")]
        public string IdiomaPais { get; set; } 
    }
}
