using System;
using System.Xml.Serialization;

namespace SendEmailDelay.Models
{    
    /// <summary>
    /// Maps the billed period. Start and end are kept as separate date and time attributes, so the
    /// serializer never combines them into one moment; the times are text (HH:mm:ss), since an
    /// XML attribute cannot hold a TimeSpan.
    /// </summary>
    [XmlRoot(ElementName="PeriodoFacturado")]
    public class PeriodoFacturado { 
        [XmlAttribute(AttributeName="FechaInicio")]
        public DateTime FechaInicio { get; set; } 
        [XmlAttribute(AttributeName="HoraInicio")]
        public string HoraInicio { get; set; } 
        [XmlAttribute(AttributeName="FechaFin")]
        public DateTime FechaFin { get; set; } 
        [XmlAttribute(AttributeName="HoraFin")]
        public string HoraFin { get; set; } 
    }
}
