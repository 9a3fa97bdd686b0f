/*
 * Maps DireccionFiscal attributes the same way as Direccion, without city or DANE codes.
 * CodigoMunicipio and CodigoDepartamento parse as integers, so absent values read as 0 and leading
 * zeros are dropped.
 */
using System.Xml.Serialization;

namespace SendEmailDelay.Models
{
    [XmlRoot(ElementName="DireccionFiscal")]
    public class DireccionFiscal {
        [XmlAttribute(AttributeName="CodigoMunicipio")]
        public int CodigoMunicipio { get; set; } 
        [XmlAttribute(AttributeName="NombreCiudad")]
        public string NombreCiudad { get; set; } 
        /// <summary>
        /// Text, as CodigoPostal in Direccion, so leading zeros are kept.
        /// </summary>
        [XmlAttribute(AttributeName="CodigoPostal")]
        public string CodigoPostal { get; set; } 
        [XmlAttribute(AttributeName="NombreDepartamento")]
        public string NombreDepartamento { get; set; } 
        [XmlAttribute(AttributeName="CodigoDepartamento")]
        public int CodigoDepartamento { get; set; } 
        /// <summary>
        /// This member may be called Direccion because its enclosing class is DireccionFiscal, not
        /// Direccion.
        /// </summary>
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
