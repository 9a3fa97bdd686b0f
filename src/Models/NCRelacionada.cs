/*
 * Maps an NCRelacionada element from attributes. FechaEmisionNC is parsed as an XML date-time and
 * reads as DateTime.MinValue when absent. NumeroIdentificacion and TipoDocumento are ints and read
 * as 0 when absent.
 */
using System;
using System.Xml.Serialization;

namespace SendEmailDelay.Models
{
    [XmlRoot(ElementName="NCRelacionada")]
    public class NCRelacionada {
        [XmlAttribute(AttributeName="Numero")]
        public string Numero { get; set; } 
        /// <summary>
        /// CUDE is kept as text, exactly as written in the attribute.
        /// </summary>
        [XmlAttribute(AttributeName="CUDE")]
        public string CUDE { get; set; } 
        [XmlAttribute(AttributeName="FechaEmisionNC")]
        public DateTime FechaEmisionNC { get; set; } 
        /// <summary>
        /// As an int, NumeroIdentificacion holds at most 2,147,483,647.
        /// </summary>
        [XmlAttribute(AttributeName="NumeroIdentificacion")]
        public int NumeroIdentificacion { get; set; } 
        [XmlAttribute(AttributeName="Codigo")]
        public string Codigo { get; set; } 
        [XmlAttribute(AttributeName="NumeroAutorizacion")]
        public string NumeroAutorizacion { get; set; } 
        [XmlAttribute(AttributeName="TipoDocumento")]
        public int TipoDocumento { get; set; } 
        [XmlAttribute(AttributeName="Descripcion")]
        public string Descripcion { get; set; } 
    }
}
