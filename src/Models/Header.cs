/*
 * Nested header models: HeaderFactura extends HeaderFolio, which extends Header, so a
 * HeaderFactura carries all six string properties.
 */
namespace SendEmailDelay.Models
{
    public class Header
    {
        public string xwho { get; set; }

        public string ContentType { get; set; }
    }
    public class HeaderFolio : Header
    {
        public string Autorizacion { get; set; }
    }
    public class HeaderFactura : HeaderFolio
    {
        public string TipoDocumento { get; set; }
        public string KeyControl { get; set; }
        public string Formato { get; set; }
    }
}
