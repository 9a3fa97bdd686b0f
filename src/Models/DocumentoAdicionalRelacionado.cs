/*
 * Maps a DocumentoAdicionalRelacionado element entirely from attributes. FechaEmision is parsed as
 * an XML date-time, so text in another form makes deserialization throw, and an absent value
 * leaves DateTime.MinValue.
 */
using System;
using System.Xml.Serialization;

namespace SendEmailDelay.Models
{
    [XmlRoot(ElementName="DocumentoAdicionalRelacionado")]
    public class DocumentoAdicionalRelacionado {
        /// <summary>
        /// Numero is text here, unlike the integer Numero in DocumentoAdicionalReferencia.
        /// </summary>
        [XmlAttribute(AttributeName="Numero")]
        public string Numero { get; set; } 
        /// <summary>
        /// Long, as in Cliente, so ten-digit identifiers fit.
        /// </summary>
        [XmlAttribute(AttributeName="NumeroIdentificacion")]
        public long NumeroIdentificacion { get; set; } 
        [XmlAttribute(AttributeName="Codigo")]
        public string Codigo { get; set; } 
        [XmlAttribute(AttributeName="NumeroAutorizacion")]
        public string NumeroAutorizacion { get; set; } 
        [XmlAttribute(AttributeName="IDUnicoDocumento")]
        public string IDUnicoDocumento { get; set; } 
        [XmlAttribute(AttributeName="FechaEmision")]
        public DateTime FechaEmision { get; set; } 
        /// <summary>
        /// TipoDocumento is an int; it reads as 0 when absent.
        /// </summary>
        [XmlAttribute(AttributeName="TipoDocumento")]
        public int TipoDocumento { get; set; } 
        [XmlAttribute(AttributeName="Descripcion")]
        public string Descripcion { get; set; } 
    }
}
