/*
 * Maps a Notificacion element. Each Para child becomes one string in the list, in order. Tipo and
 * De are attributes, and Text takes the element's own text.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SendEmailDelay.Models
{
    [XmlRoot(ElementName="Notificacion")]
    public class Notificacion {
        [XmlElement(ElementName="Para")]
        public List<string> Para { get; set; } 
        [XmlAttribute(AttributeName="Tipo")]
        public string Tipo { get; set; } 
        [XmlAttribute(AttributeName="De")]
        public string De { get; set; } 
        [XmlText]
        public string Text { get; set; } 
    }
}
