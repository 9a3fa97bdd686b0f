/*
 * Maps a MediosDePago element. IdentificadorPago is a nested child and is null when absent.
 * CodigoMedioPago and FormaDePago parse as integers, and Vencimiento stays unparsed text.
 */
using System.Xml.Serialization;

namespace SendEmailDelay.Models
{
    [XmlRoot(ElementName="MediosDePago")]
    public class MediosDePago {
        [XmlElement(ElementName="IdentificadorPago")]
        public IdentificadorPago IdentificadorPago { get; set; } 
        [XmlAttribute(AttributeName="CodigoMedioPago")]
        public int CodigoMedioPago { get; set; } 
        [XmlAttribute(AttributeName="FormaDePago")]
        public int FormaDePago { get; set; } 
        [XmlAttribute(AttributeName="Vencimiento")]
        public string Vencimiento { get; set; } 
        [XmlAttribute(AttributeName="Identificador")]
        public string Identificador { get; set; } 
        /// <summary>
        /// Receives any text directly inside the element, outside its children.
        /// </summary>
        [XmlText]
        public string Text { get; set; }
    }
}
