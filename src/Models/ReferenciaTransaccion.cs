/*
 * Maps a ReferenciaTransaccion element from attributes. NumeroIdentificacion parses as an int and
 * Valor as a decimal, and each reads as 0 when absent.
 */
using System.Xml.Serialization;

namespace SendEmailDelay.Models
{
    [XmlRoot(ElementName="ReferenciaTransaccion")]
    public class ReferenciaTransaccion {
        [XmlAttribute(AttributeName="Numero")]
        public string Numero { get; set; } 
        [XmlAttribute(AttributeName="NumeroIdentificacion")]
        public int NumeroIdentificacion { get; set; } 
        [XmlAttribute(AttributeName="Codigo")]
        public string Codigo { get; set; } 
        [XmlAttribute(AttributeName="NumeroAutorizacion")]
        public string NumeroAutorizacion { get; set; } 
        /// <summary>
        /// Decimal keeps base-ten amounts exact, so 0.10 stays 0.10, unlike the float Porcentaje in
        /// Participante.
        /// </summary>
        [XmlAttribute(AttributeName="Valor")]
        public decimal Valor { get; set; } 
        [XmlAttribute(AttributeName="Concepto")]
        public string Concepto { get; set; } 
    }
}
