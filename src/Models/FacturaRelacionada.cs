/*
 * Maps a FacturaRelacionada element from attributes. FechaEmision is parsed as an XML date-time,
 * so an absent value reads as DateTime.MinValue and an unparseable one throws.
 */
using System;
using System.Xml.Serialization;

namespace SendEmailDelay.Models
{
    [XmlRoot(ElementName="FacturaRelacionada")]
    public class FacturaRelacionada {
        [XmlAttribute(AttributeName="Numero")]
        public string Numero { get; set; } 
        /// <summary>
        /// NumeroIdentificacion is an int here, unlike the long in DocumentoAdicionalRelacionado.
        /// It holds at most 2,147,483,647, and larger values throw.
        /// </summary>
        [XmlAttribute(AttributeName="NumeroIdentificacion")]
        public int NumeroIdentificacion { get; set; } 
        [XmlAttribute(AttributeName="Codigo")]
        public string Codigo { get; set; } 
        [XmlAttribute(AttributeName="NumeroAutorizacion")]
        public string NumeroAutorizacion { get; set; } 
        [XmlAttribute(AttributeName="CUFE")]
        public string CUFE { get; set; } 
        [XmlAttribute(AttributeName="FechaEmision")]
        public DateTime FechaEmision { get; set; } 
        [XmlAttribute(AttributeName="TipoDocumento")]
        public int TipoDocumento { get; set; } 
        [XmlAttribute(AttributeName="Descripcion")]
        public string Descripcion { get; set; } 
    }
}
