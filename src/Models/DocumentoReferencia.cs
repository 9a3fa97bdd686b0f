/*
 * Maps a DocumentoReferencia element from attributes alone. Codigo and TipoDocumento are parsed as
 * integers and read as 0 when absent. DocReferenciaID, Entidad, PaisEntidad, UrlAdjunto and
 * CUFEDocumento stay as text.
 */
using System.Xml.Serialization;

namespace SendEmailDelay.Models
{
    [XmlRoot(ElementName="DocumentoReferencia")]
    public class DocumentoReferencia {
        [XmlAttribute(AttributeName="DocReferenciaID")]
        public string DocReferenciaID { get; set; } 
        [XmlAttribute(AttributeName="DocReferenciaNombre")]
        public string DocReferenciaNombre { get; set; } 
        [XmlAttribute(AttributeName="Entidad")]
        public string Entidad { get; set; } 
        [XmlAttribute(AttributeName="PaisEntidad")]
        public string PaisEntidad { get; set; } 
        /// <summary>
        /// Codigo is an int here but text in FacturaRelacionada and NCRelacionada. Values there may
        /// hold non-digits that this field would reject.
        /// </summary>
        [XmlAttribute(AttributeName="Codigo")]
        public int Codigo { get; set; } 
        [XmlAttribute(AttributeName="TipoDocumento")]
        public int TipoDocumento { get; set; } 
        /// <summary>
        /// Date kept as text, as in Cabecera, so it is read in whatever form it is written.
        /// </summary>
        [XmlAttribute(AttributeName="Fecha")]
        public string Fecha { get; set; } 
        [XmlAttribute(AttributeName="UrlAdjunto")]
        public string UrlAdjunto { get; set; } 
        [XmlAttribute(AttributeName="CUFEDocumento")]
        public string CUFEDocumento { get; set; } 
    }
}
