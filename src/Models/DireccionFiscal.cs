using System.Xml.Serialization;

namespace SendEmailDelay.Models
{
    /// <summary>
    /// Fiscal address, separate from Direccion.
    /// </summary>
    [XmlRoot(ElementName="DireccionFiscal")]
    public class DireccionFiscal {
        [XmlAttribute(AttributeName="CodigoMunicipio")]
        public int CodigoMunicipio { get; set; } 
        [XmlAttribute(AttributeName="NombreCiudad")]
        public string NombreCiudad { get; set; } 
        /// <summary>
        /// Integer, unlike CodigoPostal in Direccion: leading zeros are dropped and non-numeric
        /// postcodes fail.
        /// </summary>
        [XmlAttribute(AttributeName="CodigoPostal")]
        public int CodigoPostal { get; set; } 
        [XmlAttribute(AttributeName="NombreDepartamento")]
        public string NombreDepartamento { get; set; } 
        /// <summary>
        /// A missing value reads as 0, and leading zeros are lost.
        /// </summary>
        [XmlAttribute(AttributeName="CodigoDepartamento")]
        public int CodigoDepartamento { get; set; } 
        [XmlAttribute(AttributeName="Direccion")]
        public string Direccion { get; set; } 
        [XmlAttribute(AttributeName="CodigoPais")]
        public string CodigoPais { get; set; } 
        [XmlAttribute(AttributeName="NombrePais")]
        public string NombrePais { get; set; } 
        [XmlAttribute(AttributeName="IdiomaPais")]
        public string IdiomaPais { get; set; } 
    }
}
